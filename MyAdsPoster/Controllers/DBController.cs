/*
 * Holds app-wide static state and the relative request paths that the DBServices helpers append to
 * DBController.Host to form full URLs. The path builders only concatenate strings, so they can be
 * called in any order and share no state with each other. The static fields and collections live
 * for the whole process, and any code that writes to them changes what every other reader sees.
 */
using MyAdsPoster.Models;
using System.Collections.ObjectModel;

namespace MyAdsPoster.Controllers
{
    /// <summary>
    /// Process-wide static state: server host, session values, cached lists and the relative paths
    /// of the REST endpoints.
    /// </summary>
    public class DBController
    {
        /// <summary>
        /// Every request path below is appended to this host, so each path starts with "/".
        /// </summary>
        public static string Host = "https://adsmarket.example/apk";
        /// <summary>
        /// These three strings start as null. Concatenating a null argument in a builder below
        /// leaves an empty segment: UriGetShopInfo(null) gives "/get/shop/".
        /// </summary>
        public static string DeviceId;
        public static string RegKey;
        public static string IsQuickAd;
        /// <summary>
        /// Stays null until assigned, unlike the collections below, which start out as empty
        /// instances.
        /// </summary>
        public static ExcellentData[] excellentDatas;

        public static DeviceInfoObj DInfo = new DeviceInfoObj();

        /// <summary>
        /// Each collection is created once when the type initialises. Adding to or removing from it
        /// raises change notifications, but assigning a new collection to the field replaces the
        /// shared instance for every reader.
        /// </summary>
        public static ObservableCollection<Catg> CatgList = new ObservableCollection<Catg>();
        public static ObservableCollection<SubCatg> SubCatgList = new ObservableCollection<SubCatg>();

        public static ObservableCollection<ChildCatg> ChildCatgList = new ObservableCollection<ChildCatg>();
        public static ObservableCollection<LiKarObj> LiKarList = new ObservableCollection<LiKarObj>();
        /// <summary>
        /// The shop lists reuse the SubCatg and LiKarObj element types but are held apart from the
        /// item lists, so filling one does not touch the other.
        /// </summary>
        public static ObservableCollection<SubCatg> ShopSubCatgList = new ObservableCollection<SubCatg>();
        public static ObservableCollection<LiKarObj> ShopLiKarList = new ObservableCollection<LiKarObj>();
        public static ObservableCollection<DivisionObj> DivisionList = new ObservableCollection<DivisionObj>();

        public static string UriGetAllItemType = "/get/all/itemtype";
        public static string UriGetAllShopType = "/get/all/shoptype";
        public static string UriGetAllItemCategory = "/get/all/category";
        public static string UriGetAllSubCategory = "/get/all/subcategory";
        public static string UriGetAllChildCategory = "/get/all/childcategory";
        public static string UriGetAllDivision = "/get/all/division";
        public static string UriGetLogin = "/shop/login";
        public static string UriGetLoginByOTP = "/shop/login/byotp";
        /// <summary>
        /// Segments are joined raw, without URL encoding, so values containing "/" or spaces change
        /// the path.
        /// </summary>
        public static string UriSortItemPosition(string rkey, string itemId, string position)
        {
            // For example, rkey "k1", itemId "5" and position "2" give "/sort/k1/5/2".
            return "/sort/" + rkey + "/" + itemId + "/" + position;
        }
        /// <summary>
        /// Builds the same path as UriGetChildCategoryByCatgId.
        /// </summary>
        public static string UriGetChildCatg(string subCatgId)
        {
            return "/get/childcategory/bysubcategory/" + subCatgId;
        }
        /// <summary>
        /// Each builder from here on appends its argument as the final path segment after a fixed
        /// prefix.
        /// </summary>
        public static string UriUpdateShop(string rkey)
        {
            return "/upd/shop/" + rkey;
        }
        public static string UriGetShopInfo(string rkey)
        {
            return "/get/shop/" + rkey;
        }
        public static string UriChangePwd(string rkey)
        {
            return "/change/password/" + rkey;
        }
        public static string UriChangePwdByOTP(string rkey)
        {
            return "/change/password/by/otp/" + rkey;
        }
        public static string UriDeleteItemById(string Aid)
        {
            return "/del/item/" + Aid;
        }
        public static string UriUpdateItemById(string Aid)
        {
            return "/upd/item/" + Aid;
        }
        public static string UriGetSubCategoryByCatgId(string catgid)
        {
            return "/get/subcategory/bycategory/" + catgid;
        }

        /// <summary>
        /// The argument is placed in the bysubcategory route, whatever the parameter is called.
        /// </summary>
        public static string UriGetChildCategoryByCatgId(string catgid)
        {
            return "/get/childcategory/bysubcategory/" + catgid;
        }
        public static string UriGetAllItemByShop(string rkey)
        {
            return "/get/item/byshop/" + rkey;
        }

        public static string UriAddItem = "/set/item";


        public static string UriGetAllSettings = "/get/all/setting";
        public static string UriGetAllShopSubCategory = "/get/all/shopsubcategory";
        public static string UriGetTownshipByDivision(string id)
        {
            return "/get/township/bydivision/" + id;
        }
        /// <summary>
        /// Starts as an empty ShopData rather than null, so its members can be read before any data
        /// is loaded.
        /// </summary>
        public static ShopData shopdata = new ShopData();
        public static string UriInsertShopRegister = "/shop/register";
        public static string UriGetOTP = "/get/otp";
        public static string UriCheckShopRegisterOrNot(string rkey)
        {
            return "/shop/is/registered/" + rkey;
        }
        public static string UriGetPackageInfo = "/get/package/info";
        /// <summary>
        /// Joins the column names with commas and no trailing comma, e.g. columns id, name give
        /// "id,name"; an empty table gives "".
        /// </summary>
        public static string ReturnColumns(System.Data.DataTable dt)
        {
            string columns = "";
            // Throws if dt is null. The i < Count - 1 check leaves the separator off after the
            // last column, so a table with one column "id" gives "id".
            for (var i = 0; i < dt.Columns.Count; i++)
            {
                columns += dt.Columns[i].ToString();
                if (i < dt.Columns.Count - 1)
                {
                    columns += ",";
                }
        }
            return columns;
        }

        public static string UriDeactivateShop(string rkey)
        {
            return "/deactivate/shop/" + rkey;
        }
        public static string UriDeleteAccount(string rkey)
        {
            return "/del/account/" + rkey;
        }
    }
}
