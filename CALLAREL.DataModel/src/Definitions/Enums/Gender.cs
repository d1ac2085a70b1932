/*
 * A person's gender, stored in JSON by name, with Undefined as the default.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum Gender
    {
        Undefined,
        Male,
        Female
    }
}
