using System;

namespace CALLAREL.DataModel.Attributes
{
    /// <summary>
    /// Can be used to explicitly mark attributes for json serialization
    /// </summary>
    public class JsonIgnoreSerializationAttribute : Attribute
    {
    }
}
