/*
 * Builds a RestApiConfiguration from the application's command-line arguments, but only when the
 * first argument is "-r". Each setting is read as the token that follows its flag. The three
 * access tokens are passed through EncryptionHelper.EncryptString before the configuration is
 * built. Any other argument list gives null.
 */
using System;
using CALLAREL.DataModel.Serializables;

namespace CALLAREL.Wpf.Helpers;

public static class ArgumentHelper
{
    public static RestApiConfiguration? AppArgumentsToRestApiConfig(string[] args)
    {
        // At least two tokens are needed, so "-r" alone returns null. Flag matching is ordinal and
        // case-sensitive. A null array throws on Length.
        if (args.Length > 1 && args[0].Equals("-r"))
        {
            string? endpointName = GetValue(args, "-endpointName");
            string? endpointDescription = GetValue(args, "-endpointDescription");
            string? standardUriBase = GetValue(args, "-standardUriBase");

            string? standardAccessToken = GetValue(args, "-standardAccessToken");

            string? statisticsUriBase = GetValue(args, "-statisticsUriBase");

            string? statisticsAccessToken = GetValue(args, "-statisticsAccessToken");

            string? placeholderUriBase = GetValue(args, "-placeholderUriBase");

            string? placeholderAccessToken = GetValue(args, "-placeholderAccessToken");

            string? version = GetValue(args, "-version");

            standardAccessToken = JALDATIX.Standard.Helpers.EncryptionHelper.EncryptString(standardAccessToken);
            statisticsAccessToken = JALDATIX.Standard.Helpers.EncryptionHelper.EncryptString(statisticsAccessToken);
            placeholderAccessToken = JALDATIX.Standard.Helpers.EncryptionHelper.EncryptString(placeholderAccessToken);

            return new RestApiConfiguration(
                endpointName,
                standardUriBase,
                standardUriBase,
                standardAccessToken,
                statisticsUriBase,
                statisticsAccessToken,
                placeholderUriBase,
                placeholderAccessToken,
                version);
        }

        return default;
    }

    /// <summary>
    /// Returns the token right after the first exact match of key. If the key is missing, or is the
    /// last token, the result is null. For ["-r", "-version", "2"] and "-version", i is 1 and
    /// args[2] gives "2". The next token is taken as-is even if it is another flag.
    /// </summary>
    private static string? GetValue(string[] args, string key)
    {
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i].Equals(key))
            {
                if (i < args.Length - 1)
                {
                    return args[i + 1];
                }
                else
                {
                    return null;
                }
            }
        }

        return null;
    }
}
