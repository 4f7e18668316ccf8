/*
 * Maps the JSON fields license_key and computer_id onto a licence key and computer id.
 */
using Newtonsoft.Json;

namespace AmiBrokerSyncFireant
{
    public class LicenseInfo
    {
        [JsonProperty("license_key")]
        public string LicenseKey { get; set; }
        [JsonProperty("computer_id")]
        public string ComputerId { get; set; }
    }
}
