using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Media3D;

// The namespace SelectMeasurePointsDialogView imports for it.
namespace JALDATIX.IP.Controls.Wpf.Markers3D
{
    /// <summary>
    /// Keeps a camera on a sphere around the origin, looking at it: dragging with the left mouse
    /// button turns it round the model, the wheel moves it nearer or farther, the arrow keys turn it.
    /// </summary>
    public class SphericalCameraController
    {
        private const double DegreesPerPixel = 0.5;
        private readonly ProjectionCamera _camera;
        private double _radius = 10, _theta, _phi;
        private Point? _lastMousePosition;

        public SphericalCameraController(ProjectionCamera camera, Viewport3D viewport, UIElement keyEventSource, UIElement mouseEventSource, UIElement mouseWheelEventSource)
        {
            _camera = camera;
            viewport.Camera = camera;
            keyEventSource.KeyDown += (s, e) => Rotate(e.Key == Key.Left ? -5 : e.Key == Key.Right ? 5 : 0, e.Key == Key.Up ? 5 : e.Key == Key.Down ? -5 : 0);
            mouseEventSource.MouseLeftButtonDown += (s, e) => _lastMousePosition = e.GetPosition(mouseEventSource);
            mouseEventSource.MouseLeftButtonUp += (s, e) => _lastMousePosition = null;
            mouseEventSource.MouseMove += (s, e) =>
            {
                if (_lastMousePosition == null || e.LeftButton != MouseButtonState.Pressed) return;
                var position = e.GetPosition(mouseEventSource);
                var delta = position - _lastMousePosition.Value;
                _lastMousePosition = position;
                Rotate(-delta.X * DegreesPerPixel, delta.Y * DegreesPerPixel);
            };
            mouseWheelEventSource.MouseWheel += (s, e) =>
            {
                _radius = Math.Max(1, _radius * (e.Delta > 0 ? 0.9 : 1.1));
                Update();
            };
        }

        /// <summary>
        /// The camera position; setting it puts the camera there, looking at the origin.
        /// </summary>
        public Point3D CartesianCoordinates
        {
            get => _camera.Position;
            set
            {
                _radius = ((Vector3D)value).Length;
                _theta = Math.Atan2(value.X, value.Z) * 180 / Math.PI;
                _phi = Math.Asin(value.Y / _radius) * 180 / Math.PI;
                Update();
            }
        }

        /// <summary>
        /// Turns round the vertical axis by theta and up or down by phi (kept short of the poles).
        /// </summary>
        private void Rotate(double theta, double phi)
        {
            _theta += theta;
            _phi = Math.Max(-89, Math.Min(89, _phi + phi));
            Update();
        }

        private void Update()
        {
            double theta = _theta * Math.PI / 180, phi = _phi * Math.PI / 180;
            var position = new Point3D(_radius * Math.Cos(phi) * Math.Sin(theta), _radius * Math.Sin(phi), _radius * Math.Cos(phi) * Math.Cos(theta));
            _camera.Position = position;
            _camera.LookDirection = new Point3D() - position;
            _camera.UpDirection = new Vector3D(0, 1, 0);
        }
    }
}
