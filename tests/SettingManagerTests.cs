/*
 * Checks that SettingManager gives empty strings for all four settings when its file does not
 * exist, and that saving and then loading through a second manager returns each value unchanged.
 */
using System.IO;
using AmiBrokerSyncFireant;
using Xunit;

public class SettingManagerTests
{
    [Fact]
    public void SaveThenLoadGivesBackAllValuesAndMissingFileGivesEmpty()
    {
        // A random name in the temp folder gives a path with no file yet, so the first Load covers
        // the missing-file case.
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SettingManager manager = new SettingManager(path);

        Setting empty = manager.Load();
        Assert.Equal(new[] { "", "", "", "" }, new[] { empty.PathWatchlistsAmibroker, empty.AuthorizationBearer, empty.ExcludeWatchlists, empty.LicenseKey });

        try
        {
            manager.Save(new Setting { PathWatchlistsAmibroker = "C:\\lists", AuthorizationBearer = "token", ExcludeWatchlists = "a,b", LicenseKey = "KEY-1" });
            Setting loaded = new SettingManager(path).Load();
            Assert.Equal(new[] { "C:\\lists", "token", "a,b", "KEY-1" }, new[] { loaded.PathWatchlistsAmibroker, loaded.AuthorizationBearer, loaded.ExcludeWatchlists, loaded.LicenseKey });
        }
        finally
        {
            File.Delete(path);
        }
    }
}
