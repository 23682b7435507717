/*
 * Small request and reply shapes for the API, with every field a string. Some differ only by one
 * added field, as PwdByOTP adds otp to Pwd.
 */
namespace MyAdsPoster.Models
{
    public class Pwd
    {
        public string new_password { get; set; }
        public string old_password { get; set; }
    }
    public class PwdByOTP
    {
        public string new_password { get; set; }
        public string old_password { get; set; }
        public string otp { get; set; }
    }
    public class PhoneNum
    {
        public string phone { get; set; }
    }
    public class RegKey
    {
        public string rkey { get; set; }
    }
    /// <summary>
    /// Each category level below the top carries an id field named after the level above:
    /// ChildCatg.subcategory_id and SubCatg.category_id, while Catg has none.
    /// </summary>
    public class ChildCatg
    {
        public string aid { get; set; }
        public string name { get; set; }
        public string subcategory_id { get; set; }
    }
    public class SubCatg
    {
        public string aid { get; set; }
        public string name { get; set; }
        public string category_id { get; set; }
    }
    public class Catg
    {
        public string aid { get; set; }
        public string name { get; set; }
    }
    /// <summary>
    /// Positions and counts are strings here, so any arithmetic on them needs parsing first.
    /// </summary>
    public class ItemSortObj
    {
        public string status { get; set; }
        public string item_count { get; set; }
        public string old_position { get; set; }
        public string new_position { get; set; }
        public string to_move_item_count { get; set; }
        public string message { get; set; }
    }
    public class DeactivateObj
    {
        public string otp { get; set; }
        public string reason { get; set; }
    }
}
