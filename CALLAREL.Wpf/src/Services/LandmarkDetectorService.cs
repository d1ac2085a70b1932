using Emgu.CV;
using Emgu.CV.Structure;
using Mediapipe.Net.Calculators;
using Mediapipe.Net.Framework.Format;
using Mediapipe.Net.Framework.Protobuf;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Standard.Definitions.Constants;
using CALLAREL.Standard.Services;
using System.Drawing;
using Timer = System.Timers.Timer;
using MathF = System.Math;

namespace CALLAREL.Wpf.Services;

/// <summary>
/// Handles one image at a time. Each CalculateImage starts a one-shot one-second timer. A result
/// stops it; otherwise the calculator is rebuilt and ImageCalculateTimeout is raised.
/// </summary>
public class LandmarkDetectorService : ILandmarkDetectorService, IDisposable
{
    private FaceMeshCpuCalculator _faceMeshCpuCalculator;
    private Timer? _timer;

    private int _imageWidth;
    private int _imageHeight;
    private Bitmap? _inputImage;
    private VisiofaceAngle _captureAngle;

    private const int nosePointIndex = 280;
    private const int chinPointIndex = 50;

    public event EventHandler<LandmarkDetectorEventArgs>? ImageCalculated;
    public event EventHandler? ImageCalculateTimeout;

    public LandmarkDetectorService()
    {
        InitializeCalculator();
        // The calculator must be running before the first Send; OnTimeout restarts it the same
        // way.
        _faceMeshCpuCalculator.Run(); // Keep Alive
    }

    private void InitializeCalculator()
    {
        _faceMeshCpuCalculator = new FaceMeshCpuCalculator();
        _faceMeshCpuCalculator.OnResult += CalculateLandmarks;
    }

    private void InitializeTimer()
    {
        _timer = new Timer(1000);
        _timer.Elapsed += OnTimeout;
        // Fires once per image instead of repeating every second.
        _timer.AutoReset = false;
    }

    private void DisableTimer()
    {
        if (_timer != null)
        {
            // Unsubscribe before Stop: a System.Timers Elapsed already queued can still run after
            // Stop and would otherwise trigger OnTimeout.
            _timer.Elapsed -= OnTimeout;
        }
        _timer?.Stop();
        _timer?.Dispose();
    }

    private void DisableCalculator()
    {
        if (_faceMeshCpuCalculator != null)
        {
            _faceMeshCpuCalculator.OnResult -= CalculateLandmarks;
        }
        _faceMeshCpuCalculator?.Dispose();
    }

    private void OnTimeout(object? sender, System.Timers.ElapsedEventArgs e)
    {
        DisableCalculator();
        DisableTimer();

        // The new calculator is running before the timeout is raised, so a handler can send the
        // next image straight away.
        InitializeCalculator();
        _faceMeshCpuCalculator.Run();

        OnImageCalculateTimeout();
    }

    ~LandmarkDetectorService()
    {
        Disable();
    }

    public void Dispose()
    {
        Disable();
    }

    public void CalculateImage(Bitmap image, VisiofaceAngle captureAngle)
    {
        // Kept as a copy for the bounds check in CalculateLandmarks, independent of the caller's
        // bitmap.
        Bitmap? previousImage = _inputImage;
        _inputImage = new Bitmap(image);
        previousImage?.Dispose();
        _captureAngle = captureAngle;

        _imageWidth = image.Width;
        _imageHeight = image.Height;

        // Convert Bitmap to ImageFrame for graph calculation 
        Image<Rgb, byte> opencvImage = _inputImage.ToImage<Rgb, byte>();
        // Stride is 3 bytes per Srgb pixel, e.g. width 3024 gives 9072 bytes per row.
        var imageFrame = new ImageFrame(ImageFormat.Types.Format.Srgb, _imageWidth, _imageHeight, _imageWidth * 3, opencvImage.Bytes);
        opencvImage?.Dispose();

        // Any older timer is dropped, so only the newest image can time out.
        DisableTimer();
        InitializeTimer();
        _timer.Start(); // Start for one second and then time is up;

        _faceMeshCpuCalculator.Send(imageFrame);
    }

    private void Disable()
    {
        _faceMeshCpuCalculator.OnResult -= CalculateLandmarks;
        _faceMeshCpuCalculator?.Dispose();
        _inputImage?.Dispose();
    }

    private void CalculateLandmarks(object? sender, List<NormalizedLandmarkList> landmarks)
    {
        // Stopped before the empty check, so a result with no face raises neither event.
        DisableTimer();

        List<PointF> landmarksPoint = new List<PointF>();

        // Only the first detected face is used.
        NormalizedLandmarkList? landmarkList = landmarks.FirstOrDefault();
        if (landmarkList != null)
        {
            // Normakized Landmarks adapted to Size (0 - 1.0) => 0 - Image Width (3024) 
            foreach (NormalizedLandmark mark in landmarkList.Landmark)
            {
                // Normalized 0–1 coordinates become pixels, e.g. X 0.5 at width 3024 gives 1512.
                landmarksPoint.Add(new PointF(_imageWidth * mark.X, _imageHeight * mark.Y));
            }

            var landmarkROIs = AdaptLandmarksToCaptureAngle(landmarksPoint);

            PointF imageCorrPoint = new PointF(0, 0);

            // Since Wpf doesn't know its Bitmap source width/heigth/aspect-ratio before the image has loaded We can't 
            // We don't know the proportion of the Wpf-Control compared to Coordinates so the client has to correct the image to the correct point on his own time
            // Guesswork Algorithm: Does the point from the Source image fit to the output Image
            // If not use other reference point (Mediapipe has two Landmarks for the nose, both very close to each other
            // Check then the chin
            // if nothing fits: use middle of the Image as last landmark

            int checkWidth = ApplicationConstants.VISIOFACE_PREVIEW_SIZE;

            // Nose is tried first, or chin for the Left angle; the fallback below swaps them.
            imageCorrPoint = landmarksPoint[nosePointIndex];
            if (_captureAngle == VisiofaceAngle.Left45)
            {
                imageCorrPoint = landmarksPoint[chinPointIndex];
            }
            if (!CheckReferencePoint(_inputImage, imageCorrPoint, checkWidth, checkWidth))
            {
                imageCorrPoint = landmarksPoint[chinPointIndex];
                if (_captureAngle == VisiofaceAngle.Left45)
                {
                    imageCorrPoint = landmarksPoint[nosePointIndex];
                }
                if (!CheckReferencePoint(_inputImage, imageCorrPoint, checkWidth, checkWidth))
                {
                    // Top-left of a checkWidth square centred in the image, using integer
                    // division, e.g. width 3024 and size 800 give X 1112.
                    imageCorrPoint = new PointF(_imageWidth / 2 - checkWidth / 2, _imageHeight / 2 - checkWidth / 2);
                }
            }

            // Signal Event to Client with Left/Right sided Mediapipe- Width/Height proportional Points
            LandmarkDetectorEventArgs args = new LandmarkDetectorEventArgs(landmarkROIs, imageCorrPoint);
            OnImageCalculated(args);
        }
    }

    /// <summary>
    /// Check the Referencepoint from Mediapipe for validity
    /// </summary>
    /// <param name="image"></param>
    /// <param name="reference"></param>
    /// <returns>true if point is usable for setting the final image, false otherwise</returns>
    private bool CheckReferencePoint(Bitmap image, PointF reference, int checkWidth, int checkHeight)
    {
        int imageWidth = image.Width;
        int imageHeight = image.Height;

        bool isValid = true;

        // Point must be >= 0
        isValid &= reference.X >= 0;
        isValid &= reference.Y >= 0;

        // Point + Size inside Bitmap
        isValid &= reference.X + checkWidth <= imageWidth;
        isValid &= reference.Y + checkHeight <= imageHeight;

        return isValid;
    }

    private void OnImageCalculated(LandmarkDetectorEventArgs eventArgs)
    {
        ImageCalculated?.Invoke(this, eventArgs);
    }

    private void OnImageCalculateTimeout()
    {
        // Handlers receive null EventArgs.
        ImageCalculateTimeout?.Invoke(this, null);
    }

    /// <summary>
    /// Adapt the detected Landmarks to the needed for every capture angle.
    /// The point connections come from https://raw.githubusercontent.com/tensorflow/tfjs-models/master/face-landmarks-detection/mesh_map.jpg
    /// with the same order as the captured Points with the Intelligent cutting algorithm.
    /// Uses centered calculation for min/max points. To describe a little bit more:
    /// instead of using 4 edge points of the polygon (here 2 Landmarks with 8 coordinates),
    /// only 2 points are needed at the beginning, the middle of the first and second Landmarks.
    /// because min/max only needs two values for calculation.
    /// </summary>
    /// <param name="landmarksPoint"></param>
    /// <returns></returns>
    private List<ROIPolygon> AdaptLandmarksToCaptureAngle(List<PointF> landmarksPoint)
    {
        List<ROIPolygon> landmarkROIs = new List<ROIPolygon>();

        // Any other angle yields an empty list.
        switch (_captureAngle)
        {
            case VisiofaceAngle.Front:
                landmarkROIs.Add(BuildMiddlePointsPolygon(landmarksPoint, _centerAngleLC_PT));

                landmarkROIs.Add(BuildPolygon(landmarksPoint, _centerCheek_DE1));
                landmarkROIs.Add(BuildPolygon(landmarksPoint, _centerCheek_DE2));
                break;
            case VisiofaceAngle.Right45:
                landmarkROIs.Add(BuildMiddlePointsPolygon(landmarksPoint, _right_LC));
                break;
            case VisiofaceAngle.Left45:
                landmarkROIs.Add(BuildMiddlePointsPolygon(landmarksPoint, _left_LC));
                break;
        }

        return landmarkROIs;
    }

    /// <summary>
    /// Create and Intelligent polygon from Landmarks from the Landmark List
    /// Takes the left and right edge Points from the Landmark
    /// </summary>
    /// <param name="landmarksPoint"></param>
    /// <param name="definedPoints"></param>
    /// <returns></returns>
    private ROIPolygon BuildPolygon(List<PointF> landmarksPoint, int[] definedPoints)
    {
        List<PointF> points = new List<PointF>();

        // Vertices keep the order of definedPoints.
        foreach (int point in definedPoints)
        {
            points.Add(landmarksPoint[point]);
        }

        return new ROIPolygon(points);
    }

    /// <summary>
    /// Intelligent cutting algorithm
    /// buildROIPolygon from minmax points, Every two landmarks have same 
    /// x and y values, so the middle of them suffice as polygon Points
    /// </summary>
    /// <param name="landmarksPoint"></param>
    /// <param name="definedPoints"></param>
    /// <returns></returns>
    private ROIPolygon BuildMiddlePointsPolygon(List<PointF> landmarksPoint, int[] definedPoints)
    {
        List<PointF> newMiddlePoints = new List<PointF>();

        // Indices are read in pairs, each pair giving one vertex. A repeated index such as 9, 9
        // yields that landmark itself, and an odd trailing index is ignored.
        for (int i = 0; i < definedPoints.Length - 1; i += 2)
        {
            int fPointIndex = definedPoints[i];
            int lPointIndex = definedPoints[i + 1];

            PointF firstPoint = landmarksPoint[fPointIndex];
            PointF lastPoint = landmarksPoint[lPointIndex];

            float minX = MathF.Min(firstPoint.X, lastPoint.X);
            float maxX = MathF.Max(firstPoint.X, lastPoint.X);
            float minY = MathF.Min(firstPoint.Y, lastPoint.Y);
            float maxY = MathF.Max(firstPoint.Y, lastPoint.Y);

            // Midpoint of the two points, e.g. X 100 and 140 give 120.
            float middleX = minX + (maxX - minX) / 2;
            float middleY = minY + (maxY - minY) / 2;

            var middlePoint = new PointF(middleX, middleY);
            newMiddlePoints.Add(middlePoint);
        }

        return new ROIPolygon(newMiddlePoints);
    }

    // ANGLE ROI Definitions // https://raw.githubusercontent.com/tensorflow/tfjs-models/master/face-landmarks-detection/mesh_map.jpg
    private readonly int[] _centerCheek_DE1 = { 261, 450, 452, 277, 423, 432, 430, 434, 340 };
    private readonly int[] _centerCheek_DE2 = { 31, 230, 232, 47, 203, 212, 210, 214, 111 };
    /// <summary>
    /// 32 indices give 16 vertices.
    /// </summary>
    private readonly int[] _centerAngleLC_PT = { 9, 9, 107, 108, 66, 69, 105, 104, 68, 68, 103, 103, 67, 67, 109, 109, 10, 10, 338, 338, 297, 297, 332, 332, 298, 298, 334, 333, 296, 299, 336, 337 };

    /// <summary>
    /// 26 indices give 13 vertices.
    /// </summary>
    private readonly int[] _right_LC = { 436, 436, 355, 355, 463, 463, 252, 252, 339, 339, 359, 263, 445, 260, 300, 276, 368, 383, 447, 345, 401, 376, 434, 364, 422, 432 };

    /// <summary>
    /// 26 indices give 13 vertices.
    /// </summary>
    private readonly int[] _left_LC = { 216, 216, 126, 126, 243, 243, 22, 22, 110, 110, 130, 33, 225, 30, 70, 46, 139, 156, 227, 116, 177, 147, 135, 214, 202, 212 };
}
