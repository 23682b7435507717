/*
 * Keeps a local SQLite copy of categories, subcategories, child categories, shop items and
 * LiKarObj rows in ExPosAds.db under the app data directory. All members are static and use the
 * one connection, db, which Init opens, so every other method throws until Init has run. Init
 * drops and recreates the five tables, so the cache starts empty on each call and is refilled
 * through the AddAll overloads. The getters wrap query results in ObservableCollections that can
 * be bound directly to lists.
 */
using MyAdsPoster.Models;
using SQLite;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.IO;

namespace MyAdsPoster.Controllers
{
    public class DBServiceLite
    {
        public static SQLiteConnection db;
        public static SQLiteConnection dbForDeviceId;

        public DBServiceLite() { }

        public static void Init()
        {
            var dbpath = Path.Combine(FileSystem.AppDataDirectory, "ExPosAds.db");
            // The second argument stores DateTime values as ticks rather than as text.
            db = new SQLiteConnection(dbpath, true);

            if (db != null)
            {
                // Dropping first discards rows and schema from earlier runs, so a changed model
                // class gets a fresh table layout.
                db.DropTable<Catg>();
                db.DropTable<SubCatg>();
                db.DropTable<ChildCatg>();
                db.DropTable<ForShopItemList>();
                db.DropTable<LiKarObj>();

                db.CreateTable<Catg>();
                db.CreateTable<SubCatg>();
                db.CreateTable<ChildCatg>();
                db.CreateTable<ForShopItemList>();
                db.CreateTable<LiKarObj>();
            }
            else
            {
                db.CreateTable<Catg>();
                db.CreateTable<SubCatg>();
                db.CreateTable<ChildCatg>();
                db.CreateTable<ForShopItemList>();
                db.CreateTable<LiKarObj>();
            }

        }

        public static int AddAll(ObservableCollection<LiKarObj> ritemlist)
        {
            // InsertAll runs in one transaction and returns the count of rows inserted; if any row
            // fails, none of the batch is kept.
            return db.InsertAll(ritemlist, true);
        }
        public static int AddAll(ObservableCollection<Catg> ritemlist)
        {
            return db.InsertAll(ritemlist, true);
        }
        public static int AddAll(ObservableCollection<SubCatg> ritemlist)
        {
            return db.InsertAll(ritemlist, true);
        }
        public static int AddAll(ObservableCollection<ChildCatg> ritemlist)
        {
            return db.InsertAll(ritemlist, true);
        }
        public static int AddAll(ObservableCollection<ForShopItemList> ritemlist)
        {
            // Unlike the other overloads, this one clears the table first, so the shop item list
            // is replaced, not appended to.
            db.DeleteAll<ForShopItemList>();
            return db.InsertAll(ritemlist, true);
        }

        public static ObservableCollection<ForShopItemList> GetAllItems()
        {
            var Items = new ObservableCollection<ForShopItemList>(db.Table<ForShopItemList>().ToList());
            return Items;
        }
        public static ObservableCollection<ForShopItemList> GetItemByName(string search)
        {
            // The ? parameter keeps search out of the SQL text; the appended % makes it a prefix
            // match, so "car" also finds "Carpet", since SQLite LIKE ignores ASCII case.
            var Items = new ObservableCollection<ForShopItemList>(db.Query<ForShopItemList>("SELECT * FROM ForShopItemList WHERE name LIKE ?", search + "%"));
            
            return Items;
        }

        public static int GetCountCatg()
        {
            // Loads every row just to count them.
            return db.Table<Catg>().ToList().Count;
        }

        public static ObservableCollection<Catg> GetAllCatg()
        {
            var mylist = new ObservableCollection<Catg>(db.Table<Catg>().ToList());
            return mylist;
        }
        public static ObservableCollection<SubCatg> GetAllSubCatgByCatgId(string category_id)
        {

            // sqlite-net turns the lambda into a SQL WHERE, so filtering runs in the database; an
            // unknown id yields an empty collection.
            var mylist = new ObservableCollection<SubCatg>(db.Table<SubCatg>()
                .Where(t => t.category_id == category_id).ToList());
            return mylist;
        }

        public static ObservableCollection<ChildCatg> GetAllChildCatgBySubId(string subcategory_id)
        {

            var mylist = new ObservableCollection<ChildCatg>(db.Table<ChildCatg>()
                .Where(t => t.subcategory_id == subcategory_id).ToList());
            return mylist;
        }
    }
}
