using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CALLAREL.DataModel.Definitions.Enums
{
    /// <summary>
    /// Represents a unit of a value that is relevant to CALLAREL.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ValueUnit
    {
        /// <summary>
        /// Values are explicit, but JSON still stores member names through StringEnumConverter, so
        /// renames affect saved data.
        /// </summary>
        None = 0,
        Percent = 1,
        PercentNoDecimal = 2,
        DeltaE = 3,
        Degrees = 4
    }
}
