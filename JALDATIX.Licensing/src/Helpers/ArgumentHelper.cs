/*
 * Builds a LicenseConfiguration from the program's argument array by searching for fixed switch
 * names, each followed by its value as the next element. A switch that is absent, or that is the
 * last element, yields null, which the configuration treats as missing or replaces with a default.
 */
namespace JALDATIX.Licensing.Helpers
{
    using System;
    using System.Globalization;
    using DataModel;


    static class ArgumentHelper
    {
        //for handling explicitness of null and empty argument values
        static public LicenseConfiguration AppArgumentsToLicenseConfig(String[] args)
        {
            // Fewer than two elements cannot hold a switch with a value, so null is returned and
            // App exits with "FAIL arguments".
            if (args.Length > 1)
            {
                String forceDialogArgString = GetArgument(args, "/forceDialog");
                String resetEvaluationArgString = GetArgument(args, "/resetEvaluation");
                String appNameArgString = GetArgument(args, "/appName");
                String licenseDirectoryArgString = GetArgument(args, "/licenseDirectory");
                String logDirectoryArgString = GetArgument(args, "/logDirectory");
                String authParametersArgString = GetArgument(args, "/authParameters");
                String authPasswordArgString = GetArgument(args, "/authPassword");
                String cultureCodeString = GetArgument(args, "/culture");

                bool forceDialog = false;
                if (!String.IsNullOrWhiteSpace(forceDialogArgString))
                {
                    // The comparison ignores case through ToLower, and any other value, such as
                    // "yes", gives false.
                    forceDialog = forceDialogArgString.ToLower().Equals("true");
                }

                bool resetEvaluation = false;
                if (!String.IsNullOrWhiteSpace(resetEvaluationArgString))
                {
                    resetEvaluation = resetEvaluationArgString.ToLower().Equals("true");
                }

                CultureInfo cultureInfo = null;
                // An unrecognized culture name makes the CultureInfo constructor throw
                // CultureNotFoundException, which reaches the catch block in App.
                if (cultureCodeString != null)
                {
                    cultureInfo = new CultureInfo(cultureCodeString);
                }

                return new LicenseConfiguration(forceDialog, licenseDirectoryArgString, logDirectoryArgString, authParametersArgString, authPasswordArgString, appNameArgString, cultureInfo, resetEvaluation);
            }

            return null;
        }

        //retrieves the value from an argument. Argument already attached to value. Returns null if argument is not found.
        static String GetArgument(String[] args, String argument)
        {
            for (int i = 0; i < args.Length; i++)
            {
                // The match is exact and case-sensitive, and the first occurrence wins. The next
                // element is returned even if it is another switch; for example, "/appName
                // /culture" yields "/culture" as the app name.
                if (args[i].Equals(argument))
                {
                    //If it isn't the last argument
                    if (i < args.Length - 1)
                    {
                        return args[i + 1];
                    }
                    return null;
                }
            }

            return null;
        }
    }
}
