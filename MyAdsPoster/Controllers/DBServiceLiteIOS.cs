/*
 * Stores DeviceInfoObj rows in a SQLite file through an async connection. The constructor blocks
 * until the table exists; the getter returns the first row or null, and saving inserts another
 * row.
 */
using SQLite;
using System.Linq;
using MyAdsPoster.ViewModels;
using System.Threading.Tasks;
using MyAdsPoster.Models;

namespace MyAdsPoster.Controllers
{
    public class DBServiceLiteIOS
    {
        readonly SQLiteAsyncConnection _database;

        public DBServiceLiteIOS(string dbPath)
        {
            _database = new SQLiteAsyncConnection(dbPath);
            _database.CreateTableAsync<DeviceInfoObj>().Wait();
        }

        public Task<DeviceInfoObj> GetDeviceInfoAsync()
        {
            return _database.Table<DeviceInfoObj>().FirstOrDefaultAsync();
        }

        public Task<int> SaveDeviceInfoAsync(DeviceInfoObj  obj)
        {
            return _database.InsertAsync(obj);
        }
    }
}
