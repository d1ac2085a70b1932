/*
 * Holds one capture with up to three image files (raw, UV and redness), plus a remark per image
 * and the capture angle. The paths are kept out of JSON, while the file-name and base64 getters
 * are derived from them. Serialized output therefore carries image content and names rather than
 * local paths. SoftReset deletes the files and clears the paths, keeping the remarks and the
 * angle.
 */
using System.Drawing;
using Newtonsoft.Json;
using CALLAREL.DataModel.Definitions.Enums;
using System.Collections.Generic;
using System.IO;
using JALDATIX.Standard.Helpers;
using JALDATIX.Standard.Extensions;

namespace CALLAREL.DataModel.Entities;

public class VFMagnifyETake : ImageETakeBase {
    public virtual string RawImageFileName {
        get {
            return RawImagePath == null ? null : Path.GetFileName( RawImagePath );
        }
    }

    public virtual string UvImageFileName {
        get {
            return UvImagePath == null ? null : Path.GetFileName( UvImagePath );
        }
    }

    public virtual string RednessImageFileName {
        get {
            return RednessImagePath == null ? null : Path.GetFileName( RednessImagePath );
        }
    }

    /// <summary>
    /// The file is read and encoded on every access, so each serialization reads it from disk
    /// again.
    /// </summary>
    public virtual string RawImageFileBase64 {
        get {
            return RawImagePath == null ? null : FileHelper.FileToBase64String( RawImagePath );
        }
    }

    public virtual string UvImageFileBase64 {
        get {
            return UvImagePath == null ? null : FileHelper.FileToBase64String( UvImagePath );
        }
    }

    public virtual string RednessImageFileBase64 {
        get {
            return RednessImagePath == null ? null : FileHelper.FileToBase64String( RednessImagePath );
        }
    }

    public virtual VisiofaceAngle CaptureAngle { get; set; }

    [JsonIgnore]
    public virtual string RawImagePath { get; set; }

    [JsonIgnore]
    public virtual string UvImagePath { get; set; }

    [JsonIgnore]
    public virtual string RednessImagePath { get; set; }

    public virtual string RawImageRemark { get; set; }

    public virtual string UvImageRemark { get; set; }

    public virtual string RednessImageRemark { get; set; }

    [JsonIgnore]
    public virtual PointF PreviewPoint { get; set; }

    /// <summary>
    /// The order is raw, UV, redness. Null paths are skipped, so the list holds zero to three
    /// entries.
    /// </summary>
    [JsonIgnore]
    public override List<string> AllImagePaths {
        get {
            var paths = new List<string>();
            if ( RawImagePath != null ) {
                paths.Add( RawImagePath );
            }
            if ( UvImagePath != null ) {
                paths.Add( UvImagePath );
            }
            if ( RednessImagePath != null ) {
                paths.Add( RednessImagePath );
            }
            return paths;
        }
    }

    public override void SoftReset() {
        var paths = AllImagePaths;
        foreach ( var path in paths ) {
            if ( path.IsFileInPathExisting() ) {
                // A failed delete is ignored, so the remaining files are still tried and the paths
                // are still cleared.
                try {
                    File.Delete( path );
                } catch {
                }
            }
        }

        // Paths are cleared even for files that could not be deleted, so this take no longer
        // references them.
        RawImagePath = null;
        UvImagePath = null;
        RednessImagePath = null;
    }
}
