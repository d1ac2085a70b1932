using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Serialized as the strings "Json", "Base64" or "ETakeList", so renaming a member breaks stored payloads.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PayloadType
    {
        Json,
        Base64,
        ETakeList
    }
}
