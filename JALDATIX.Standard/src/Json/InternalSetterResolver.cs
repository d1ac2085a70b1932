using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JALDATIX.Standard.Json.ContractResolver
{
  /// <summary>
  /// Lets JSON deserialisation fill properties whose setters are not public (internal or private).
  /// </summary>
  public class InternalSetterResolver : DefaultContractResolver
  {
    protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
    {
      JsonProperty property = base.CreateProperty(member, memberSerialization);
      if (!property.Writable && member is PropertyInfo propertyInfo && propertyInfo.GetSetMethod(true) != null)
        property.Writable = true;
      return property;
    }
  }
}
