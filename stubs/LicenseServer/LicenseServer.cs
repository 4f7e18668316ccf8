// Stand-in for the licence server, which can't be had here. It always refuses: every key is
// answered as not valid, so no run or test gets past the licence check.
using Newtonsoft.Json;
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class LicenseServer
{
    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        Start(prefix);
        Console.WriteLine($"Licence server stand-in listening on {prefix}");
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>
    /// Starts answering on the prefix in the background; Close the returned listener to stop.
    /// </summary>
    public static HttpListener Start(string prefix)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                try
                {
                    Answer(await listener.GetContextAsync());
                }
                catch (Exception)
                {
                }
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        NameValueCollection query = HttpUtility.ParseQueryString(context.Request.Url.Query);
        string licenseKey = query["license_key"];
        string computerId = query["computer_id"];
        string error;
        if (context.Request.HttpMethod != "GET" || (path != "/api/get-license-info/" && path != "/api/activate-license/"))
        {
            context.Response.StatusCode = 404;
            error = "Not found";
        }
        else if (string.IsNullOrEmpty(licenseKey) || string.IsNullOrEmpty(computerId))
        {
            context.Response.StatusCode = 400;
            error = "license_key and computer_id are required";
        }
        else
        {
            context.Response.StatusCode = 403;
            error = $"License key {licenseKey} is not valid for computer {computerId}";
        }
        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { error = error }));
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}
