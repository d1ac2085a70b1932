/*
 * Finds classes marked with a given attribute in the attribute's own assembly and prepares each
 * public constructor to be invoked with values from DefaultValueAttribute entries.
 * getAttributedTypes builds the list, filling each constructor's argument array by matching
 * attribute Parameter names to parameter names, and sorts the result by type name.
 * FilterConstructor then invokes a constructor with those values or describes its parameters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace JALDATIX.IP.ImageLib.Reflection
{
	[AttributeUsage(AttributeTargets.Class)]
	public class FilterAttribute:Attribute
	{
		public string Description;
	}

	[AttributeUsage(AttributeTargets.Constructor,AllowMultiple = true)]
	public class DefaultValueAttribute : Attribute
	{
		public string Parameter;
		public object Value;
	}

	public class AttributedType<T>
	{
		public Type Type { get; set; }

		public T Attribute { get; set; }

		public List<FilterConstructor> Constructors { get; set; }
	}

	public class FilterConstructor
	{
		public ConstructorInfo ConstrInfo { get; set; }
		public object[] DefaultValues { get; set; }

		public object Invoke()
		{
			// Arguments come from the DefaultValues filled by getAttributedTypes; a Value whose
			// type does not suit its parameter makes Invoke throw.
			return ConstrInfo.Invoke(DefaultValues);
		}

		public string getParameterString()
		{
			string parString = "";

			// Parameter herausfinden
			foreach (ParameterInfo pInfo in ConstrInfo.GetParameters())
			{
				if (parString != "") parString += ", ";
				// For example, a constructor taking (int width, double factor) gives "width :
				// Int32, factor : Double".
				parString += pInfo.Name + " : " + pInfo.ParameterType.Name;
			}

			// Falls es keine Parameter gibt
			if (parString == "")
				parString = "Default-Constructor";

			return parString;
		}
	}

	public class ImageLibReflectionHelper
	{

		public static List<AttributedType<T>> getAttributedTypes<T>() where T : class
		{
			Type attributeType = typeof(T);

			// Only the assembly declaring T is scanned, and the false flag ignores attributes
			// declared on base classes.
			var filterTypes = Assembly.GetAssembly(attributeType)
									.GetTypes()
									.Select(type => new { type, attr = type.GetCustomAttributes(attributeType, false).FirstOrDefault() })
									.Where(a => a.attr != null)
									.Select(a => new AttributedType<T>
									{
										Type = a.type,
										Attribute = a.attr as T,
										Constructors = a.type.GetConstructors().Select(c => new FilterConstructor
										{
											ConstrInfo = c,
											DefaultValues = new object[c.GetParameters().Length]
										}).ToList()
									}).ToList();

			Type DefaultValueAttributeType = typeof(DefaultValueAttribute);
			foreach (var filterType in filterTypes)
			{
				foreach (FilterConstructor constr in filterType.Constructors)
				{
					var dcattr = constr.ConstrInfo.GetCustomAttributes(DefaultValueAttributeType, false).OfType<DefaultValueAttribute>().ToArray();
					var parameters = constr.ConstrInfo.GetParameters();
					for (int i = 0; i < parameters.Length; i++)
					{
						// When several attributes name the same parameter, the first one returned
						// wins; a parameter with none aborts the whole scan.
						DefaultValueAttribute dvAttr = dcattr.Where(dv => (dv.Parameter == parameters[i].Name)).FirstOrDefault();
						if (dvAttr == null)
							throw new Exception(string.Format("Fehlendes Attribut in {0}", filterType.Type.FullName));

						constr.DefaultValues[i] = dvAttr.Value;
					}
				}
			}

			return filterTypes.OrderBy(t => t.Type.Name).ToList();
		}
	}
}
