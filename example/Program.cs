/*
 * Loads settings from the JSON file named by the first argument and, when a second argument is
 * given, stores it as the licence key and saves the file. It then tries to activate that key for
 * this machine's name, printing the returned info or the API's message, and finally fetches and
 * prints the licence info. With no arguments it prints usage and returns 1.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using AmiBrokerSyncFireant;

// Usage: dotnet run --project example -- SETTINGS.json [LICENSE_KEY]
public static class Program
{
    public static async Task<int> Main(string[] args)
    {
        if (args.Length == 0)
        {
            Console.WriteLine("Usage: dotnet run --project example -- SETTINGS.json [LICENSE_KEY]");
            return 1;
        }
        SettingManager settingManager = new SettingManager(args[0]);
        Setting setting = settingManager.Load();
        if (args.Length > 1)
        {
            setting.LicenseKey = args[1];
            settingManager.Save(setting);
        }
        Console.WriteLine($"License key: {setting.LicenseKey}");

        ManagerLicense managerLicense = new ManagerLicense();
        LicenseInfo activated = await managerLicense.ActiveLicenseKey(setting.LicenseKey, Environment.MachineName);
        if (activated != null)
        {
            Console.WriteLine($"Activated: {JsonConvert.SerializeObject(activated)}");
        }
        else
        {
            // Falls back to the general API message when there is no error message.
            Console.WriteLine($"Not activated: {managerLicense.GetApiErrorMessage() ?? managerLicense.GetApiMessage()}");
        }
        LicenseInfo info = await managerLicense.GetLicenseInfo(setting.LicenseKey, Environment.MachineName);
        Console.WriteLine($"License info: {(info == null ? "none" : JsonConvert.SerializeObject(info))}");
        return 0;
    }
}
