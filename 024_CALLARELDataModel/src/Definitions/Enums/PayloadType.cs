using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Serialized as the strings "Json" or "Base64", so renaming a member breaks stored payloads.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum PayloadType
    {
        Json,
        Base64
    }
}
