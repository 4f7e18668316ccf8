/*
 * Queries and activates licenses against an HTTP server whose base address comes from the
 * LICENSE_SERVER_URL environment variable, or a built-in default when it is unset. Both requests
 * send the license key and computer id as URL-encoded query parameters and return a LicenseInfo,
 * or null on failure. Activation keeps its failure reason in instance fields, so a caller that
 * gets null from ActiveLicenseKey should then read GetApiErrorMessage or GetApiMessage. These
 * fields are overwritten only on their own path and never cleared. GetLicenseInfo writes its
 * failures to the console instead.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace AmiBrokerSyncFireant
{
    public class ManagerLicense
    {
        private readonly HttpClient _httpClient;
        private readonly string _baseUrl;
        private string lastErrorMessage;
        private string lastMessage;

        public ManagerLicense()
        {
            _httpClient = new HttpClient();
            _baseUrl = Environment.GetEnvironmentVariable("LICENSE_SERVER_URL") ?? "https://license-server.example";
        }


        /// <summary>
        /// Returns null on a non-success status or any thrown exception, including a parse error.
        /// It writes the reason to the console and leaves the stored messages untouched.
        /// </summary>
        public async Task<LicenseInfo> GetLicenseInfo(string licenseKey, string computerId)
        {
            try
            {
                string url = $"{_baseUrl}/api/get-license-info/?license_key={WebUtility.UrlEncode(licenseKey)}&computer_id={WebUtility.UrlEncode(computerId)}";
                HttpResponseMessage response = await _httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    LicenseInfo licenseInfo = JsonConvert.DeserializeObject<LicenseInfo>(jsonResponse);
                    return licenseInfo;
                }
                else
                {
                    Console.WriteLine($"Failed to fetch license info. Status code: {response.StatusCode}");
                    return null;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error fetching license info: " + ex.Message);
                return null;
            }
        }

        public async Task<LicenseInfo> ActiveLicenseKey(string licenseKey, string computerId)
        {
            string url = $"{_baseUrl}/api/activate-license/?license_key={WebUtility.UrlEncode(licenseKey)}&computer_id={WebUtility.UrlEncode(computerId)}";
            try
            {
                HttpResponseMessage response = await _httpClient.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    string jsonResponse = await response.Content.ReadAsStringAsync();
                    JObject responseObject = JsonConvert.DeserializeObject<JObject>(jsonResponse);
                    // A success body with a "message" key is treated as a non-activation: its text
                    // is stored for GetApiMessage and null is returned. Null alone therefore does
                    // not say which of the two fields holds the reason.
                    if (responseObject.ContainsKey("message"))
                    {
                        string message = responseObject["message"]?.ToString();
                        lastMessage = message;
                        return null;
                    }
                    else
                    {
                        LicenseInfo licenseInfo = responseObject.ToObject<LicenseInfo>();
                        return licenseInfo;
                    }
                }
                else
                {
                    // The error body is parsed as JSON and its "error" value is stored. A body
                    // that is not JSON throws and lands in the catch, which stores the exception
                    // text instead.
                    string errorResponse = await response.Content.ReadAsStringAsync();
                    JObject errorJson = JsonConvert.DeserializeObject<JObject>(errorResponse);
                    lastErrorMessage = errorJson["error"]?.ToString();
                    return null;
                }
            }
            catch (Exception ex)
            {
                lastErrorMessage = "Lỗi khi gọi API: " + ex.Message;
                return null;
            }
        }


        /// <summary>
        /// Holds the last error set by ActiveLicenseKey, which may be left over from an earlier
        /// call.
        /// </summary>
        public string GetApiErrorMessage()
        {
            return lastErrorMessage;
        }

        public string GetApiMessage()
        {
            return lastMessage;
        }
    }
}
