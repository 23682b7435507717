/*
 * Shapes for deserialized API replies. Response carries the Status and Message that each wrapper
 * shares, and each ApiCall class adds a result payload of a different type.
 */
using System.Data;

namespace MyAdsPoster.Models
{
    public class ApiCallExcellentData : Response
    {
        public ExcellentData[] result { get; set; }
    }
    public class ExcellentData
    {
        public string aid { get; set; }
        public string name { get; set; }
        public string value { get; set; }
    }
    public class ApiCallShopData : Response
    {
        public ShopData[] result { get; set; }
    }
    public class ApiCallobj : Response
    {
        public DataTable result { get; set; }
    }
    public class Response
    {
        public string Status { get; set; }
        public string Message { get; set; }
    }
    /// <summary>
    /// This does not derive from Response, so it has Status but no Message. Every count and date
    /// here is a string.
    /// </summary>
    public class ResponseAll
    {
        public string Status { get; set; }
        public string reg_date { get; set; }
        public string exp_date { get; set; }
        public string item_limit { get; set; }
        public string item_count { get; set; }
        public string item_remain { get; set; }
    }
}
