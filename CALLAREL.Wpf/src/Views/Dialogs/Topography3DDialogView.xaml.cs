/*
 * Shows a grey-level image as a textured 3D relief in a dialog and lets the user turn, zoom and
 * pan the camera and switch light and colouring. After the window loads, AfterRendering runs three
 * steps in order on the UI thread. First the camera gets its transform group and front view. Then
 * the source image is reduced to 8-bit grey buffers at 256 rows and at full size. Last, a height
 * map is built from the small buffer and drawn as mesh chunks plus a closed box, while the
 * full-size buffer and its grey range colour three pseudo-colour textures. Mouse and button
 * handlers change the stored yaw, pitch, roll and camera position, and Rotate rebuilds the camera
 * rotations from them.
 */
using JALDATIX.Wpf.UI.Extensions;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Wpf.Classes;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Input;
using System.ComponentModel;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for Topography3DDialogView.xaml
    /// </summary>
    public partial class Topography3DDialogView : HandyMvxDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Image preparation and mesh building read Parameters from this, so they need the cast in
        /// Topography3DDialogView_Loaded to succeed.
        /// </summary>
        private CALLAREL.Standard.ViewModels.Topography3DDialogViewModel _viewmodel;
        /// <summary>
        /// Height map built from the 256-row buffer; its Width and Height size the mesh and the box
        /// and place the point light.
        /// </summary>
        private HeightMapGenerator hmg;
        private System.Drawing.Size imgSize;
        /// <summary>
        /// One byte per pixel, copied with the row padding GDI+ adds, so a row takes Stride bytes
        /// rather than Width bytes; imgSize holds the real pixel size.
        /// </summary>
        private byte[] map;
        private System.Drawing.Size imgSizeHQ;
        /// <summary>
        /// Same layout at the full image size; it feeds the grey range and the pseudo-colour
        /// textures, not the mesh heights.
        /// </summary>
        private byte[] mapHQ;
        /// <summary>
        /// Three gradient strips, each rescaled by CreateGradient to one column per grey level, and
        /// the three textures coloured from them; ShowPseudoTexture picks a texture by number.
        /// </summary>
        private System.Drawing.Bitmap gradientForPseudoTexture;
        private System.Drawing.Bitmap gradientForPseudoTexture2;
        private System.Drawing.Bitmap gradientForPseudoTexture3;
        private System.Drawing.Bitmap pseudoTexture;
        private System.Drawing.Bitmap pseudoTexture2;
        private System.Drawing.Bitmap pseudoTexture3;

        /// <summary>
        /// Drag state: mouseDown is set only by a left press while the camera may move; the first
        /// move after it only stores LastMousePosition, and later moves turn the view by the
        /// distance since the previous move.
        /// </summary>
        Point LastMousePosition;
        bool mouseMoved;
        bool mouseDown;
        /// <summary>
        /// Turn amounts in drag pixels or button steps; Rotate divides them by three to get degrees
        /// and clamps pitch and yaw, while these stored values stay unclamped.
        /// </summary>
        double yaw = 0;
        double pitch = 0;
        double roll = 0;
        /// <summary>
        /// Camera distance along Z, kept at 100 or more by Zoom and set to 800 by ResetPosition.
        /// </summary>
        double zoom = 0;
        public event PropertyChangedEventHandler? PropertyChanged;
        /// <summary>
        /// Rotations last applied by Rotate, used as the starting point of the next animated turn.
        /// </summary>
        private QuaternionRotation3D q3d_phi_old;
        private QuaternionRotation3D q3d_theta_old;
        private QuaternionRotation3D q3d_psi_old;
        private bool _IsAvailable;
        private string _ImageName;
        private int _MinGLValue;
        private int _MaxGLValue;



        /// <summary>
        /// Alt+F4 reaches WPF as Key.System with the real key in SystemKey; marking it handled
        /// keeps that shortcut from closing the dialog.
        /// </summary>
        private void wnd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// The scene is built from Loaded rather than here, after InitializeComponent has created
        /// camera, Grid_Viewport3D and _MyModel3DGroup.
        /// </summary>
        public Topography3DDialogView()
        {
            this.KeyDown += wnd_KeyDown;
            this.Loaded += Topography3DDialogView_Loaded;

            InitializeComponent();
        }

        private void Topography3DDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            // _viewmodel is only assigned when the cast succeeds; AfterRendering runs either way
            // and its image step reads _viewmodel.Parameters.
            CALLAREL.Standard.ViewModels.Topography3DDialogViewModel viewmodel = this.ViewModel as CALLAREL.Standard.ViewModels.Topography3DDialogViewModel;

            if (viewmodel != null)
            {
                _viewmodel = viewmodel;
            }

            AfterRendering();
        }


        /// <summary>
        /// Each of these setters raises PropertyChanged with the property name every time it is
        /// set, even when the value is unchanged.
        /// </summary>
        public bool IsAvailable
        {
            get { return _IsAvailable; }
            set { _IsAvailable = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsAvailable")); }
        }

        public string ImageName
        {
            get { return _ImageName; }
            set { _ImageName = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ImageName")); }
        }

        /// <summary>
        /// Lowest and highest grey level of the full-size image, 0 to 255, set by
        /// PrepareImageForMap; CreateGradient and the pseudo-colour textures depend on them, so
        /// they must be set before _GenerateHeightMap.
        /// </summary>
        public int MinGLValue
        {
            get { return _MinGLValue; }
            set { _MinGLValue = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MinGLValue")); }
        }

        public int MaxGLValue
        {
            get { return _MaxGLValue; }
            set { _MaxGLValue = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("MaxGLValue")); }
        }

        /// <summary>
        /// Waits half a second, then runs the three build steps one after another. Each goes
        /// through Dispatcher.Invoke because it touches WPF objects owned by the UI thread, so the
        /// work itself runs there, and the awaits let the dispatcher handle other messages between
        /// steps. The order matters: the mesh step reads map, imgSize, mapHQ and the grey range
        /// from the image step, and Rotate needs the transform group made in the camera step.
        /// </summary>
        private async void AfterRendering()
        {
            await Task.Delay(500);
            await Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    PrepareCamera();
                });
            });

            await Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    // map
                    PrepareImageForMap();
                });
            });
            await Task.Run(() =>
            {
                this.Dispatcher.Invoke(() =>
                {
                    _GenerateHeightMap(null, null);
                });
            });
        }

        /// <summary>
        /// A fresh Transform3DGroup must be in place before Rotate runs, since Rotate casts
        /// camera.Transform to that type and replaces its children. The non-animated front view
        /// sets yaw 0, pitch 150 and roll 0 and puts the camera at Z 800, which zoom then copies.
        /// CanMoveCamera is turned on here, so the mouse handlers do nothing until this step has
        /// run.
        /// </summary>
        private void PrepareCamera()
        {
            this.camera.Transform = new System.Windows.Media.Media3D.Transform3DGroup();
            ResetViewFront(false);
            CanMoveCamera = true;
            zoom = camera.Position.Z;
        }

        /// <summary>
        /// Fills map, mapHQ, imgSize, imgSizeHQ and the grey range that _GenerateHeightMap reads,
        /// so it must run between loading and mesh building.
        /// </summary>
        private void PrepareImageForMap()
        {
            System.Drawing.Bitmap img = new System.Drawing.Bitmap(_viewmodel.Parameters.RawImage);
            int h = 256;
            // Keeps the aspect ratio at 256 rows: a 1024 x 512 image gives 1 / 512 * 256 * 1024 =
            // 512, so the small copy is 512 x 256; the cast to int drops any fraction.
            double width = 1d / img.Height * 256 * img.Width;
            var resized = ToGrayscale(new System.Drawing.Bitmap(img, new System.Drawing.Size((int)width, h)));
            // Both copies go through ToGrayscale, which yields 8-bit indexed images whose byte per
            // pixel is the grey level.
            var resizedHQ = ToGrayscale(new System.Drawing.Bitmap(img));
            this.imgSize = resized.Size;
            this.imgSizeHQ = resizedHQ.Size;

            // first bitmap (256px height)
            System.Drawing.Imaging.BitmapData data = resized.LockBits(new System.Drawing.Rectangle(0, 0, resized.Width, resized.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, resized.PixelFormat);
            // Stride * Height includes the row padding: an 8-bit row 510 pixels wide has a stride
            // of 512 bytes, so the last two bytes of each row are not pixels.
            int bitmapMemorySize1 = data.Stride * data.Height;
            this.map = new byte[bitmapMemorySize1];
            // Copies the locked pixel memory into a managed array, so the buffer stays valid after
            // UnlockBits and the Dispose calls below.
            Marshal.Copy(data.Scan0, this.map, 0, bitmapMemorySize1);
            resized.UnlockBits(data);

            // second bitmap (original)
            data = resizedHQ.LockBits(new System.Drawing.Rectangle(0, 0, resizedHQ.Width, resizedHQ.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, resizedHQ.PixelFormat);
            int bitmapMemorySize2 = data.Stride * data.Height;
            this.mapHQ = new byte[bitmapMemorySize2];
            Marshal.Copy(data.Scan0, this.mapHQ, 0, bitmapMemorySize2);
            resizedHQ.UnlockBits(data);

            // The lowest and highest pixel byte of the full-size buffer, row padding skipped, in
            // the range 0 to 255. They bound the pseudo-colour mapping and set the gradient width.
            int strideHQ = data.Stride;
            // Maps a pixel count k to its byte: row k / Width, column k % Width, index row *
            // stride + column. With width 510 and stride 512, k = 515 is row 1, column 5, byte
            // 517. strideHQ comes from data, which at this point is the full-size lock. The query
            // is lazy and is walked once for Max and once for Min.
            var pixelsHQ = Enumerable.Range(0, imgSizeHQ.Width * imgSizeHQ.Height).Select(k => mapHQ[k / imgSizeHQ.Width * strideHQ + k % imgSizeHQ.Width]);
            MaxGLValue = pixelsHQ.Max();
            MinGLValue = pixelsHQ.Min();

            resized.Dispose();
            resizedHQ.Dispose();
        }

        /// <summary>
        /// Rebuilds the whole scene. The group's children end up as the light at index 0, the
        /// terrain chunks from index 1, and the box last; ShowPseudoTexture, ShowOriginalTexture
        /// and the light buttons reach into the group by these positions. sender and e are not
        /// read, and AfterRendering passes null for both.
        /// </summary>
        private void _GenerateHeightMap(object sender, RoutedEventArgs e)
        {
            _MyModel3DGroup.Children.Clear();
            // The generator gets map and imgSize as laid out by PrepareImageForMap together with
            // the Blur value; Generate then takes Roughness as a float.
            hmg = new HeightMapGenerator(this.imgSize.Width, this.imgSize.Height, map, _viewmodel.Parameters.Blur);
            hmg.Generate((float)_viewmodel.Parameters.Roughness);

            // CreateGradient reads MinGLValue and MaxGLValue, so the gradients are sized only
            // after PrepareImageForMap; each texture is coloured from mapHQ with one gradient and
            // the same grey range.
            CreateGradient();
            pseudoTexture = HeightMapGenerator.ByteArray1dToBitmap(this.mapHQ, this.gradientForPseudoTexture, this.imgSizeHQ.Width, this.imgSizeHQ.Height, MinGLValue, MaxGLValue);
            pseudoTexture2 = HeightMapGenerator.ByteArray1dToBitmap(this.mapHQ, this.gradientForPseudoTexture2, this.imgSizeHQ.Width, this.imgSizeHQ.Height, MinGLValue, MaxGLValue);
            pseudoTexture3 = HeightMapGenerator.ByteArray1dToBitmap(this.mapHQ, this.gradientForPseudoTexture3, this.imgSizeHQ.Width, this.imgSizeHQ.Height, MinGLValue, MaxGLValue);

            // White ambient light goes in first, at index 0; ButtonAmbientLight_Click and
            // ButtonDirectionalLight_Click swap this entry.
            System.Windows.Media.Media3D.AmbientLight AmbientLight_viewport3D = new AmbientLight(System.Windows.Media.Colors.White);
            _MyModel3DGroup.Children.Add(AmbientLight_viewport3D);

            // height
            float min = 0;
            // Both bounds start at 0, so min is at most 0 and max at least 0 whatever the heights
            // are: a map from 3 to 9 gives min 0 and max 9. The mesh and the box centre their
            // heights with these values.
            float max = 0;
            for (int Y = 0; Y < hmg.Height; Y++)
            {
                for (int X = 0; X < hmg.Width; X++)
                {
                    float v = hmg.Map[X, Y];
                    if (v < min)
                    {
                        min = v;
                    }

                    if (v > max)
                    {
                        max = v;
                    }
                }
            }

            // The mesh is split into chunks of up to 1024 cells per side. Each chunk ends one past
            // the next chunk's start, so neighbours share their edge row and column and leave no
            // gap: for width 2000, X = 0 covers columns 0 to 1024 and X = 1024 covers 1024 to 1999
            // once maxX is clamped to 2000. A 512 x 256 map is a single chunk.
            int cellSize = 1024;

            for (int X = 0; X < hmg.Width - 1; X += cellSize)
            {
                for (int Y = 0; Y < hmg.Height - 1; Y += cellSize)
                {
                    int maxX = X + cellSize + 1;
                    int maxY = Y + cellSize + 1;
                    if (maxX > hmg.Width)
                    {
                        maxX = hmg.Width;
                    }
                    if (maxY > hmg.Height)
                    {
                        maxY = hmg.Height;
                    }
                    _DrawTerrain(hmg.Map, hmg.Width, hmg.Height, min, max, X, Y, maxX, maxY);
                    GC.Collect();
                    GC.WaitForFullGCComplete();
                }
            }

            // The box is drawn once for the whole map after all chunks, so it is the last child of
            // the group.
            _DrawBox(hmg.Map, hmg.Width, hmg.Height, min, max);
        }


        private void _DrawTerrain(float[,] terrainMap, int terrainWidth, int terrainHeight, float minHeightValue, float maxHeightValue)
        {
            _DrawTerrain(terrainMap, terrainWidth, terrainHeight, minHeightValue, maxHeightValue, 0, 0, terrainHeight, terrainHeight);
        }
        /// <summary>
        /// Adds one chunk as a textured mesh covering columns posX to maxPosX - 1 and rows posY to
        /// maxPosY - 1. Vertices are centred on the origin: x and y are shifted by half the map
        /// size and z by half the height span, so a 512 x 256 map runs from -256 to 255 in x and
        /// -128 to 127 in y.
        /// </summary>
        private void _DrawTerrain(float[,] terrainMap, int terrainWidth, int terrainHeight, float minHeightValue, float maxHeightValue, int posX, int posY, int maxPosX, int maxPosY)
        {
            // terrainWidth / 2 is integer division before the float conversion, so a width of 511
            // gives 255, not 255.5.
            float AverageWidth = terrainWidth / 2;
            float AverageHeight = terrainHeight / 2;
            float AverageHeightValue = (maxHeightValue - minHeightValue) / 2;

            GeometryModel3D terrainMesh = null;
            // The surface shows TextureImage when one is given and RawImage otherwise; the black
            // back material makes the underside visible from below.
            if (_viewmodel.Parameters.TextureImage is not null)
            {
                terrainMesh = new GeometryModel3D(new MeshGeometry3D(),
                                                    new DiffuseMaterial(new ImageBrush(new System.Drawing.Bitmap(_viewmodel.Parameters.TextureImage).ToBitmapSource())));
            }
            else if (_viewmodel.Parameters.RawImage is not null)
            {
                terrainMesh = new GeometryModel3D(new MeshGeometry3D(),
                                                   new DiffuseMaterial(new ImageBrush(new System.Drawing.Bitmap(_viewmodel.Parameters.RawImage).ToBitmapSource())));
            }
            terrainMesh.BackMaterial = new DiffuseMaterial(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black));

            Point3DCollection points = new Point3DCollection();
            PointCollection texturePoints = new PointCollection();
            Int32Collection triangleIndices = new Int32Collection();
            int minIndex = 0;
            int maxIndex = 0;
            int X = 0;
            for (int Y = posY; Y < maxPosY; Y++)
            {
                for (X = posX; X < maxPosX; X++)
                {
                    points.Add(new Point3D(X - AverageWidth, Y - AverageHeight, terrainMap[X, Y] - AverageHeightValue));
                    // Texture coordinates are in grid units with v = maxPosY - Y, so v falls as Y
                    // rises; with the brush's default viewport the image is stretched over the
                    // bounding box these coordinates span.
                    texturePoints.Add(new System.Windows.Point(X, (maxPosY - Y)));
                }
            }

            ((MeshGeometry3D)terrainMesh.Geometry).Positions = points;
            // Vertices of a chunk are stored row by row, triangleListLength per row, so the vertex
            // one row further on from index i is i + triangleListLength.
            int triangleListLength = maxPosX - posX;

            for (int Y = 0; Y < (maxPosY - posY) - 1; Y++)
            {
                for (X = 0; X < (maxPosX - posX) - 1; X++)
                {
                    // Each grid cell becomes two triangles sharing the diagonal from minIndex to
                    // maxIndex + 1. With 3 vertices per row, cell (0, 0) gives minIndex 0 and
                    // maxIndex 3, so triangles (0, 4, 3) and (0, 1, 4). The loops start at 0
                    // because indices count within the chunk, not the whole map; the vertex order
                    // sets which side is the front face.
                    minIndex = X + Y * triangleListLength;
                    maxIndex = minIndex + triangleListLength;
                    triangleIndices.Add(minIndex);
                    triangleIndices.Add(maxIndex + 1);
                    triangleIndices.Add(maxIndex);
                    triangleIndices.Add(minIndex);
                    triangleIndices.Add(minIndex + 1);
                    triangleIndices.Add(maxIndex + 1);
                }
            }

            ((MeshGeometry3D)terrainMesh.Geometry).TriangleIndices = triangleIndices;
            ((MeshGeometry3D)terrainMesh.Geometry).TextureCoordinates = texturePoints;

            _MyModel3DGroup.Children.Add(terrainMesh);
        }

        /// <summary>
        /// Closes the terrain into a solid block: a floor quad at the lowest height and four walls
        /// that rise from that floor to the terrain's edge heights. Each wall is built one map step
        /// at a time, with four new vertices and two triangles per step, so its top follows the
        /// outline of the surface.
        /// </summary>
        private void _DrawBox(float[,] terrainMap, int terrainWidth, int terrainHeight, float minHeightValue, float maxHeightValue)
        {
            float AverageWidth = terrainWidth / 2;
            float AverageHeight = terrainHeight / 2;
            float AverageHeightValue = (maxHeightValue - minHeightValue) / 2;

            // Creating Box Mesh
            GeometryModel3D mesh = new GeometryModel3D(new MeshGeometry3D(), new DiffuseMaterial(new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black)));
            Point3DCollection points = new Point3DCollection();
            Int32Collection triangleIndices = new Int32Collection();

            // Floor corners lie at half the map size in each direction, all at the lowest height;
            // triangles 0-1-2 and 3-0-2 cover the quad.
            points.Add(new Point3D(-AverageWidth, -AverageHeight, minHeightValue - AverageHeightValue));
            points.Add(new Point3D(-AverageWidth, +AverageHeight, minHeightValue - AverageHeightValue));
            points.Add(new Point3D(+AverageWidth, +AverageHeight, minHeightValue - AverageHeightValue));
            points.Add(new Point3D(+AverageWidth, -AverageHeight, minHeightValue - AverageHeightValue));

            triangleIndices.Add(0);
            triangleIndices.Add(1);
            triangleIndices.Add(2);
            triangleIndices.Add(3);
            triangleIndices.Add(0);
            triangleIndices.Add(2);

            int pointsCount = 0;
            // Walls along the first row, at y = -AverageHeight, and along the last row, one
            // segment per step in x; each segment adds two vertices at the floor height and two at
            // the terrain heights of the neighbouring columns.
            for (int X = 0; X < terrainWidth - 1; X++)
            {
                double currentHeight1 = terrainMap[X, 0];
                double nextHeight1 = terrainMap[X + 1, 0];

                // pointsCount is the index of the first of the four vertices added next, so the
                // triangles refer to them by offsets 0 to 3.
                pointsCount = points.Count;
                points.Add(new Point3D(X - AverageWidth, -AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(X + 1 - AverageWidth, -AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(X - AverageWidth, -AverageHeight, currentHeight1 - AverageHeightValue));
                points.Add(new Point3D(X + 1 - AverageWidth, -AverageHeight, nextHeight1 - AverageHeightValue));

                // The triangle order here differs from the last-row wall below and from the column
                // walls; the box has no BackMaterial, so only front faces are drawn and changing
                // an order can hide a wall from the viewer's side.
                triangleIndices.Add(pointsCount);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 3);

                int lastRow = terrainHeight - 1;
                double currentHeight2 = terrainMap[X, lastRow];
                double nextHeight2 = terrainMap[X + 1, lastRow];

                pointsCount = points.Count;
                points.Add(new Point3D(X - AverageWidth, lastRow - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(X - AverageWidth, lastRow - AverageHeight, currentHeight2 - AverageHeightValue));
                points.Add(new Point3D(X + 1 - AverageWidth, lastRow - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(X + 1 - AverageWidth, lastRow - AverageHeight, nextHeight2 - AverageHeightValue));

                triangleIndices.Add(pointsCount);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 3);
                triangleIndices.Add(pointsCount + 2);
            }

            // The same for the first column, at x = -AverageWidth, and the last column, one
            // segment per step in y.
            for (int Y = 0; Y < terrainHeight - 1; Y++)
            {
                double currentHeight1 = terrainMap[0, Y];
                double nextHeight1 = terrainMap[0, Y + 1];

                pointsCount = points.Count;
                points.Add(new Point3D(-AverageWidth, Y - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(-AverageWidth, Y - AverageHeight, currentHeight1 - AverageHeightValue));
                points.Add(new Point3D(-AverageWidth, Y + 1 - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(-AverageWidth, Y + 1 - AverageHeight, nextHeight1 - AverageHeightValue));

                triangleIndices.Add(pointsCount);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 3);
                triangleIndices.Add(pointsCount + 2);

                int lastColumn = terrainWidth - 1;
                double currentHeight2 = terrainMap[lastColumn, Y];
                double nextHeight2 = terrainMap[lastColumn, Y + 1];

                pointsCount = points.Count;
                points.Add(new Point3D(lastColumn - AverageWidth, Y - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(lastColumn - AverageWidth, Y + 1 - AverageHeight, minHeightValue - AverageHeightValue));
                points.Add(new Point3D(lastColumn - AverageWidth, Y - AverageHeight, currentHeight2 - AverageHeightValue));
                points.Add(new Point3D(lastColumn - AverageWidth, Y + 1 - AverageHeight, nextHeight2 - AverageHeightValue));

                triangleIndices.Add(pointsCount);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 2);
                triangleIndices.Add(pointsCount + 1);
                triangleIndices.Add(pointsCount + 3);
            }

            ((MeshGeometry3D)mesh.Geometry).Positions = points;
            ((MeshGeometry3D)mesh.Geometry).TriangleIndices = triangleIndices;

            _MyModel3DGroup.Children.Add(mesh);
        }

        /// <summary>
        /// Returns an 8-bit indexed copy of bmp whose palette maps each index i to grey (i, i, i),
        /// so each byte is the grey level itself. Only 8-bit indexed, 24-bit RGB, 32-bit RGB and
        /// 32-bit ARGB sources are accepted; any other format throws InvalidOperationException. The
        /// pointer code needs unsafe code to be enabled for the project.
        /// </summary>
        public static System.Drawing.Bitmap ToGrayscale(System.Drawing.Bitmap bmp)
        {
            int w = bmp.Width, h = bmp.Height, r, ch, i, j;
            System.Drawing.Imaging.PixelFormat pf = bmp.PixelFormat;
            System.Drawing.Imaging.ColorPalette cp;
            System.Drawing.Imaging.BitmapData sourceData, targetData;
            System.Drawing.Bitmap target = new System.Drawing.Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            // Building grayscale pallete
            cp = target.Palette;
            for (i = 0; i < 256; i++)
            {
                System.Drawing.Color tmp = System.Drawing.Color.FromArgb(255, i, i, i);
                cp.Entries[i] = System.Drawing.Color.FromArgb(255, i, i, i);
            }
            // Palette returns a copy, so the edited entries take effect only when assigned back.
            target.Palette = cp;

            if (pf == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                // An 8-bit indexed source is cloned with its pixel bytes unchanged and only its
                // palette replaced, so its bytes are taken as grey levels whatever colours the old
                // palette gave them.
                target = (System.Drawing.Bitmap)bmp.Clone();
                target.Palette = cp;
                return target;
            }

            switch (pf)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb: ch = 3; break;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb: ch = 4; break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb: ch = 4; break;
                default: throw new System.InvalidOperationException("Image format not supported");
            }

            sourceData = bmp.LockBits(new System.Drawing.Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.ReadOnly, pf);
            // Each row is addressed with its own stride, since source and target rows are padded
            // to different widths.
            targetData = target.LockBits(new System.Drawing.Rectangle(0, 0, w, h), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            var sourceStride = sourceData.Stride;
            var targetStride = targetData.Stride;

            unsafe
            {
                byte* pIn = (byte*)sourceData.Scan0.ToPointer();
                byte* pOut = (byte*)targetData.Scan0.ToPointer();

                // GDI+ stores a 24-bit pixel as blue, green, red in memory, so on little-endian
                // machines red is at offset 2 and blue at 0; the other branch reads them in
                // reverse order. The weights 0.299, 0.587 and 0.114 sum to 1, so the result stays
                // within 0 to 255: pure red 255 gives 76.
                if (BitConverter.IsLittleEndian)
                {
                    if (ch == 3)
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (j = r = 0; j < w; j++)
                            {
                                pOut[i * targetStride + j] = (byte)(.299f * pIn[i * sourceStride + r + 2] +
                                    .587f * pIn[i * sourceStride + r + 1] +
                                    .114f * pIn[i * sourceStride + r]);
                                // r walks the source bytes of a row three at a time, while j
                                // counts target pixels.
                                r += 3;
                            }
                        }
                    }
                    else
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (j = r = 0; j < w; j++)
                            {
                                // For 32-bit sources the grey is scaled by alpha / 255, with alpha
                                // at offset 3: red 255 with alpha 128 gives 128 / 255 * 76.245,
                                // about 38, and a fully transparent pixel becomes 0.
                                // Format32bppRgb takes this path too, with its fourth byte read as
                                // alpha.
                                pOut[i * targetStride + j] = (byte)(pIn[i * sourceStride + r + 3] / 255.0f *
                                    (.299f * pIn[i * sourceStride + r + 2] +
                                     .587f * pIn[i * sourceStride + r + 1] +
                                     .114f * pIn[i * sourceStride + r]));
                                r += 4;
                            }
                        }
                    }
                }
                else
                {
                    if (ch == 3)
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (j = r = 0; j < w; j++)
                            {
                                pOut[i * targetStride + j] = (byte)(.299f * pIn[i * sourceStride + r] +
                                    .587f * pIn[i * sourceStride + r + 1] +
                                    .114f * pIn[i * sourceStride + r + 2]);
                                r += 3;
                            }
                        }
                    }
                    else
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (j = r = 0; j < w; j++)
                            {
                                pOut[i * targetStride + j] = (byte)(pIn[i * sourceStride + r] / 255.0f *
                                    (.299f * pIn[i * sourceStride + r + 1] +
                                     .587f * pIn[i * sourceStride + r + 2] +
                                     .114f * pIn[i * sourceStride + r + 3]));
                                r += 4;
                            }
                        }
                    }
                }
            }

            // Both bitmaps are unlocked before returning; bmp itself is left for the caller to
            // dispose.
            bmp.UnlockBits(sourceData);
            target.UnlockBits(targetData);

            return target;
        }



        /// <summary>
        /// Moves the camera to (0, 0, 800), dropping any pan, and sets zoom to the same distance so
        /// the next Zoom starts from there.
        /// </summary>
        private void ResetPosition(bool animated)
        {
            if (animated)
            {
                CreateCameraPoint3DAnimation(this.camera, this.camera.Position, new Point3D(0, 0, 800), 300);
            }
            else
            {
                this.camera.Position = new Point3D(0, 0, 800);
            }
            this.zoom = 800;
        }

        /// <summary>
        /// Front view: pitch 150 becomes 50 degrees after Rotate divides by three. The top view
        /// uses zeros, and the isometric view uses pitch 200 and roll 120, which Rotate turns into
        /// about 66.7 and 40 degrees.
        /// </summary>
        private void ResetViewFront(bool animated)
        {
            this.yaw = 0;
            this.pitch = 150;
            this.roll = 0;
            this.Rotate(animated);
            ResetPosition(animated);
        }
        private void ResetViewTop(bool animated)
        {
            this.yaw = 0;
            this.pitch = 0;
            this.roll = 0;
            this.Rotate(animated);
            ResetPosition(animated);
        }
        private void ResetViewIsometric(bool animated)
        {
            this.yaw = 0;
            this.pitch = 200;
            this.roll = 120;
            this.Rotate(animated);
            ResetPosition(animated);
        }

        /// <summary>
        /// A positive amount moves the camera closer by lowering zoom, which stops at 100: from
        /// 120, Zoom(50) would give 70 and is clamped to 100. Only Z changes, so a pan made with
        /// the arrow buttons is kept.
        /// </summary>
        public void Zoom(double amount, bool animated)
        {
            this.zoom -= amount;
            if (this.zoom < 100)
            {
                this.zoom = 100;
            }
            if (animated)
            {
                CreateCameraPoint3DAnimation(this.camera, this.camera.Position,
                                      new Point3D(this.camera.Position.X, this.camera.Position.Y, this.zoom), 200);
            }
            else
            {
                this.camera.Position = new Point3D(this.camera.Position.X, this.camera.Position.Y, this.zoom);
            }
        }

        /// <summary>
        /// Pitch, Yaw and Roll add to the stored angle and animate to the result; the rotate
        /// buttons call Roll with steps of 30, which is 10 degrees.
        /// </summary>
        public void Pitch(double amount)
        {
            this.pitch += amount;
            this.Rotate(true);
        }

        public void Yaw(double amount)
        {
            this.yaw += amount;
            this.Rotate(true);
        }

        public void Roll(double amount)
        {
            this.roll += amount;
            this.Rotate(true);
        }


        /// <summary>
        /// Rebuilds the camera rotation from the stored angles. Each is divided by three to give
        /// degrees, and pitch and yaw are clamped to -70 to 70 while roll is not; a stored pitch of
        /// 240 gives 80 and is clamped to 70. Because the stored values are not clamped, dragging
        /// past a limit must be undone before the view turns back.
        /// </summary>
        private void Rotate(bool animated)
        {
            double yaw = this.yaw / 3;
            double pitch = this.pitch / 3;
            double roll = this.roll / 3;

            if (pitch < -70)
            {
                pitch = -70;
            }
            if (pitch > 70)
            {
                pitch = 70;
            }

            if (yaw < -70)
            {
                yaw = -70;
            }
            if (yaw > 70)
            {
                yaw = 70;
            }

            // After the sign flips below, pitch turns about +x, yaw about -y and roll about -z;
            // the Quaternion constructor takes the angle in degrees.
            Vector3D Horizontal = new Vector3D(0, 1, 0);
            Vector3D Vertical = new Vector3D(-1, 0, 0);
            Vector3D Perpendicular = new Vector3D(0, 0, 1);

            // The group is created by PrepareCamera; its children are replaced on every call and
            // applied in the order pitch, yaw, roll.
            Transform3DGroup transforms = (Transform3DGroup)this.camera.Transform;

            QuaternionRotation3D newQ3d_phi = new QuaternionRotation3D(new Quaternion((Vertical) * -1, pitch));
            RotateTransform3D newR3d_phi = new RotateTransform3D(newQ3d_phi);

            QuaternionRotation3D newQ3d_theta = new QuaternionRotation3D(new Quaternion((Horizontal) * -1, yaw));
            RotateTransform3D newR3d_theta = new RotateTransform3D(newQ3d_theta);

            QuaternionRotation3D newQ3d_psi = new QuaternionRotation3D(new Quaternion((Perpendicular) * -1, roll));
            RotateTransform3D newR3d_psi = new RotateTransform3D(newQ3d_psi);

            // Each animation runs from the rotation stored by the previous call to the new one
            // over 300 ms with a quartic ease-out. The non-animated call from PrepareCamera sets
            // the stored rotations that later animations start from.
            if (animated)
            {
                QuarticEase ce = new QuarticEase();
                ce.EasingMode = EasingMode.EaseOut;

                Rotation3DAnimation newR3dA_phi = new Rotation3DAnimation();
                Rotation3DAnimation newR3dA_theta = new Rotation3DAnimation();
                Rotation3DAnimation newR3dA_psi = new Rotation3DAnimation();
                newR3dA_phi.From = q3d_phi_old;
                newR3dA_phi.To = newR3d_phi.Rotation;
                newR3dA_theta.From = q3d_theta_old;
                newR3dA_theta.To = newR3d_theta.Rotation;
                newR3dA_psi.From = q3d_psi_old;
                newR3dA_psi.To = newR3d_psi.Rotation;
                newR3dA_phi.Duration = TimeSpan.FromMilliseconds(300);
                newR3dA_theta.Duration = TimeSpan.FromMilliseconds(300);
                newR3dA_psi.Duration = TimeSpan.FromMilliseconds(300);
                newR3dA_phi.EasingFunction = ce;
                newR3dA_theta.EasingFunction = ce;
                newR3dA_psi.EasingFunction = ce;
                newR3d_phi.BeginAnimation(RotateTransform3D.RotationProperty, newR3dA_phi);
                newR3d_theta.BeginAnimation(RotateTransform3D.RotationProperty, newR3dA_theta);
                newR3d_psi.BeginAnimation(RotateTransform3D.RotationProperty, newR3dA_psi);
            }
            transforms.Children.Clear();
            transforms.Children.Add(newR3d_phi);
            transforms.Children.Add(newR3d_theta);
            transforms.Children.Add(newR3d_psi);
            q3d_phi_old = newQ3d_phi;
            q3d_theta_old = newQ3d_theta;
            q3d_psi_old = newQ3d_psi;
        }


        /// <summary>
        /// Each gradient image is rescaled to one pixel tall and MaxGLValue - MinGLValue pixels wide,
        /// giving one column per grey level in the image. Levels 12 to 240 give 228 columns. An
        /// image with a single grey level gets a width of 1.
        /// </summary>
        private void CreateGradient()
        {
            // The gradient images are read from application pack resources and converted to
            // System.Drawing bitmaps before being rescaled below.
            gradientForPseudoTexture = new BitmapImage(new Uri("pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_1.bmp", UriKind.Absolute)).ToBitmap();
            gradientForPseudoTexture2 = new BitmapImage(new Uri("pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_2.bmp", UriKind.Absolute)).ToBitmap();
            gradientForPseudoTexture3 = new BitmapImage(new Uri("pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_3.bmp", UriKind.Absolute)).ToBitmap();
            gradientForPseudoTexture = new System.Drawing.Bitmap(this.gradientForPseudoTexture, Math.Max(1, MaxGLValue - MinGLValue), 1);
            gradientForPseudoTexture2 = new System.Drawing.Bitmap(this.gradientForPseudoTexture2, Math.Max(1, MaxGLValue - MinGLValue), 1);
            gradientForPseudoTexture3 = new System.Drawing.Bitmap(this.gradientForPseudoTexture3, Math.Max(1, MaxGLValue - MinGLValue), 1);
        }


        /// <summary>
        /// Restores the image texture on Children[1], the first terrain chunk, choosing
        /// TextureImage before RawImage as _DrawTerrain does.
        /// </summary>
        private void ShowOriginalTexture()
        {
            if (_viewmodel.Parameters.TextureImage is not null)
            {
                ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = new DiffuseMaterial(new ImageBrush(new System.Drawing.Bitmap(_viewmodel.Parameters.TextureImage).ToBitmapSource()));
            }
            else if (_viewmodel.Parameters.RawImage is not null)
            {
                ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = new DiffuseMaterial(new ImageBrush(new System.Drawing.Bitmap(_viewmodel.Parameters.RawImage).ToBitmapSource()));

            }
        }

        /// <summary>
        /// Puts pseudo-colour texture 1, 2 or 3 on Children[1], the first terrain chunk added by
        /// _GenerateHeightMap; any other number leaves the material unchanged.
        /// </summary>
        private void ShowPseudoTexture(int number)
        {
            if (number == 1)
            {
                ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = new DiffuseMaterial(new ImageBrush(pseudoTexture.ToBitmapSource()));
            }
            else if (number == 2)
            {
                ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = new DiffuseMaterial(new ImageBrush(pseudoTexture2.ToBitmapSource()));
            }
            else if (number == 3)
            {
                ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = new DiffuseMaterial(new ImageBrush(pseudoTexture3.ToBitmapSource()));
            }
        }


        /// <summary>
        /// Stays false until PrepareCamera runs; the mouse handlers check it before doing anything.
        /// </summary>
        public bool CanMoveCamera { get; set; }

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (CanMoveCamera == false)
            {
                return;
            }
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }
            mouseDown = true;
            Cursor = Cursors.ScrollAll;
        }

        /// <summary>
        /// Releasing any button ends the drag and clears mouseMoved, so the next drag starts by
        /// taking a fresh LastMousePosition instead of jumping by the distance moved while
        /// released.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            mouseMoved = false;
            mouseDown = false;
            Cursor = Cursors.Arrow;
        }

        private void Grid_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (CanMoveCamera == false)
            {
                return;
            }
            if (!mouseDown)
            {
                return;
            }
            if (!mouseMoved)
            {
                LastMousePosition = Mouse.GetPosition(Grid_Viewport3D);
                mouseMoved = true;
            }
            else
            {
                double deltaX = Mouse.GetPosition(Grid_Viewport3D).X - LastMousePosition.X;
                // Y is subtracted the other way round so that dragging up, which lowers the screen
                // Y, raises pitch; moving 30 pixels right adds 30 to yaw, that is 10 degrees. The
                // turn is applied without animation so it follows the mouse.
                double deltaY = LastMousePosition.Y - Mouse.GetPosition(Grid_Viewport3D).Y;
                this.yaw += deltaX;
                this.pitch += deltaY;
                this.Rotate(false);
                LastMousePosition = Mouse.GetPosition(Grid_Viewport3D);
            }
        }


        private void Button_CameraZoomOut_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            Zoom(-50, true);
        }

        private void Button_CameraZoomIn_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            Zoom(50, true);
        }

        /// <summary>
        /// The arrow buttons shift the camera by 10 units in x or y over 300 ms: Left adds 10 to x
        /// and Right subtracts it, Up subtracts 10 from y and Down adds it.
        /// </summary>
        private void Button_CameraUp_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(camera, camera.Position,
                                                  new Point3D(camera.Position.X, camera.Position.Y - 10,
                                                              camera.Position.Z), 300);
        }

        private void Button_CameraLeft_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(camera, camera.Position,
                                                 new Point3D(camera.Position.X + 10, camera.Position.Y,
                                                             camera.Position.Z), 300);
        }

        private void Button_Right_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(camera, camera.Position,
                                                new Point3D(camera.Position.X - 10, camera.Position.Y,
                                                            camera.Position.Z), 300);
        }

        private void Button_Down_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(camera, camera.Position,
                                                new Point3D(camera.Position.X, camera.Position.Y + 10,
                                                            camera.Position.Z), 300);
        }

        private void Button_RotateLeft_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            Roll(30);
        }

        private void Button_RotateRight_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            Roll(-30);
            
        }

       



        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (CanMoveCamera == false)
            {
                return;
            }
            // A standard wheel notch of 120 gives 120 / 5 = 24 in integer division, moving the
            // camera 24 units closer; scrolling back gives -24.
            Zoom(e.Delta / 5, true);
        }

        /// <summary>
        /// BeginAnimation replaces any running animation on Position; callers pass camera.Position,
        /// which reads the current animated value, so a click during a move continues from where
        /// the camera is.
        /// </summary>
        private void CreateCameraPoint3DAnimation(PerspectiveCamera cam, Point3D from, Point3D to, int duration_ms)
        {
            QuarticEase ce = new QuarticEase();
            ce.EasingMode = EasingMode.EaseOut;
            Point3DAnimation animation = new Point3DAnimation();
            animation.From = from;
            animation.To = to;
            animation.Duration = TimeSpan.FromMilliseconds(duration_ms);
            animation.EasingFunction = ce;
            cam.BeginAnimation(PerspectiveCamera.PositionProperty, animation);
        }

        private void Button_ResetViewFront_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            this.ResetViewFront(true);
        }

        private void Button_ResetPosition_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            this.ResetPosition(true);
        }

        private void Button_ResetViewTop_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            this.ResetViewTop(true);
        }

        private void Button_ResetViewIsometric_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            this.ResetViewIsometric(true);
        }






        private Quaternion MatrixToQuaternion(Matrix3D mx)
        {
            Quaternion q = default;

            q.W = Math.Sqrt((1 + mx.M11 + mx.M22 + mx.M33) / 2) * (-1);
            q.X = (mx.M32 - mx.M23) / (q.W * 4);
            q.Y = (mx.M13 - mx.M31) / (q.W * 4);
            q.Z = (mx.M21 - mx.M12) / (q.W * 4);

            return q;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void ButtonAmbientLight_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 holds the scene's light, placed there first by _GenerateHeightMap; assigning
            // it swaps the light without touching the meshes.
            _MyModel3DGroup.Children[0] = new AmbientLight(System.Windows.Media.Colors.White);
        }

        private void ButtonDirectionalLight_Click(object sender, RoutedEventArgs e)
        {
            // The point light sits at (w, w, 5w) for the height map width w, for example (512,
            // 512, 2560) for a 512-wide map.
            _MyModel3DGroup.Children[0] = new PointLight(System.Windows.Media.Colors.White, new Point3D(hmg.Width, hmg.Width, hmg.Width * 5));
        }

        private void ButtonPseudoColorGradient2_Click(object sender, RoutedEventArgs e)
        {
            ShowPseudoTexture(2);
        }

        private void ButtonPseudoColorGradient1_Click(object sender, RoutedEventArgs e)
        {
            ShowPseudoTexture(1);
        }

        private void ButtonPseudoColorGradient3_Click(object sender, RoutedEventArgs e)
        {
            ShowPseudoTexture(3);
        }

        private void ButtonDefaultTexture_Click(object sender, RoutedEventArgs e)
        {
            ShowOriginalTexture();
        }
    }
}
