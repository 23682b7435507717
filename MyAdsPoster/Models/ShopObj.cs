/*
 * Shop account shapes for the API: login bodies with and without an otp, the registration body,
 * the shop record returned by the server, and two client-side shapes for shop info and new items.
 * Server-facing fields are strings, flags included, as is_restaurant is set to "1" or "0".
 */
namespace MyAdsPoster.Models
{
    public class LoginData
    {
        public string rkey { get; set; }
        public string password { get; set; }
        public string android_id { get; set; }
    }
    public class LoginDataByOTP
    {
        public string rkey { get; set; }
        public string password { get; set; }
        public string otp { get; set; }
        public string android_id { get; set; }
    }
    public class RegisterObj
    {
        public string name { get; set; }
        public string shop_category { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string type_id { get; set; }
        public string township_id { get; set; }
        public string division_id { get; set; }
        /// <summary>
        /// RegisterViewModel sets this to the Base64 text of the resized picked image.
        /// </summary>
        public string logo { get; set; }
        /// <summary>
        /// Read-only and always equal to phone, so the registration key cannot differ from the
        /// phone number.
        /// </summary>
        public string rkey { get { return phone; } }
        public string password { get; set; }
        /// <summary>
        /// Left empty when the object is built and filled only after the user enters the code from
        /// the OTP request.
        /// </summary>
        public string otp { get; set; }
        public string android_id { get; set; }
        public string is_restaurant { get; set; }
    }
    public class ShopData
    {
        public string aid { get; set; }
        public string name { get; set; }
        public string shop_category { get; set; }
        public string address { get; set; }
        public string phone { get; set; }
        public string rkey { get; set; }
        public string type_id { get; set; }
        public string division_id { get; set; }
        public string township_id { get; set; }
        public string logo { get; set; }
        public string banner { get; set; }
        public string type { get; set; }
        public string division { get; set; }
        public string township { get; set; }
        public string like_count { get; set; }
        public string view_count { get; set; }
        public string viber_phone { get; set; }
        public string bg_color { get; set; }
        public string text_color { get; set; }
        public string is_apk { get; set; }
        /// <summary>
        /// SettingsViewModel treats "0" as not activated: it hides the deactivate option and blocks
        /// sharing url. A non-empty reason also blocks sharing.
        /// </summary>
        public string is_activate { get; set; }
        public string url { get; set; }
        public string shop_level_id { get; set; }
        public string shop_level { get; set; }
        public string is_restaurant { get; set; }
        public string reason { get; set; }
    }
    public class ShopInfo
    {
        public string ShopName { get; set; }
        public string Category { get; set; }
        public string Address { get; set; }
        public string Phone { get; set; }
        public string LiKarId { get; set; }
        public string DivId { get; set; }
        public string TownshipId { get; set; }
        /// <summary>
        /// Image held as raw bytes here, unlike the Base64 logo string in RegisterObj.
        /// </summary>
        public byte[] ImageArray { get; set; }
        public string ShopUrl { get; set; }
    }
    public class ShopItem
    {
        public string name { get; set; }
        public string price { get; set; }
        public string min_price { get; set; }
        public string img { get; set; }
        public string description { get; set; }
        public string brand { get; set; }
        public string category_id { get; set; }
        public string subcategory_id { get; set; }
        public string childcategory_id { get; set; }
        public string type_id { get; set; }
        public string rkey { get; set; }
        public string discount_per { get; set; }
    }
}
