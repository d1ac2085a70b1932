/*
 * Turns a product code into a list of enum module values. ProductInfoToModuls reads a
 * "software-modules" string, checks the software number against an attribute on the enum and maps
 * each set bit to the enum value at that position. ProductInfoNumberToModuls maps bits 0 to 7 of a
 * number to enum values 1 to 8. Failures raise ProductInfoException with an Error kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALDATIX.Standard.Helpers
{
  public static class SoftwareProductInfoHelper
  {
    /// <summary>
    /// Transforms a product Code to an enum list of modules
    /// </summary>
    /// <param name="productCode">The product code (uint in string)</param>
    /// <returns>A list with the modules in emun format</returns>
    public static List<TEnum> ProductInfoToModuls<TEnum>(string productCode) where TEnum : Enum
    {
      // A null code throws from Split; a code without exactly one '-' is BadFormat, so a minus
      // sign cannot reach the parse.
      string[] splittedCode = productCode.Split('-');
      if (splittedCode.Length != 2)
      {
        throw new ProductInfoException() { Error = ProductInfoException.ErrorType.BadFormat };
      }


      int software;
      bool isParsable = int.TryParse(splittedCode[0], out software);
      if (!isParsable)
      {
        throw new ProductInfoException() { Error = ProductInfoException.ErrorType.BadFormat };
      }

      // The enum must carry an attribute whose first named argument is a boxed int; otherwise
      // First, the index or the cast throws.
      int enumSoftware = (int)typeof(TEnum).CustomAttributes.First().NamedArguments[0].TypedValue.Value;

      if (software != enumSoftware)
      {
        throw new ProductInfoException() { Error = ProductInfoException.ErrorType.WrongSoftwareNumber };
      }


      int modules;
      isParsable = int.TryParse(splittedCode[1], out modules);
      if (!isParsable)
      {
        throw new ProductInfoException() { Error = ProductInfoException.ErrorType.BadFormat };
      }

      // Bits are reversed so that index i is bit i; e.g. "3-5" gives "101", selecting enum
      // positions 0 and 2.
      string modulesAsBiniaryString = new string(Convert.ToString(modules, 2).Reverse().ToArray());

      Array enumAsArray = Enum.GetValues(typeof(TEnum));
      // More bits than enum values means a bit with no module.
      if (enumAsArray.Length < modulesAsBiniaryString.Length)
      {
        throw new ProductInfoException() { Error = ProductInfoException.ErrorType.UnknownModule };
      }

      List<TEnum> listOfModules = new List<TEnum>();
      for (int i = 0; i < modulesAsBiniaryString.Length; i++)
      {
        if (modulesAsBiniaryString[i] == '1')
        {
          // Positions follow Enum.GetValues order, which is sorted by underlying value.
          listOfModules.Add((TEnum)enumAsArray.GetValue(i));
        }
      }

      return listOfModules;
    }

    /// <summary>
    /// Transforms a product Code to an enum list of modules
    /// </summary>
    /// <param name="numberCode">The number of the aktivated modules (0-255)</param>
    /// <returns>A list with the modules in emun format</returns>
    public static List<TEnum> ProductInfoNumberToModuls<TEnum>(int numberCode) where TEnum : Enum
    { 
      List<TEnum> listOfModules = new List<TEnum>();
      List<int> listOfModulesToadd = new List<int>();

      // Bit n adds value n + 1, so 5 gives values 1 and 3; bits above 128 are ignored.
      if ((numberCode & 1) == 1)
      {
        listOfModulesToadd.Add(1);        
      }

      if ((numberCode & 2) == 2)
      {
        listOfModulesToadd.Add(2);
      }

      if ((numberCode & 4) == 4)
      {        
        listOfModulesToadd.Add(3);
      }

      if ((numberCode & 8) == 8)
      {
        listOfModulesToadd.Add(4);
      }

      if ((numberCode & 16) == 16)
      {
        listOfModulesToadd.Add(5);
      }

      if ((numberCode & 32) == 32)
      {
        listOfModulesToadd.Add(6);
      }

      if ((numberCode & 64) == 64)
      {
        listOfModulesToadd.Add(7);
      }

      if ((numberCode & 128) == 128)
      {
        listOfModulesToadd.Add(8);
      }

      foreach (int i in listOfModulesToadd)
      {
        // Enum.ToObject accepts values the enum does not define.
        listOfModules.Add((TEnum)Enum.ToObject(typeof(TEnum), i));
      }


      return listOfModules;
    }
  }

  /// <summary>
  /// Error is set by the thrower, since the exception takes no constructor arguments.
  /// </summary>
  public class ProductInfoException : Exception
  {
    public ProductInfoException.ErrorType Error { get; set; }

    public enum ErrorType
    {
      BadFormat,
      WrongSoftwareNumber,
      UnknownModule,
    }
  }
}
