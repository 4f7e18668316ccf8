/*
 * Runs ManagerLicense against a local HTTP server started on a free loopback port for each test,
 * which answers every well-formed request with 403 and a JSON error. The constructor points
 * LICENSE_SERVER_URL at it, and Dispose closes it and clears the variable.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using AmiBrokerSyncFireant;
using Xunit;

// One class, since these tests set LICENSE_SERVER_URL and read the console.
public class ManagerLicenseTests : IDisposable
{
    private readonly HttpListener _server;

    public ManagerLicenseTests()
    {
        string url = $"http://127.0.0.1:{FreePort()}";
        _server = LicenseServer.Start(url + "/");
        Environment.SetEnvironmentVariable("LICENSE_SERVER_URL", url);
    }

    public void Dispose()
    {
        _server.Close();
        Environment.SetEnvironmentVariable("LICENSE_SERVER_URL", null);
    }

    private static int FreePort()
    {
        // Port 0 lets the OS pick a free port, which is released again so the caller can bind it.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    [Fact]
    public async Task ActivationIsRefusedWithTheWholeKeyAndComputerId()
    {
        ManagerLicense manager = new ManagerLicense();

        // The ampersand, hash and space must reach the server encoded, or the echoed key and
        // computer id would be cut short.
        Assert.Null(await manager.ActiveLicenseKey("KEY&1#2", "PC 1"));
        Assert.Equal("License key KEY&1#2 is not valid for computer PC 1", manager.GetApiErrorMessage());
    }

    [Fact]
    public async Task ActivationWithNoServerGivesTheCallError()
    {
        // Points at a free port that nothing listens on, so the call itself fails.
        Environment.SetEnvironmentVariable("LICENSE_SERVER_URL", $"http://127.0.0.1:{FreePort()}");
        ManagerLicense manager = new ManagerLicense();

        Assert.Null(await manager.ActiveLicenseKey("KEY", "PC"));
        Assert.StartsWith("Lỗi khi gọi API: ", manager.GetApiErrorMessage());
    }

    [Fact]
    public async Task LicenseInfoIsRefused()
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            Assert.Null(await new ManagerLicense().GetLicenseInfo("KEY", "PC"));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("Status code: Forbidden", output.ToString());
    }
}
