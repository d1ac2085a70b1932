/*
 * Builds a file name around a random Guid written in Base64, optionally wrapped with a prefix, a
 * local-time timestamp, a suffix and an extension, joined by separators read from StringPool.
 * Parts are appended in a fixed order: prefix, timestamp, id, suffix, extension. The finished
 * string then loses every character the platform forbids in file names, so Base64 output or caller
 * text cannot make the name unusable.
 */
using System;
using System.IO;
using System.Text;
using App.StringTable;

namespace App.Files
{
    static class FileNames
    {
        /// <summary>
        /// Generates a file name containing a unique ID.
        /// </summary>
        internal static string BuildFileName(bool includeTimestamp = false, string extension = null, string prefix = null, string suffix = null)
        {
            StringBuilder builder = new StringBuilder();

            // A null, empty or whitespace-only prefix, suffix or extension is skipped together
            // with its separator.
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                builder.Append(prefix + StringPool.GetEntry0());
            }

            // Create the unique id
            string uniqueId = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).Replace(StringPool.GetEntry1(), StringPool.GetEntry2()).Replace(StringPool.GetEntry3(), StringPool.GetEntry2());

            // remove two trailing ==
            uniqueId = uniqueId.Remove(uniqueId.Length - 2, 2);

            if (includeTimestamp)
            {
                builder.Append(DateTime.Now.ToString(StringPool.GetEntry4()) + StringPool.GetEntry0() + uniqueId);
            }
            else
            {
                builder.Append(uniqueId);
            }

            if (!string.IsNullOrWhiteSpace(suffix))
            {
                builder.Append(StringPool.GetEntry0() + suffix);
            }

            if (!string.IsNullOrWhiteSpace(extension))
            {
                builder.Append(StringPool.GetEntry5() + extension);
            }

            // Splitting on Path.GetInvalidFileNameChars and joining the pieces drops each such
            // character rather than replacing it.
            return string.Concat(builder.ToString().Split(Path.GetInvalidFileNameChars()));
        }

    }

}
