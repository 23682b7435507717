/*
 * Plain holder for device details, each kept as a string, with no logic of its own.
 */
namespace MyAdsPoster.Models
{
    public class DeviceInfoObj
    {
        public string DeviceId { get; set; }
        public string DeviceModel { get; set; }
        public string Manufacturer { get; set; }
        public string DeviceName { get; set; }
        public string OSVersion { get; set; }
        public string Platform { get; set; }
        public string Idiom { get; set; }
        public string DeviceType { get; set; }
    }
}
