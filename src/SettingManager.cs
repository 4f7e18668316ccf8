/*
 * Loads and saves a Setting object as indented JSON at a path fixed at construction. When the file
 * does not exist, Load returns a Setting with all four strings empty rather than null, without
 * creating the file. Save serializes the whole object and replaces any existing content.
 */
using Newtonsoft.Json;
using System.IO;

namespace AmiBrokerSyncFireant
{
    public class Setting
    {
        public string PathWatchlistsAmibroker { get; set; }
        public string AuthorizationBearer { get; set; }
        public string ExcludeWatchlists { get; set; }
        public string LicenseKey { get; set; }
    }
    public class SettingManager
    {
        private readonly string _filePath;
        public SettingManager(string filePath)
        {
            _filePath = filePath;
        }

        public Setting Load()
        {
            if (!File.Exists(_filePath))
            {

                Setting defaultconfig = new Setting();
                defaultconfig.PathWatchlistsAmibroker = string.Empty;
                defaultconfig.AuthorizationBearer = string.Empty;
                defaultconfig.ExcludeWatchlists = string.Empty;
                defaultconfig.LicenseKey = string.Empty;
                return defaultconfig;
            }
            else
            {
                string fileContents = File.ReadAllText(_filePath);
                // Properties absent from the file stay null here, unlike the empty strings of the
                // missing-file case.
                return JsonConvert.DeserializeObject<Setting>(fileContents);
            }
        }
        public void Save(Setting settings)
        {
            string jsonString = JsonConvert.SerializeObject(settings, Formatting.Indented);
            File.WriteAllText(_filePath, jsonString);
        }
    }
}
