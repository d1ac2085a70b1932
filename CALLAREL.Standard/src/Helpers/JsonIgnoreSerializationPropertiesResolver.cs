/*
 * Newtonsoft.Json asks the resolver for each member's JsonProperty when it builds a type's
 * contract. This override keeps the default property and only adds a write-time check for marked
 * members.
 */
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using CALLAREL.DataModel.Attributes;

namespace CALLAREL.Standard.Helpers
{
    /// <summary>
    /// Leaves properties marked with <see cref="JsonIgnoreSerializationAttribute"/> out when
    /// writing JSON; reading is unaffected.
    /// </summary>
    public class JsonIgnoreSerializationPropertiesResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.GetCustomAttribute<JsonIgnoreSerializationAttribute>() != null)
            {
                // Setting ShouldSerialize instead of Ignored keeps the property in the contract,
                // so deserialization still fills it.
                property.ShouldSerialize = _ => false;
            }
            return property;
        }
    }
}
