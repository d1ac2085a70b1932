/*
 * Declares synchronous and Task-based ways to compute a UV image from a bitmap, given a temporary
 * directory.
 */
using System.Drawing;
using System.Threading.Tasks;

namespace JALDATIX.IP.Services
{
    public interface IImageAnalyzerService
    {
        Task<Bitmap> CalculateUVImageAsync(Bitmap sourceImage, string tempDirectory);
        Bitmap CalculateUVImage(Bitmap sourceImage, string tempDirectory);
    }
}
