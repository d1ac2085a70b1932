using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace JALDATIX.Standard.Helpers
{
  public static class AttributeHelper
  {
    /// <summary>
    /// Returns the Name of the enum member's [Display] attribute, localised through its
    /// ResourceType when one is set. A member without a Display name, or a value that is no single
    /// member (e.g. combined flags), gives its ToString().
    /// </summary>
    public static string GetDisplayAttributeStringFromEnum(this Enum value)
    {
      if (value == null)
      {
        throw new ArgumentNullException(nameof(value));
      }

      string name = value.ToString();
      FieldInfo member = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Static);
      DisplayAttribute display = member?.GetCustomAttribute<DisplayAttribute>(false);

      return display?.GetName() ?? name;
    }
  }
}
