/*
 * Declares a static DoColor entry taking an image byte array, start point and color byte.
 */
using JALDATIX.IP.ImageLib.InternalUtils;
using System.Drawing;
using System.Drawing.Imaging;

namespace JALDATIX.IP.ImageLib.Blobs
{
  public class ColorBlob
  {
    public static void DoColor(byte[] image, Point startpoint, byte colorblob)
    {
    }
  }
}
