/*
 * Supplies fixed version and build-year strings, plus the current year computed at type
 * initialization.
 */
using System;
namespace AppInfo {
    internal static class BuildInfo {
        public const string Version = "1.0.0.1";
        public const string BuildYear = "2023";
        public static readonly string CurrentYear = DateTime.Today.Year.ToString();
    }
}
