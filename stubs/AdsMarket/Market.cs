// Stand-in for the ads-market server (shared/ads-api.md): a minimal API on 127.0.0.1 that keeps
// its data in memory, seeded from seed.json. The SMS gateway is a line "[sms] <phone> <code>" on
// the console, and the market's staff reach the store through Market.Store.
using System.Collections.Concurrent;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AdsMarket
{
    public class Market
    {
        public static void Main(string[] args)
        {
            var market = Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080");
            Console.WriteLine("Ads market listening on " + market.Address);
            market.app.WaitForShutdown();
        }

        readonly WebApplication app;
        public Store Store { get; } = new Store();
        public string Address => app.Urls.First();

        Market(WebApplication app) => this.app = app;

        /// <summary>
        /// Starts the server on the given address of this machine; port 0 takes a free port.
        /// </summary>
        public static Market Start(string url)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.WebHost.UseUrls(url);
            builder.Logging.ClearProviders();
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            var market = new Market(app);
            market.Map();
            app.StartAsync().Wait();
            return market;
        }

        public void Stop() => app.StopAsync().Wait();

        static object List(IEnumerable<object> rows) => new { Status = "0", Message = "", result = rows };

        static object Reply(string status, string message) => new { Status = status, Message = message };

        void Map()
        {
            var s = Store;
            foreach (var table in new[] { "itemtype", "shoptype", "category", "subcategory", "childcategory", "shopsubcategory", "division", "setting" })
                app.MapGet("/get/all/" + table, () => List(s.Seed[table].AsArray()));
            app.MapGet("/get/township/bydivision/{id}", (string id) =>
                List(s.Seed["township"].AsArray().Where(t => (string)t["division_id"] == id).Select(t => new { aid = (string)t["aid"], name = (string)t["name"] })));
            app.MapGet("/get/shop/{rkey}", (string rkey) => s.Locked(() => List(s.Shops.TryGetValue(rkey, out var shop) ? new[] { shop.Data } : new ShopData[0])));
            app.MapGet("/get/item/byshop/{rkey}", (string rkey) => s.Locked(() => List(s.ItemsOf(rkey))));
            app.MapGet("/sort/{rkey}/{itemId}/{position}", (string rkey, string itemId, int position) => s.Locked(() => s.Sort(rkey, itemId, position)));

            app.MapPost("/get/otp", (PhoneNum body) => s.Locked(() => { s.SendOtp(body.phone); return Reply("0", "OTP sent to " + body.phone); }));
            app.MapPost("/shop/is/registered/{phone}", (string phone) => s.Locked(() =>
                s.Shops.Values.Any(x => x.Data.phone == phone) ? Reply("1", "Phone " + phone + " is already registered!") : Reply("0", "")));
            app.MapPost("/shop/register", (HttpRequest req, ShopForm body) => s.Locked(() => s.Register(body, req.Scheme + "://" + req.Host)));
            app.MapPost("/shop/login", (LoginForm body) => s.Locked(() => s.Login(body)));
            app.MapPost("/shop/login/byotp", (LoginForm body) => s.Locked(() => s.LoginByOtp(body)));
            app.MapPost("/get/package/info", (LoginForm body) => s.Locked(() => s.PackageInfo(body.rkey)));
            app.MapPost("/set/item", (HttpRequest req, ItemForm body) => s.Locked(() => s.AddItem(body, req.Scheme + "://" + req.Host)));
            app.MapPost("/upd/item/{aid}", (string aid, ItemForm body) => s.Locked(() => s.UpdateItem(aid, body)));
            app.MapPost("/del/item/{aid}", (string aid) => s.Locked(() => s.DeleteItem(aid)));
            app.MapPost("/upd/shop/{rkey}", (string rkey, ShopForm body) => s.Locked(() => s.UpdateShop(rkey, body)));
            app.MapPost("/change/password/{rkey}", (string rkey, PasswordForm body) => s.Locked(() => s.ChangePassword(rkey, body, false)));
            app.MapPost("/change/password/by/otp/{rkey}", (string rkey, PasswordForm body) => s.Locked(() => s.ChangePassword(rkey, body, true)));
            app.MapPost("/deactivate/shop/{rkey}", (string rkey, DeactivateForm body) => s.Locked(() => s.Deactivate(rkey, body, false)));
            app.MapPost("/del/account/{rkey}", (string rkey, DeactivateForm body) => s.Locked(() => s.Deactivate(rkey, body, true)));

            app.MapGet("/{**path}", (string path) => s.Images.TryGetValue(path, out var bytes) ? Results.Bytes(bytes, "image/png") : Results.NotFound());
        }
    }

    public class Store
    {
        internal readonly JsonObject Seed;
        internal readonly Dictionary<string, Shop> Shops = new Dictionary<string, Shop>();
        internal readonly List<Item> Items = new List<Item>();
        internal readonly ConcurrentDictionary<string, byte[]> Images = new ConcurrentDictionary<string, byte[]>();
        readonly Dictionary<string, string> otps = new Dictionary<string, string>();
        int lastItemId;

        public Store()
        {
            using var seed = Assembly.GetExecutingAssembly().GetManifestResourceStream("seed.json");
            Seed = JsonNode.Parse(seed).AsObject();
        }

        internal T Locked<T>(Func<T> work)
        {
            lock (this)
            {
                return work();
            }
        }

        string Setting(string name) => (string)Seed["setting"].AsArray().First(x => (string)x["name"] == name)["value"];

        string NameOf(string table, string aid, string column = "name") =>
            (string)Seed[table].AsArray().FirstOrDefault(x => (string)x["aid"] == aid)?[column] ?? "";

        string SaveImage(string folder, string base64)
        {
            string path = "images/" + folder + "/" + Guid.NewGuid().ToString("N") + ".png";
            Images[path] = Convert.FromBase64String(base64 ?? "");
            return path;
        }

        internal void SendOtp(string phone)
        {
            string code = Random.Shared.Next(0, 1000000).ToString("D6");
            otps[phone] = code;
            Console.WriteLine("[sms] " + phone + " " + code);
        }

        /// <summary>
        /// A code is good once, and only the phone's latest.
        /// </summary>
        bool UseOtp(string phone, string code)
        {
            if (phone == null || code == null || !otps.TryGetValue(phone, out var sent) || sent != code)
                return false;
            otps.Remove(phone);
            return true;
        }

        internal IEnumerable<Item> ItemsOf(string rkey) => Items.Where(i => i.rkey == rkey).OrderBy(i => int.Parse(i.position)).ToList();

        void Renumber(string rkey)
        {
            int n = 0;
            foreach (var item in ItemsOf(rkey))
                item.position = (++n).ToString();
        }

        internal object Register(ShopForm form, string baseUrl)
        {
            if (!UseOtp(form.phone, form.otp))
                return new { Status = "1", Message = "Wrong OTP code!" };
            if (Shops.Values.Any(x => x.Data.phone == form.phone))
                return new { Status = "1", Message = "Phone " + form.phone + " is already registered!" };
            var shop = new Shop { Password = form.password, Device = form.android_id, ItemLimit = Setting("item_limit"), RegDate = DateTime.Today };
            shop.Data.aid = (Shops.Count + 1).ToString();
            shop.Data.rkey = form.phone;
            shop.Data.url = baseUrl + "/shop/" + form.phone;
            shop.Data.is_restaurant = form.is_restaurant ?? "0";
            Fill(shop, form);
            Shops[form.phone] = shop;
            return new { Status = "0", Message = "Shop registered!" };
        }

        void Fill(Shop shop, ShopForm form)
        {
            var d = shop.Data;
            d.name = form.name;
            d.shop_category = form.shop_category;
            d.phone = form.phone;
            d.address = form.address;
            d.type_id = form.type_id;
            d.type = NameOf("shoptype", form.type_id, "type");
            d.division_id = form.division_id;
            d.division = NameOf("division", form.division_id);
            d.township_id = form.township_id;
            d.township = NameOf("township", form.township_id);
            d.logo = SaveImage("shop", form.logo);
        }

        internal object Login(LoginForm form)
        {
            if (form.rkey == null || !Shops.TryGetValue(form.rkey, out var shop) || shop.Password != form.password)
                return new { Status = "1", Message = "Wrong user name or password!" };
            if (shop.Device != form.android_id)
                return new { Status = "2", Message = "This shop is used on another device. Confirm this device with the SMS code?" };
            return new { Status = "0", Message = "Welcome!" };
        }

        internal object LoginByOtp(LoginForm form)
        {
            if (form.rkey == null || !Shops.TryGetValue(form.rkey, out var shop) || shop.Password != form.password)
                return new { Status = "1", Message = "Wrong user name or password!" };
            if (!UseOtp(form.rkey, form.otp))
                return new { Status = "1", Message = "Wrong OTP code!" };
            shop.Device = form.android_id;
            return new { Status = "0", Message = "Welcome!" };
        }

        internal object PackageInfo(string rkey)
        {
            if (rkey == null || !Shops.TryGetValue(rkey, out var shop))
                return new { Status = "1", Message = "No such shop!" };
            int count = Items.Count(i => i.rkey == rkey), limit = int.Parse(shop.ItemLimit);
            return new
            {
                Status = "0", reg_date = shop.RegDate.ToString("yyyy-MM-dd"), exp_date = shop.RegDate.AddYears(1).ToString("yyyy-MM-dd"),
                item_limit = shop.ItemLimit, item_count = count.ToString(), item_remain = (limit - count).ToString()
            };
        }

        internal object AddItem(ItemForm form, string baseUrl)
        {
            if (form.rkey == null || !Shops.TryGetValue(form.rkey, out var shop))
                return new { Status = "1", Message = "No such shop!" };
            if (shop.Data.is_activate != "1" || shop.Data.reason != "")
                return new { Status = "1", Message = "Your account is not active!" };
            int count = Items.Count(i => i.rkey == form.rkey);
            if (count >= int.Parse(shop.ItemLimit))
                return new { Status = "1", Message = "Your package allows " + shop.ItemLimit + " items only!" };
            var now = DateTime.Now;
            var item = new Item
            {
                aid = (++lastItemId).ToString(), rkey = form.rkey, day_limit = Setting("day_limit"), position = (count + 1).ToString(),
                start_day = now.ToString("yyyy-MM-dd HH:mm:ss"), end_day = now.AddDays(int.Parse(Setting("day_limit"))).ToString("yyyy-MM-dd HH:mm:ss")
            };
            item.itemuri = baseUrl + "/item/" + item.aid;
            Fill(item, form);
            Items.Add(item);
            return new { Status = "0", Message = "Your item \"" + item.name + "\" is posted and waits for approval." };
        }

        void Fill(Item item, ItemForm form)
        {
            item.name = form.name ?? "";
            item.price = Number(form.price);
            item.min_price = Number(form.min_price);
            item.description = form.description ?? "";
            item.img = SaveImage("item", form.img);
            item.category_id = form.category_id ?? "";
            item.categoryName = NameOf("category", form.category_id);
            item.subcategory_id = form.subcategory_id ?? "";
            item.subcategoryName = NameOf("subcategory", form.subcategory_id);
            item.childcategory_id = form.childcategory_id ?? "";
            item.childcategory_name = NameOf("childcategory", form.childcategory_id);
            item.brand = form.brand ?? "";
            item.discount_per = Number(form.discount_per);
            item.type_id = form.type_id ?? "";
            item.type = NameOf("itemtype", form.type_id, "type");
            item.is_wholesale = form.type_id != null && form.type_id == (string)Seed["wholesale_type_id"] ? "1" : "0";
            item.is_approved = "0";
            item.note = "";
        }

        static string Number(string value) => string.IsNullOrEmpty(value) ? "0" : value;

        internal object UpdateItem(string aid, ItemForm form)
        {
            var item = Items.FirstOrDefault(i => i.aid == aid);
            if (item == null)
                return new { Status = "1", Message = "No such item!" };
            Fill(item, form);
            return new { Status = "0", Message = "Your item is updated and waits for approval." };
        }

        internal object DeleteItem(string aid)
        {
            var item = Items.FirstOrDefault(i => i.aid == aid);
            if (item == null)
                return new { Status = "1", Message = "No such item!" };
            Items.Remove(item);
            Renumber(item.rkey);
            return new { Status = "0", Message = "Item deleted!" };
        }

        internal object Sort(string rkey, string itemId, int position)
        {
            var items = ItemsOf(rkey).ToList();
            var item = items.FirstOrDefault(i => i.aid == itemId);
            if (item == null || position < 1 || position > items.Count)
                return new { status = "1", message = "No such item or position!" };
            int old = items.IndexOf(item) + 1;
            items.Remove(item);
            items.Insert(position - 1, item);
            for (int i = 0; i < items.Count; i++)
                items[i].position = (i + 1).ToString();
            return new
            {
                status = "0", item_count = items.Count.ToString(), old_position = old.ToString(), new_position = position.ToString(),
                to_move_item_count = Math.Abs(old - position).ToString(), message = "Item moved."
            };
        }

        internal object UpdateShop(string rkey, ShopForm form)
        {
            if (rkey == null || !Shops.TryGetValue(rkey, out var shop))
                return new { Status = "1", Message = "No such shop!" };
            Fill(shop, form);
            return new { Status = "0", Message = "Shop updated!" };
        }

        internal object ChangePassword(string rkey, PasswordForm form, bool withOtp)
        {
            if (!Shops.TryGetValue(rkey, out var shop) || shop.Password != form.old_password)
                return new { Status = "1", Message = "Wrong old password!" };
            if (!withOtp)
            {
                SendOtp(shop.Data.phone);
                return new { Status = "0", Message = "OTP sent." };
            }
            if (!UseOtp(shop.Data.phone, form.otp))
                return new { Status = "1", Message = "Wrong OTP code!" };
            shop.Password = form.new_password;
            return new { Status = "0", Message = "Password changed!" };
        }

        internal object Deactivate(string rkey, DeactivateForm form, bool delete)
        {
            if (!Shops.TryGetValue(rkey, out var shop))
                return new { Status = "1", Message = "No such shop!" };
            if (!UseOtp(rkey, form.otp))
                return new { Status = "1", Message = "Wrong OTP code!" };
            if (delete)
            {
                Shops.Remove(rkey);
                Items.RemoveAll(i => i.rkey == rkey);
                return new { Status = "0", Message = "Account deleted." };
            }
            shop.Data.is_activate = "0";
            shop.Data.reason = form.reason ?? "";
            return new { Status = "0", Message = "Account deactivated." };
        }

        /// <summary>
        /// What the market's staff do: approve an item ("1") or ask for edits ("2") with a note.
        /// </summary>
        public void Review(string aid, string approval, string note = "") => Locked(() =>
        {
            var item = Items.First(i => i.aid == aid);
            item.is_approved = approval;
            item.note = note;
            return item;
        });

        public ShopData Shop(string rkey) => Locked(() => Shops.TryGetValue(rkey, out var shop) ? shop.Data : null);

        public string Password(string rkey) => Locked(() => Shops[rkey].Password);

        public List<Item> ItemsOfShop(string rkey) => Locked(() => ItemsOf(rkey).ToList());

        public byte[] Image(string path) => Images.TryGetValue(path, out var bytes) ? bytes : null;
    }

    public class Shop
    {
        public ShopData Data = new ShopData();
        public string Password, Device, ItemLimit;
        public DateTime RegDate;
    }

    public class ShopData
    {
        public string aid { get; set; } = "";
        public string name { get; set; } = "";
        public string shop_category { get; set; } = "";
        public string address { get; set; } = "";
        public string phone { get; set; } = "";
        public string rkey { get; set; } = "";
        public string type_id { get; set; } = "";
        public string division_id { get; set; } = "";
        public string township_id { get; set; } = "";
        public string logo { get; set; } = "";
        public string banner { get; set; } = "";
        public string type { get; set; } = "";
        public string division { get; set; } = "";
        public string township { get; set; } = "";
        public string like_count { get; set; } = "0";
        public string view_count { get; set; } = "0";
        public string viber_phone { get; set; } = "";
        public string bg_color { get; set; } = "";
        public string text_color { get; set; } = "";
        public string is_apk { get; set; } = "1";
        public string is_activate { get; set; } = "1";
        public string url { get; set; } = "";
        public string shop_level_id { get; set; } = "1";
        public string shop_level { get; set; } = "Basic";
        public string is_restaurant { get; set; } = "0";
        public string reason { get; set; } = "";
    }

    /// <summary>
    /// One item row; the app reads the columns by position, so they stand in this order.
    /// </summary>
    public class Item
    {
        public string aid { get; set; }
        public string name { get; set; }
        public string price { get; set; }
        public string min_price { get; set; }
        public string description { get; set; }
        public string img { get; set; }
        public string category_id { get; set; }
        public string categoryName { get; set; }
        public string subcategory_id { get; set; }
        public string subcategoryName { get; set; }
        public string childcategory_id { get; set; }
        public string childcategory_name { get; set; }
        public string brand { get; set; }
        public string discount_per { get; set; }
        public string rkey { get; set; }
        public string day_limit { get; set; }
        public string start_day { get; set; }
        public string end_day { get; set; }
        public string is_promote { get; set; } = "0";
        public string like_count { get; set; } = "0";
        public string view_count { get; set; } = "0";
        public string is_approved { get; set; }
        public string note { get; set; }
        public string is_wholesale { get; set; }
        public string type_id { get; set; }
        public string type { get; set; }
        public string position { get; set; }
        public string itemuri { get; set; }
    }

    public class PhoneNum { public string phone { get; set; } }

    public class ShopForm
    {
        public string name { get; set; }
        public string shop_category { get; set; }
        public string phone { get; set; }
        public string address { get; set; }
        public string type_id { get; set; }
        public string township_id { get; set; }
        public string division_id { get; set; }
        public string logo { get; set; }
        public string password { get; set; }
        public string otp { get; set; }
        public string android_id { get; set; }
        public string is_restaurant { get; set; }
    }

    public class LoginForm
    {
        public string rkey { get; set; }
        public string password { get; set; }
        public string otp { get; set; }
        public string android_id { get; set; }
    }

    public class ItemForm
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

    public class PasswordForm
    {
        public string new_password { get; set; }
        public string old_password { get; set; }
        public string otp { get; set; }
    }

    public class DeactivateForm
    {
        public string otp { get; set; }
        public string reason { get; set; }
    }
}
