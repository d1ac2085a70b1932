/*
 * Reads a probe model's firmware image from resources embedded in this assembly and returns it as
 * a byte array. The model selects a resource name from StringTable, the named stream is copied
 * fully into memory, and null comes back when the resource is absent or reading fails.
 */
using JALDATIX.ProbeFramework.Definitions.Enums;
using Strings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace CutometerAnalysis
{
    internal static class ProbeResourceLoader
    {
        /// <summary>
        /// Returns null rather than throwing, so callers must check the result before using it.
        /// </summary>
        public static byte[] GetFirmwareBytes(ProbeModel modelEnum)
        {
            // Models without their own entry fall to the discard arm, which uses the same lookup
            // as Unknown.
            string resourceName = modelEnum switch
            {
                ProbeModel.Unknown => StringTable.LookupString38(),
                ProbeModel.Sebumeter => StringTable.LookupString39(),
                ProbeModel.Corneometer => StringTable.LookupString40(),
                ProbeModel.Mexameter => StringTable.LookupString41(),
                ProbeModel.Colorimeter => StringTable.LookupString42(),
                ProbeModel.Thermometer => StringTable.LookupString43(),
                ProbeModel.PHmeter => StringTable.LookupString44(),
                ProbeModel.Cutometer2mm => StringTable.LookupString45(),
                ProbeModel.Cutometer4mm => StringTable.LookupString46(),
                ProbeModel.Cutometer6mm => StringTable.LookupString47(),
                ProbeModel.Cutometer8mm => StringTable.LookupString48(),
                ProbeModel.Indentometer1mm => StringTable.LookupString49(),
                ProbeModel.Indentometer2mm => StringTable.LookupString50(),
                ProbeModel.Indentometer3mm => StringTable.LookupString51(),
                ProbeModel.Indentometer5mm => StringTable.LookupString52(),
                ProbeModel.Tewameter => StringTable.LookupString53(),
                ProbeModel.TewameterHex => StringTable.LookupString54(),
                _ => StringTable.LookupString38(),
            };

            try
            {
                // Resources are looked up only in the assembly that contains this class.
                Assembly assembly = Assembly.GetAssembly(typeof(ProbeResourceLoader));

                // GetManifestResourceStream returns null when no resource has that name, which the
                // check below handles.
                using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                {
                    if (stream != null)
                    {
                        using (MemoryStream ms = new MemoryStream())
                        {
                            // CopyTo reads the whole resource, so the returned array holds the
                            // complete image.
                            stream.CopyTo(ms);
                            return ms.ToArray();
                        }
                    }
                }
            }
            catch
            {
                // Every exception is swallowed, so a read failure looks the same to callers as a
                // missing resource.
                return null;
            }
            // Reached only when the resource stream was null.
            return null;
        }
    }
}
