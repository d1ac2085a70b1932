/*
 * Reads enum values, plain or nullable, from JSON string or integer tokens and writes them back as
 * name strings. A string is matched case-insensitively against the enum's names and an integer
 * against its defined values. Unmatched input yields null for nullable targets and a default
 * member for the others.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Linq;

namespace CALLAREL.DataModel.Definitions.Enums
{
    internal class CustomConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Nullable<T> is unwrapped, so nullable enum properties are handled by this converter
            // too.
            var type = IsNullable(objectType) ? Nullable.GetUnderlyingType(objectType) : objectType;

            return type.IsEnum;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var isNullable = IsNullable(objectType);
            var enumType = isNullable ? Nullable.GetUnderlyingType(objectType) : objectType;
            var names = Enum.GetNames(enumType);

            if (reader.TokenType == JsonToken.String)
            {
                // The listed skin-type names are replaced by the ToString text of the matching
                // SkinTypeInterpretation member before the lookup below.
                var enumText = reader.Value.ToString();
                
				// Update queries
                if (enumText == "PoresFine")
				{
					enumText = SkinTypeInterpretation.PoresFine.ToString();
				}
                else if (enumText == "PoresCoarse")
				{
					enumText = SkinTypeInterpretation.PoresCoarse.ToString();
				}
                else if (enumText == "SpotsDistinct")
				{
					enumText = SkinTypeInterpretation.SpotsDistinct.ToString();
				}
                else if (enumText == "Wrinkles")
				{
					enumText = SkinTypeInterpretation.Wrinkles.ToString();
				}
                else if (enumText == "Complexion")
				{
					enumText = SkinTypeInterpretation.Complexion.ToString();
				}

                if (!string.IsNullOrEmpty(enumText))
                {
                    // Case-insensitive match against the declared names, e.g. "poresfine" finds
                    // PoresFine; Enum.Parse then gets the exact declared spelling.
                    var match = names.Where(n => string.Equals(n, enumText, StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (match != null)
                    {
                        return Enum.Parse(enumType, match);
                    }
                }
            }
            else if (reader.TokenType == JsonToken.Integer)
            {
                var enumVal = Convert.ToInt32(reader.Value);
                // Only integers equal to a defined member are accepted; e.g. 7 for an enum
                // defining 0 to 3 falls through to the fallback.
                if (((int[])Enum.GetValues(enumType)).Contains(enumVal))
                {
                    return Enum.Parse(enumType, enumVal.ToString());
                }
            }

            if (!isNullable)
            {
                // Non-nullable targets get the first declared name that is not "Custom" (any
                // case), or the first name if every name is Custom; e.g. names {Custom, Low, High}
                // and input "foo" give Low.
                var firstEnumWithoutCustom = names.Where(n => !string.Equals(n, "Custom", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                if (firstEnumWithoutCustom == default)
                {
                    firstEnumWithoutCustom = names.First();
                }

                return Enum.Parse(enumType, firstEnumWithoutCustom);
            }

            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            new StringEnumConverter().WriteJson(writer, value, serializer);
        }

        private bool IsNullable(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>);
        }
    }
}
