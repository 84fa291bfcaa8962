/*
 * Serializes any object to camel-cased JSON for CLI output. Unlike RestClient request bodies, null
 * and default-valued properties are kept.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace DPSCli
{
    public static class ObjectExtensions
    {
        public static string ToJSON(this object data, bool formatted = false)
        {
            return JsonConvert.SerializeObject(data, formatted ? Formatting.Indented : Formatting.None, new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });
        }
    }
}
