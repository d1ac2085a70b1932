using System;
using System.IO;

using JALDATIX.Standard.Helpers;

using Newtonsoft.Json;

namespace CALLAREL.DataModel.Serializables
{
    /// <summary>
    /// Contains the file path to two images, which one of them is the result image for highlighting a result within the raw image
    /// </summary>
    [Serializable]
    public class ImageSet : IDisposable, IEquatable<ImageSet>
    {
        #region Properties

        /// <summary>
        ///     Gets or sets the image path of the raw image.
        /// </summary>
        [JsonIgnore]
        public string RawImagePath { get; set; }

        /// <summary>
        ///     Gets the image file name of the raw image.
        /// </summary>
        public string RawImageFileName
        {
            // A null path yields a null name rather than an exception.
            get
            {
                if (this.RawImagePath == null)
                {
                    return null;
                }
                return Path.GetFileName(this.RawImagePath);
            }
        }

        /// <summary>
        ///     Gets the raw image file converted to base64
        /// </summary>
        public string RawImageFileBase64
        {
            // Reads the whole file on every access, so each serialization or getter call hits the
            // disk; a null path yields null.
            get
            {
                if (this.RawImagePath == null)
                {
                    return null;
                }
                // This getter is serialized while RawImagePath is JsonIgnore'd, so the JSON
                // carries the file content and name, not the local path.
                return FileHelper.FileToBase64String(this.RawImagePath);
            }
        }

        /// <summary>
        ///     Gets or sets the image path of the result image.
        /// </summary>
        [JsonIgnore]
        public string ResultImagePath { get; set; }

        /// <summary>
        ///     Gets the image file name of the result image.
        /// </summary>
        public string ResultImageFileName
        {
            get
            {
                if (this.ResultImagePath == null)
                {
                    return null;
                }
                return Path.GetFileName(this.ResultImagePath);
            }
        }

        /// <summary>
        /// Gets the result image file converted to base64.
        /// </summary>
        public string ResultImageFileBase64
        {
            // Reads the file again on each access; null path yields null.
            get
            {
                if (this.ResultImagePath == null)
                {
                    return null;
                }
                return FileHelper.FileToBase64String(this.ResultImagePath);
            }
        }

        /// <summary>
        ///     Gets or sets the file path to the 3D image (applicable for measurement only).
        /// </summary>
        [JsonIgnore]
        public string Image3DPath { get; set; }

        /// <summary>
        ///     Gets the image file name of the 3D image.
        /// </summary>
        public string Image3DFilename
        {
            // Null path gives a null name.
            get
            {
                if (this.Image3DPath == null)
                {
                    return null;
                }
                return Path.GetFileName(this.Image3DPath);
            }
        }

        /// <summary>
        ///     Gets the 3D image file converted to base64
        /// </summary>
        public string Image3DFileBase64
        {
            // Reads the file on each access; null path yields null, so the 3D image is omitted
            // until a path is set.
            get
            {
                if (this.Image3DPath == null)
                {
                    return null;
                }
                return FileHelper.FileToBase64String(this.Image3DPath);
            }
        }

        /// <summary>
        ///     Gets or sets the remark (applicable for measurement only).
        /// </summary>
        public string Remark { get; set; }

        #endregion

        #region Constructors

        /// <inheritdoc />
        public ImageSet()
        {
        }

        /// <inheritdoc />
        public ImageSet(string rawImagePath, string resultImagePath)
        {
            // Either path may be null; the derived name and base64 getters then return null.
            this.RawImagePath = rawImagePath;
            this.ResultImagePath = resultImagePath;
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Only use for measurement protocol. Sets the 3D image file path based on a given value.
        /// </summary>
        /// <param name="imagePath">The image path</param>
        public void SetImage3DPath(string imagePath)
        {
            this.Image3DPath = imagePath;
        }

        /// <summary>
        ///     Only use for measurement protocol. Removes the image at the current Image3DPath and clears the Image3DPath
        /// </summary>
        public void ResetImage3DPath()
        {
            // Deletes the file from disk before dropping the path, so the path is cleared even
            // when no path was set.
            if (this.Image3DPath != null)
            {
                File.Delete(this.Image3DPath);
            }

            this.Image3DPath = null;
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }

        /// <summary>
        /// Determines whether the specified <see cref="ImageSet"/> is equal to the current
        /// <see cref="ImageSet"/>.
        /// </summary>
        /// <param name="other">
        /// The <see cref="ImageSet"/> to compare with the current
        /// <see cref="ImageSet"/>.
        /// </param>
        /// <returns>
        /// <see langword="true" /> if the specified <see cref="ImageSet"/> is equal to the
        /// current <see cref="ImageSet"/>; otherwise, <see langword="false" />.
        /// </returns>
        public bool Equals(ImageSet other)
        {
            // Compares paths by ordinal string equality only, not file content; Remark is not part
            // of equality.
            return this.RawImagePath == other.RawImagePath && this.ResultImagePath == other.ResultImagePath &&
                   this.Image3DPath == other.Image3DPath;
        }

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">
        ///     The object to compare with the current object.
        /// </param>
        /// <returns>
        ///     <see langword="true" /> if the specified object  is equal to the current object; otherwise, <see langword="false" />.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Delegates to the typed Equals with the roles swapped; the result is the same since
            // the comparison is symmetric.
            var otherImageSet = obj as ImageSet;
            return otherImageSet != null && otherImageSet.Equals(this);
        }

        /// <summary>
        /// Serves as a hash function for a particular type. 
        /// </summary>
        /// <returns>
        /// A hash code for the current object.
        /// </returns>
        public override int GetHashCode()
        {
            // Null paths hash to zero so GetHashCode never throws; it uses the same three paths as
            // Equals so equal sets hash alike.
            int img3DHash = this.Image3DPath == null ? 0 : this.Image3DPath.GetHashCode();
            int rawHash = this.RawImagePath == null ? 0 : this.RawImagePath.GetHashCode();
            int resultHash = this.ResultImagePath == null ? 0 : this.ResultImagePath.GetHashCode();
            // XOR is order-insensitive, so swapping two identical paths between fields gives the
            // same hash, e.g. raw "a", result "b" hashes like raw "b", result "a".
            int hash = rawHash ^ resultHash ^ img3DHash;
            return hash.GetHashCode();
        }
        #endregion
    }
}
