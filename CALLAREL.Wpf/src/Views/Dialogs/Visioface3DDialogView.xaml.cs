/*
 * Shows a rectangular region of an image as a textured 3D relief that the user can rotate, zoom
 * and pan. When the dialog loads, it copies the view model's raw image, sets up the camera and
 * places a default ROI. Update3DModel then crops the ROI on a worker thread. PrepareImageForMap
 * turns the crop into two grayscale byte maps: a 256-row sample for heights and a full-resolution
 * one for pseudocolour textures. _GenerateHeightMap rebuilds _MyModel3DGroup from these, in the
 * order light, surface chunks, base box. Moving the ROI goes through the debouncer back into
 * Update3DModel. Camera input accumulates yaw, pitch, roll and zoom, which Rotate and Zoom turn
 * into transforms.
 */
using JALDATIX.IP.ImageLib.Filter.Transform;
using JALDATIX.Standard.Classes;
using JALDATIX.Wpf.UI.Extensions;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using CALLAREL.DataModel.Serializables.ROI;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Serializables.ROI;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;
using static JALDATIX.IP.ImageLib.Imaging;
using AmbientLight = System.Windows.Media.Media3D.AmbientLight;
using Color = System.Drawing.Color;
using Colors = System.Windows.Media.Colors;
using Image = System.Windows.Controls.Image;
using Matrix3D = System.Windows.Media.Media3D.Matrix3D;
using Point = System.Windows.Point;
using PointLight = System.Windows.Media.Media3D.PointLight;
using Rectangle = System.Windows.Shapes.Rectangle;
using Size = System.Drawing.Size;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Records which material is on the surface, so that each rebuild in _GenerateHeightMap puts
    /// the same choice back. Raw is the cropped colour image; Pseudo1 to Pseudo3 colour grey levels
    /// through gradient bitmaps 1 to 3.
    /// </summary>
    public enum SelectedTexture
    {
        Raw,
        Pseudo1,
        Pseudo2,
        Pseudo3
    }

    public partial class Visioface3DDialogView : HandyMvxDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Set while Update3DModel is rebuilding. A call that arrives while it is set returns at
        /// once, so the ROI change that caused that call is not rebuilt.
        /// </summary>
        private bool _isBusy = false;
        private Visioface3DDialogViewModel _viewmodel;
        /// <summary>
        /// The generator from the most recent rebuild. _GenerateHeightMap reads its Map, Width and
        /// Height, and ButtonDirectionalLight_Click uses its Width to place the light.
        /// </summary>
        private Classes.HeightMapGenerator hmg;
        /// <summary>
        /// Size of the 256-row grayscale sample held in map; it is passed to HeightMapGenerator as
        /// the width and height.
        /// </summary>
        private Size imgSize;
        /// <summary>
        /// Raw 8 bpp bytes of the height sample, copied from LockBits with stride padding included.
        /// </summary>
        private byte[] map;

        /// <summary>
        /// The cropped ROI converted to 32 bpp ARGB. Both grayscale maps and the raw material are
        /// made from it.
        /// </summary>
        private Bitmap _imageForMap;
        private Bitmap _textureImage;
        /// <summary>
        /// The material given to each surface chunk as _DrawTerrain creates it; the texture buttons
        /// replace it.
        /// </summary>
        private Material _currentMaterial;
        private SelectedTexture _currentSelectedTexture;
        /// <summary>
        /// Non-null while the ROI rectangle is being dragged; _clickOriginRectangle is the grab
        /// point in the rectangle's own coordinates.
        /// </summary>
        private Rectangle _clickedRectangle;
        private Point _clickOriginRectangle;

        /// <summary>
        /// Size and bytes of the grayscale crop at full resolution. They feed the pseudocolour
        /// textures and the MinGLValue/MaxGLValue range.
        /// </summary>
        private Size imgSizeHQ;
        private byte[] mapHQ;

        /// <summary>
        /// Gradient bitmaps squeezed to one row by CreateGradient, and the pseudocolour textures
        /// that HeightMapGenerator.ByteArray1dToBitmap builds from mapHQ with them.
        /// </summary>
        private Bitmap gradientForPseudoTexture;
        private Bitmap gradientForPseudoTexture2;
        private Bitmap gradientForPseudoTexture3;
        private Bitmap pseudoTexture;
        private Bitmap pseudoTexture2;
        private Bitmap pseudoTexture3;
        /// <summary>
        /// All four materials are rebuilt on each regeneration, so changing the texture only swaps
        /// a reference and never re-renders a bitmap.
        /// </summary>
        private Material rawMaterial;
        private Material pseudoMaterial1;
        private Material pseudoMaterial2;
        private Material pseudoMaterial3;
        /// <summary>
        /// ROI origin changes reach Update3DModel through this debouncer, built with 300, rather
        /// than by a direct call on each change.
        /// </summary>
        private DebounceDispatcher _debouncer = new DebounceDispatcher(300);
        //Mouse management
        private Point LastMousePosition;
        /// <summary>
        /// Drag state for camera rotation. mouseDown is set only by a left press while the camera
        /// can move. mouseMoved marks that the first move after the press has stored a start
        /// position.
        /// </summary>
        private bool mouseMoved;
        private bool mouseDown;

        // Camera
        private double yaw,
            pitch,
            roll,
            zoom;

        // Previous rotation
        private QuaternionRotation3D q3d_phi_old;
        /// <summary>
        /// The three rotations Rotate applied last. The next animated rotation starts from them, so
        /// a view change eases on from the current orientation instead of jumping.
        /// </summary>
        private QuaternionRotation3D q3d_theta_old;
        private QuaternionRotation3D q3d_psi_old;

        /// <summary>
        /// Raised by every property setter below, even when the value has not changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With Alt held, F4 arrives as Key.System with the real key in SystemKey. Marking that
        /// keystroke handled keeps Alt+F4 from closing the dialog.
        /// </summary>
        private void wnd_KeyDown(object sender, KeyEventArgs e)
        {
            //Annule le alt+F4 pour fermer la fenetre
            if (e.Key == Key.System && e.SystemKey == Key.F4)
            {
                e.Handled = true;
            }
        }

        private bool _IsAvailable;

        /// <summary>
        /// The setter only stores the value and raises PropertyChanged.
        /// </summary>
        public bool IsAvailable
        {
            get => _IsAvailable;
            set
            {
                _IsAvailable = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsAvailable)));
            }
        }

        private Bitmap _VisualizationImage;

        /// <summary>
        /// Full copy of the view model's raw image, set once in AfterRendering; every ROI crop is
        /// taken from it.
        /// </summary>
        public Bitmap VisualizationImage
        {
            get => _VisualizationImage;
            set
            {
                _VisualizationImage = value;
                PropertyChanged?.Invoke(
                    this,
                    new PropertyChangedEventArgs(nameof(VisualizationImage))
                );
            }
        }

        private int _ImageWidth;
        /// <summary>
        /// Width of VisualizationImage, assigned just after that image is set.
        /// </summary>
        public int ImageWidth
        {
            get => _ImageWidth;
            set
            {
                _ImageWidth = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageWidth)));
            }
        }

        private int _ImageHeight;
        /// <summary>
        /// Height of VisualizationImage, assigned just after that image is set.
        /// </summary>
        public int ImageHeight
        {
            get => _ImageHeight;
            set
            {
                _ImageHeight = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageHeight)));
            }
        }

        private ROIRectangleViewModel? _Roi;

        /// <summary>
        /// Unsubscribes from the old ROI before replacing it and subscribes to the new one. Only
        /// the current ROI's origin moves then start rebuilds, and a replaced ROI stops calling
        /// back into this view.
        /// </summary>
        public ROIRectangleViewModel? Roi
        {
            get => _Roi;
            set
            {
                if (_Roi is not null)
                {
                    _Roi.OriginPointChanged -= _Roi_OriginPointChanged;
                }

                _Roi = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Roi)));

                if (_Roi is not null)
                {
                    _Roi.OriginPointChanged += _Roi_OriginPointChanged;
                }
            }
        }

        private string _ImageName;
        /// <summary>
        /// Plain notifying property.
        /// </summary>
        public string ImageName
        {
            get => _ImageName;
            set
            {
                _ImageName = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageName)));
            }
        }

        private int _MinGLValue;
        /// <summary>
        /// Lowest grey level in the full-resolution grayscale crop, set by PrepareImageForMap. It
        /// sets the start of the pseudocolour range and the gradient width.
        /// </summary>
        public int MinGLValue
        {
            get => _MinGLValue;
            set
            {
                _MinGLValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MinGLValue)));
            }
        }

        private int _MaxGLValue;
        /// <summary>
        /// Highest grey level in the full-resolution grayscale crop, set by PrepareImageForMap.
        /// With MinGLValue it sets the pseudocolour range.
        /// </summary>
        public int MaxGLValue
        {
            get => _MaxGLValue;
            set
            {
                _MaxGLValue = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MaxGLValue)));
            }
        }

        /// <summary>
        /// False until PrepareCamera has set up the camera transform. The mouse down, move and
        /// wheel handlers do nothing while it is false.
        /// </summary>
        public bool CanMoveCamera { get; set; }

        /// <summary>
        /// Handlers are attached before InitializeComponent, so Loaded is already subscribed when
        /// the window is built.
        /// </summary>
        public Visioface3DDialogView()
        {
            KeyDown += wnd_KeyDown;
            Loaded += Visioface3DDialogView_Loaded;
            InitializeComponent();
        }

        /// <summary>
        /// Keeps the view model only if it has the expected type. AfterRendering then reads
        /// _viewmodel.Parameters without checking it.
        /// </summary>
        private void Visioface3DDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            if (ViewModel is Visioface3DDialogViewModel v)
            {
                this._viewmodel = v;
            }
            AfterRendering();
        }

        /// <summary>
        /// Every origin change of the ROI asks for a rebuild through the debouncer.
        /// </summary>
        private void _Roi_OriginPointChanged(object? sender, EventArgs e)
        {
            _debouncer.Debounce(Update3DModel);
        }

        /// <summary>
        /// Crops on the thread pool, then sends both image preparation and mesh generation to the
        /// UI thread. Dispatcher.Invoke blocks the worker until each delegate ends, so
        /// PrepareImageForMap always finishes before _GenerateHeightMap reads map and mapHQ. The
        /// await resumes on the calling UI context before _isBusy is cleared.
        /// </summary>
        private async void Update3DModel()
        {
            if (_isBusy)
            {
                return;
            }

            _isBusy = true;
            await Task.Run(() =>
            {
                // ROI coordinates are floats and are cut to int here; for example an origin of
                // (100.7, 400.2) crops from pixel (100, 400).
                Section cropFilter = new(
                    (int)Roi.OriginPoint.X,
                    (int)Roi.OriginPoint.Y,
                    (int)Roi.Width,
                    (int)Roi.Height
                );

                this._imageForMap = cropFilter.Apply(VisualizationImage);
                // ToGrayscale accepts only 8 bpp indexed, 24 bpp or 32 bpp input. Forcing 32 bpp
                // ARGB keeps the crop within those formats whatever the source image uses.
                this._imageForMap = ChangePixelFormat(_imageForMap,
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb
                );

                // PrepareImageForMap runs on the UI thread; it sets MinGLValue and MaxGLValue,
                // which raise PropertyChanged.
                Dispatcher.Invoke(() =>
                {
                    PrepareImageForMap();
                });

                //on exécute la méthode sur le main thread
                Dispatcher.Invoke(() =>
                {
                    // The mesh, lights and materials are WPF objects owned by the UI thread, so
                    // the model must be built there. The null arguments stand in for the
                    // event-handler parameters, which the method does not read.
                    _GenerateHeightMap(null, null);
                });
            });
            _isBusy = false;
        }

        /// <summary>
        /// Waits 500 ms after Loaded, then copies the raw image so later crops never touch the view
        /// model's bitmap. The camera is set up before the ROI exists, and the first model is built
        /// by a direct Update3DModel call.
        /// </summary>
        private async void AfterRendering()
        {
            //waiting for the rendering to be done
            await Task.Delay(500);
            VisualizationImage = new Bitmap(this._viewmodel.Parameters.RawImage);
            ImageWidth = VisualizationImage.Width;
            ImageHeight = VisualizationImage.Height;

            // The worker only hands PrepareCamera back to the dispatcher, so the camera is ready
            // on the UI thread before the ROI is created.
            await Task.Run(() =>
            {
                Dispatcher.Invoke(PrepareCamera);
            });

            // Default ROI of 480 by 384, centred across the image and starting at y = 400, with
            // the whole image as its bounds. For a width of 2000 the origin is (760, 400); for
            // 1001, integer division gives 500 - 240 = 260.
            ROIRectangle rec =
                new(
                    new System.Drawing.PointF(VisualizationImage.Width / 2 - 240, 400),
                    480,
                    384,
                    new System.Drawing.RectangleF(
                        0,
                        0,
                        VisualizationImage.Width,
                        VisualizationImage.Height
                    )
                );
            // Assigning through the property subscribes to origin changes, so later moves of this
            // ROI trigger rebuilds.
            Roi = new ROIRectangleViewModel(rec);

            Update3DModel();
        }

        private void PrepareCamera()
        {
            // Rotate casts camera.Transform to a Transform3DGroup and refills its children, so the
            // empty group must exist before any rotation.
            camera.Transform = new Transform3DGroup();
            // The first rotation is not animated, so q3d_*_old are set before any animated
            // rotation needs a starting point.
            ResetViewFront(false);
            CanMoveCamera = true;

            // Keeping track of the current Zoom for simple unidimensional zooming.
            zoom = camera.Position.Z;
        }

        /// <summary>
        /// Transforming the image into a byte array with dimension equal to the image's one
        /// </summary>
        private void PrepareImageForMap()
        {
            // copy of the image
            var img = new Bitmap(this._imageForMap);

            // The height sample is always 256 rows high, and its width keeps the crop's aspect
            // ratio. A 480 by 384 crop gives ratio 256/384 and a width of 320, so the height map
            // is 320 by 256 whatever the ROI size.
            int height = 256;
            var ratio = (1.0 / img.Height) * height;
            var width = ratio * img.Width;

            // preparing the image for the height map generator algorithm
            var resized = new Bitmap(img, new Size((int)width, height));
            // ToGrayscale gives an 8 bpp indexed image whose byte value is the grey level, so map
            // holds one byte per sample.
            var heightImage = ToGrayscale(resized);
            // The same conversion at the crop's own resolution, for textures and grey-level
            // statistics.
            var textureMap = ToGrayscale(new Bitmap(img)); //here we need to use the original image

            // storing the sizes for convenience
            imgSize = heightImage.Size;

            // imgSize and imgSizeHQ are read later by _GenerateHeightMap, after these locals are
            // disposed.
            imgSizeHQ = textureMap.Size;

            // contain the height map values
            var mapData = heightImage.LockBits(
                new System.Drawing.Rectangle(0, 0, heightImage.Width, heightImage.Height),
                ImageLockMode.ReadOnly,
                heightImage.PixelFormat
            );
            // The copy covers Stride times Height bytes, so each row includes its GDI+ padding to
            // a multiple of 4 bytes; a 321-pixel-wide 8 bpp row takes 324 bytes.
            int count = mapData.Stride * mapData.Height;
            map = new byte[count];
            // copy of image data into the new byte[]
            System.Runtime.InteropServices.Marshal.Copy(mapData.Scan0, map, 0, count);
            // The bits are unlocked after the copy; map is a separate managed array from then on.
            heightImage.UnlockBits(mapData);

            // contain the analysis data
            var analysisData = textureMap.LockBits(
                new System.Drawing.Rectangle(0, 0, textureMap.Width, textureMap.Height),
                ImageLockMode.ReadOnly,
                textureMap.PixelFormat
            );
            // Same copy at full resolution; mapHQ keeps the padding of analysisData.Stride.
            int analysisCount = analysisData.Stride * analysisData.Height;
            mapHQ = new byte[analysisCount];
            System.Runtime.InteropServices.Marshal.Copy(analysisData.Scan0, mapHQ, 0, analysisCount);
            textureMap.UnlockBits(analysisData);

            // Min and Max are taken over the pixels of mapHQ, row padding skipped.
            int strideHQ = analysisData.Stride;
            // Index k maps to row k / width and column k % width, then to byte row * stride +
            // column. With width 321 and stride 324, k = 321 reads byte 324. The query is lazy, so
            // Max and Min each walk it once.
            var pixelsHQ = Enumerable.Range(0, imgSizeHQ.Width * imgSizeHQ.Height).Select(k => mapHQ[k / imgSizeHQ.Width * strideHQ + k % imgSizeHQ.Width]);
            MaxGLValue = pixelsHQ.Max();
            MinGLValue = pixelsHQ.Min();

            // The locked grayscale images are disposed once their bytes are copied.
            heightImage.Dispose();
            textureMap.Dispose();
        }

        /// <summary>
        /// generates both the heightmap and the corresponding model.
        /// The height map allows the application to change the pseudocolor gradient
        /// </summary>
        private void _GenerateHeightMap(object sender, RoutedEventArgs e)
        {
            // Clears the light, surface chunks and box of the last build. After this method, index
            // 0 is the light and index 1 is the first surface chunk, which the light and texture
            // handlers rely on.
            _MyModel3DGroup.Children.Clear();
            // Heights come from the 256-row sample; blur and roughness are read from the view
            // model's Parameters on every rebuild.
            this.hmg = new Classes.HeightMapGenerator(
                imgSize.Width,
                imgSize.Height,
                map,
                _viewmodel.Parameters.Blur
            );
            hmg.Generate((float)_viewmodel.Parameters.Roughness);

            // generating the pseudo textures
            CreateGradient();
            // CreateGradient runs just before this on each rebuild because the gradient width
            // depends on the current MinGLValue and MaxGLValue. Each pseudo texture is built from
            // the full-resolution mapHQ over that grey-level range.
            pseudoTexture = Classes.HeightMapGenerator.ByteArray1dToBitmap(
                mapHQ,
                gradientForPseudoTexture,
                imgSizeHQ.Width,
                imgSizeHQ.Height,
                MinGLValue,
                MaxGLValue
            );
            pseudoTexture2 = Classes.HeightMapGenerator.ByteArray1dToBitmap(
                mapHQ,
                gradientForPseudoTexture2,
                imgSizeHQ.Width,
                imgSizeHQ.Height,
                MinGLValue,
                MaxGLValue
            );
            pseudoTexture3 = Classes.HeightMapGenerator.ByteArray1dToBitmap(
                mapHQ,
                gradientForPseudoTexture3,
                imgSizeHQ.Width,
                imgSizeHQ.Height,
                MinGLValue,
                MaxGLValue
            );

            // Creating the materials from the textures
            rawMaterial = new DiffuseMaterial(
                new ImageBrush(
                    new Bitmap(_imageForMap).ToBitmapSource()
                )
            );

            // Pseudo materials wrap the three textures in the same way as the raw material wraps a
            // copy of the colour crop.
            pseudoMaterial1 = new DiffuseMaterial(
                new ImageBrush(
                    pseudoTexture.ToBitmapSource()
                )
            );

            pseudoMaterial2 = new DiffuseMaterial(
                new ImageBrush(
                    pseudoTexture2.ToBitmapSource()
                )
            );

            pseudoMaterial3 = new DiffuseMaterial(
                new ImageBrush(
                    pseudoTexture3.ToBitmapSource()
                )
            );

            // Puts the last chosen texture back after a rebuild; the default arm is reached only
            // by values outside the enum.
            _currentMaterial = _currentSelectedTexture switch
            {
                SelectedTexture.Raw => rawMaterial,
                SelectedTexture.Pseudo1 => pseudoMaterial1,
                SelectedTexture.Pseudo2 => pseudoMaterial2,
                SelectedTexture.Pseudo3 => pseudoMaterial3,
                _ => rawMaterial,
            };

            // Lighting time
            var ambientLight = new AmbientLight(Colors.White);
            // Added first, so it is child 0, which the light buttons replace.
            _MyModel3DGroup.Children.Add(ambientLight);

            // Adding the surface
            var max = 0.0f;
            // Both bounds start at 0, not at the first sample, so the range always includes 0;
            // heights from 5 to 20 give min 0 and max 20.
            var min = 0.0f;

            //get the lowest and the hight values of the map
            for (var i = 0; i < hmg.Height; i++)
            {
                for (var j = 0; j < hmg.Width; j++)
                {
                    // Map is indexed [column, row], so j, the inner index, is x.
                    var value = hmg.Map[j, i];
                    if (value < min)
                    {
                        min = value;
                    }

                    if (value > max)
                    {
                        max = value;
                    }
                }
            }

            // The surface is split into chunks of up to 1024 cells per side. Each chunk runs one
            // sample further (+1), so neighbouring chunks share their border vertices and leave no
            // seam. For width 2500, chunks start at x = 0, 1024 and 2048 and end at 1025, 2049 and
            // 2500; with 256 rows, one chunk covers the height.
            int chunksize = 1024;
            for (var x = 0; x < hmg.Width - 1; x += chunksize)
            {
                for (var y = 0; y < hmg.Height - 1; y += chunksize)
                {
                    var maxx = x + chunksize + 1;
                    var maxy = y + chunksize + 1;
                    if (maxx > hmg.Width)
                    {
                        maxx = hmg.Width;
                    }

                    if (maxy > hmg.Height)
                    {
                        maxy = hmg.Height;
                    }

                    _DrawTerrain(hmg.Map, hmg.Width, hmg.Height, min, max, x, y, maxx, maxy);
                    // Forces a full collection after each chunk, before the next one is built.
                    GC.Collect();
                    GC.WaitForFullGCComplete();
                }
            }

            // The box is added after all surface chunks, so it is always the last child.
            _DrawBox(hmg.Map, hmg.Width, hmg.Height, min, max);
        }

        /// <summary>
        /// Draws the whole map as one chunk, from (0, 0) to the full width and height.
        /// </summary>
        private void _DrawTerrain(
            float[,] terrainMap,
            int terrainWidth,
            int terrainHeight,
            float minHeightValue,
            float maxHeightValue
        )
        {
            _DrawTerrain(
                terrainMap,
                terrainWidth,
                terrainHeight,
                minHeightValue,
                maxHeightValue,
                0,
                0,
                terrainWidth,
                terrainHeight
            );
        }

        /// <summary>
        /// based on given heightMap and size draws a GeometryMode3D for use in viewport
        /// </summary>
        private void _DrawTerrain(
            float[,] terrainMap,
            int terrainWidth,
            int terrainHeight,
            float minHeightValue,
            float maxHeightValue,
            int posX,
            int posY,
            int maxPosX,
            int maxPosY
        )
        {
            // Vertices are offset by half the width and height so the model is centred on the
            // origin in x and y, and z is lowered by half the height range. With max 20 and min 0,
            // heights run from -10 to 10; width 321 halves to 160 by integer division.
            var halfTerrainWidth = terrainWidth / 2;
            var halfTerrainHeight = terrainHeight / 2;
            var halfHeightRange = (maxHeightValue - minHeightValue) / 2;

            GeometryModel3D surface = null;

            // The front face uses the current material. Underneath, the black back material shows.
            surface = new GeometryModel3D(new MeshGeometry3D(), _currentMaterial);
            surface.BackMaterial = new DiffuseMaterial(new SolidColorBrush(Colors.Black));

            Point3DCollection Vertexes = new();
            PointCollection textureMap = new();

            // setting the coordinate of each Vertexes
            for (int y = posY; y < maxPosY; y++)
            {
                for (int x = posX; x < maxPosX; x++)
                {
                    // One vertex per sample of the chunk, row by row. Texture coordinates are in
                    // sample units, and maxPosY - y runs the rows in the opposite order to vertex
                    // y.
                    Vertexes.Add(
                        new Point3D(
                            x - halfTerrainWidth,
                            y - halfTerrainHeight,
                            terrainMap[x, y] - halfHeightRange
                        )
                    );
                    textureMap.Add(new Point(x, maxPosY - y));
                }
            }
            ((MeshGeometry3D)surface.Geometry).Positions = Vertexes;

            // Indices are local to the chunk, and w is the number of vertices per row. For w = 4
            // and the cell at x = 1, y = 0: a = 1 and b = 5, giving triangles (1, 6, 5) and (1, 2,
            // 6). Changing the winding would turn the front material to the other side.
            Int32Collection triangleIndices = new();

            int a = 0,
                b = 0,
                w = maxPosX - posX;
            for (var y = 0; y < (maxPosY - posY) - 1; y++)
            {
                for (var x = 0; x < (maxPosX - posX) - 1; x++)
                {
                    a = x + (y * w);
                    b = a + w;

                    // Add the two triangles.
                    triangleIndices.Add(a);
                    triangleIndices.Add(b + 1);
                    triangleIndices.Add(b);

                    triangleIndices.Add(a);
                    triangleIndices.Add(a + 1);
                    triangleIndices.Add(b + 1);
                }
            }

            ((MeshGeometry3D)surface.Geometry).TriangleIndices = triangleIndices;
            ((MeshGeometry3D)surface.Geometry).TextureCoordinates = textureMap;
            // Each chunk is a separate GeometryModel3D in the group.
            _MyModel3DGroup.Children.Add(surface);
        }

        /// <summary>
        /// Closes the relief into a solid block. It adds a flat base at minHeightValue -
        /// halfHeightRange and four walls rising from that base to the edge heights of the map.
        /// Every wall quad has its own four points, so the mesh holds 4 + 8*(W-1) + 8*(H-1)
        /// positions: 4596 for a 320 by 256 map.
        /// </summary>
        private void _DrawBox(
            float[,] terrainMap,
            int terrainWidth,
            int terrainHeight,
            float minHeightValue,
            float maxHeightValue
        )
        {
            var halfTerrainWidth = terrainWidth / 2;
            var halfTerrainHeight = terrainHeight / 2;
            var halfHeightRange = (maxHeightValue - minHeightValue) / 2;

            var model = new GeometryModel3D(
                new MeshGeometry3D(),
                new DiffuseMaterial(new SolidColorBrush(Colors.Black))
            );

            Point3DCollection Points = new Point3DCollection();
            Int32Collection triangleIndices = new Int32Collection();

            Points.Add(
                new Point3D(
                    -halfTerrainWidth,
                    -halfTerrainHeight,
                    minHeightValue - halfHeightRange
                )
            ); //0
            Points.Add(new Point3D(-halfTerrainWidth, halfTerrainHeight, minHeightValue - halfHeightRange)); //1
            Points.Add(new Point3D(halfTerrainWidth, halfTerrainHeight, minHeightValue - halfHeightRange)); //2
            Points.Add(new Point3D(halfTerrainWidth, -halfTerrainHeight, minHeightValue - halfHeightRange)); //3

            // Two triangles, (0, 1, 2) and (3, 0, 2), cover the base rectangle.
            triangleIndices.Add(0);
            triangleIndices.Add(1);
            triangleIndices.Add(2);
            triangleIndices.Add(3);
            triangleIndices.Add(0);
            triangleIndices.Add(2);

            //side faces
            var current = 0;
            // Walls along the first row (y = 0) and the last row (y = Height - 1), one quad per
            // pair of neighbouring columns. The model has no back material, so only the side a
            // triangle's winding faces is drawn; the two walls use opposite winding orders.
            for (var x = 0; x < terrainWidth - 1; x++)
            {
                var height = terrainMap[x, 0];
                var height2 = terrainMap[x + 1, 0];

                current = Points.Count;
                Points.Add(
                    new Point3D(x - halfTerrainWidth, -halfTerrainHeight, minHeightValue - halfHeightRange)
                ); //0
                Points.Add(
                    new Point3D(
                        x + 1 - halfTerrainWidth,
                        -halfTerrainHeight,
                        minHeightValue - halfHeightRange
                    )
                ); //1
                Points.Add(new Point3D(x - halfTerrainWidth, -halfTerrainHeight, height - halfHeightRange)); //2
                Points.Add(
                    new Point3D(x + 1 - halfTerrainWidth, -halfTerrainHeight, height2 - halfHeightRange)
                ); //3

                triangleIndices.Add(current);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 2);

                triangleIndices.Add(current + 2);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 3);

                var y = terrainHeight - 1;
                var height3 = terrainMap[x, y];
                var height4 = terrainMap[x + 1, y];

                current = Points.Count;
                Points.Add(
                    new Point3D(x - halfTerrainWidth, y - halfTerrainHeight, minHeightValue - halfHeightRange)
                ); //4
                Points.Add(new Point3D(x - halfTerrainWidth, y - halfTerrainHeight, height3 - halfHeightRange)); //5
                Points.Add(
                    new Point3D(
                        x + 1 - halfTerrainWidth,
                        y - halfTerrainHeight,
                        minHeightValue - halfHeightRange
                    )
                ); //6
                Points.Add(
                    new Point3D(x + 1 - halfTerrainWidth, y - halfTerrainHeight, height4 - halfHeightRange)
                ); //7

                triangleIndices.Add(current);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 2);

                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 3);
                triangleIndices.Add(current + 2);
            }

            // Walls along the first column (x = 0) and the last column (x = Width - 1), built in
            // the same way with a quad per pair of neighbouring rows.
            for (var y = 0; y < terrainHeight - 1; y++)
            {
                var height = terrainMap[0, y];
                var height2 = terrainMap[0, y + 1];

                current = Points.Count;
                Points.Add(
                    new Point3D(-halfTerrainWidth, y - halfTerrainHeight, minHeightValue - halfHeightRange)
                ); //0
                Points.Add(new Point3D(-halfTerrainWidth, y - halfTerrainHeight, height - halfHeightRange)); //1
                Points.Add(
                    new Point3D(
                        -halfTerrainWidth,
                        y + 1 - halfTerrainHeight,
                        minHeightValue - halfHeightRange
                    )
                ); //2
                Points.Add(new Point3D(-halfTerrainWidth, y + 1 - halfTerrainHeight, height2 - halfHeightRange)); //3

                triangleIndices.Add(current);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 2);

                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 3);
                triangleIndices.Add(current + 2);

                var x = terrainWidth - 1;
                var height3 = terrainMap[x, y];
                var height4 = terrainMap[x, y + 1];

                current = Points.Count;
                Points.Add(
                    new Point3D(x - halfTerrainWidth, y - halfTerrainHeight, minHeightValue - halfHeightRange)
                ); //4
                Points.Add(
                    new Point3D(
                        x - halfTerrainWidth,
                        y + 1 - halfTerrainHeight,
                        minHeightValue - halfHeightRange
                    )
                ); //5
                Points.Add(new Point3D(x - halfTerrainWidth, y - halfTerrainHeight, height3 - halfHeightRange)); //6
                Points.Add(
                    new Point3D(x - halfTerrainWidth, y + 1 - halfTerrainHeight, height4 - halfHeightRange)
                ); //7

                triangleIndices.Add(current);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 2);

                triangleIndices.Add(current + 2);
                triangleIndices.Add(current + 1);
                triangleIndices.Add(current + 3);
            }

            ((MeshGeometry3D)model.Geometry).Positions = Points;
            ((MeshGeometry3D)model.Geometry).TriangleIndices = triangleIndices;
            // Added after the surfaces, so it comes last in the group.
            _MyModel3DGroup.Children.Add(model);
        }

        /// <summary>
        /// returns grayscale version of inputted image.
        /// </summary>
        /// <param name="bmp">colored bitmap</param>
        /// <returns>grayscale bitmap</returns>
        public static Bitmap ToGrayscale(Bitmap bmp)
        {
            int w = bmp.Width,
                h = bmp.Height,
                ch,
                i,
                j;
            int bytesPerPixel;
            System.Drawing.Imaging.PixelFormat format = bmp.PixelFormat;
            ColorPalette palette;
            // Index i of the 256-entry palette is the grey (i, i, i), so each output byte both
            // selects and equals its grey level.
            var output = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            // create grayscale ([0-255]) color palette for image
            palette = output.Palette;
            for (i = 0; i < 256; i++)
            {
                palette.Entries[i] = Color.FromArgb(255, i, i, i);
            }

            output.Palette = palette;

            // return early if image is already in 8bpp grayscale
            if (format == System.Drawing.Imaging.PixelFormat.Format8bppIndexed)
            {
                // 8 bpp indexed input is cloned and given the grey palette, so its index bytes are
                // read as grey levels whatever colours its own palette held.
                output = (Bitmap)bmp.Clone();
                output.Palette = palette;
                return output;
            }

            // sets the number of bytes per pixel depending on the format the inputted image is in
            switch (format)
            {
                case System.Drawing.Imaging.PixelFormat.Format24bppRgb:
                    bytesPerPixel = 3;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppArgb:
                    bytesPerPixel = 4;
                    break;
                case System.Drawing.Imaging.PixelFormat.Format32bppRgb:
                    bytesPerPixel = 4;
                    break;
                default:
                    throw new InvalidOperationException("Image format not supported");
            }

            // lock the bits for faster pixel access
            BitmapData bmpData = bmp.LockBits(
                new System.Drawing.Rectangle(0, 0, w, h),
                ImageLockMode.ReadOnly,
                bmp.PixelFormat
            );
            BitmapData outputData = output.LockBits(
                new System.Drawing.Rectangle(0, 0, w, h),
                ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format8bppIndexed
            );

            // calculate stride (bytes in one row of pixels)
            int inStride = bmpData.Stride;
            int outStride = outputData.Stride;

            unsafe
            {
                byte* bmpPtr = (byte*)bmpData.Scan0.ToPointer();
                byte* outputPtr = (byte*)outputData.Scan0.ToPointer();

                // On little-endian machines GDI+ lays out 24 and 32 bpp pixels as B, G, R (, A),
                // so ch + 2 is red and ch is blue. The weights are Rec. 601 luma, and the cast
                // truncates: pure red 255 gives 76.245, stored as 76.
                if (BitConverter.IsLittleEndian)
                {
                    if (bytesPerPixel == 3)
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (ch = j = 0; j < w; j++, ch += bytesPerPixel)
                            {
                                outputPtr[(i * outStride) + j] = (byte)(
                                    (bmpPtr[(i * inStride) + ch + 2] * .299f)
                                    + (bmpPtr[(i * inStride) + ch + 1] * .587f)
                                    + (bmpPtr[(i * inStride) + ch] * .114f)
                                );
                            }
                        }
                    }
                    else
                    {
                        // For 32 bpp the fourth byte is read as alpha and scales the luma, so
                        // alpha 0 gives 0 and alpha 255 gives plain luma; both 32 bpp formats take
                        // this path.
                        for (i = 0; i < h; i++)
                        {
                            for (ch = j = 0; j < w; j++, ch += bytesPerPixel)
                            {
                                outputPtr[(i * outStride) + j] = (byte)(
                                    bmpPtr[(i * inStride) + ch + 3] / 255.0f
                                    * (
                                        (bmpPtr[(i * inStride) + ch + 2] * .299f)
                                        + (bmpPtr[(i * inStride) + ch + 1] * .587f)
                                        + (bmpPtr[(i * inStride) + ch] * .114f)
                                    )
                                );
                            }
                        }
                    }
                }
                else
                {
                    // copy pixel data over to greyscale image
                    if (bytesPerPixel == 3)
                    {
                        // Here the bytes of each pixel are read in the reverse order of the
                        // little-endian branch.
                        for (i = 0; i < h; i++)
                        {
                            for (ch = j = 0; j < w; j++, ch += bytesPerPixel)
                            {
                                outputPtr[(i * outStride) + j] = (byte)(
                                    (bmpPtr[(i * inStride) + ch] * .299f)
                                    + (bmpPtr[(i * inStride) + ch + 1] * .587f)
                                    + (bmpPtr[(i * inStride) + ch + 2] * .114f)
                                );
                            }
                        }
                    }
                    else
                    {
                        for (i = 0; i < h; i++)
                        {
                            for (ch = j = 0; j < w; j++, ch += bytesPerPixel)
                            {
                                outputPtr[(i * outStride) + j] = (byte)(
                                    bmpPtr[(i * inStride) + ch] / 255.0f
                                    * (
                                        (bmpPtr[(i * inStride) + ch + 1] * .299f)
                                        + (bmpPtr[(i * inStride) + ch + 2] * .587f)
                                        + (bmpPtr[(i * inStride) + ch + 3] * .114f)
                                    )
                                );
                            }
                        }
                    }
                }
            }

            // unlock the bit array from memory
            bmp.UnlockBits(bmpData);
            output.UnlockBits(outputData);

            return output;
        }

        /// <summary>
        /// Places the camera 950 units out on Z, over 300 ms or at once. zoom is set to 950
        /// immediately, even while the animation still runs.
        /// </summary>
        private void ResetPosition(bool animated)
        {
            if (animated)
                CreateCameraPoint3DAnimation(
                    camera,
                    camera.Position,
                    new Point3D(0, 0, 950),
                    300
                );
            else
                camera.Position = new Point3D(0, 0, 950);

            // computing the new zoom in function of the distance to the model
            zoom = 950;
        }

        /// <summary>
        /// Angles here are in drag units that Rotate divides by 3, so pitch 150 tilts by 50
        /// degrees.
        /// </summary>
        private void ResetViewFront(bool animated)
        {
            yaw = 0;
            pitch = 150;
            roll = 0;
            Rotate(animated);
            ResetPosition(animated);
        }

        /// <summary>
        /// All zero: the camera looks straight along its default direction.
        /// </summary>
        private void ResetViewTop(bool animated)
        {
            yaw = 0;
            pitch = 0;
            roll = 0;
            Rotate(animated);
            ResetPosition(animated);
        }

        /// <summary>
        /// Pitch 200 and roll 120 give about 66.7 and 40 degrees.
        /// </summary>
        private void ResetViewIsometric(bool animated)
        {
            yaw = 0;
            pitch = 200;
            roll = 120;
            Rotate(animated);
            ResetPosition(animated);
        }

        /// <summary>
        /// Lowers the camera's Z by amount, never below 100, with no upper bound. A wheel notch of
        /// 120 gives 24, so 950 becomes 926; the zoom-in button's +50 makes it 900.
        /// </summary>
        public void Zoom(double amount, bool animated)
        {
            zoom -= amount;
            if (zoom < 100)
                zoom = 100;
            if (animated)
                CreateCameraPoint3DAnimation(
                    camera,
                    camera.Position,
                    new Point3D(camera.Position.X, camera.Position.Y, zoom),
                    200
                );
            else
                camera.Position = new Point3D(camera.Position.X, camera.Position.Y, zoom);
        }

        /// <summary>
        /// Accumulates without limit and animates to the new angle. Rotate clamps only the derived
        /// degrees, so once pitch passes 210 the view stays at 70 degrees until the total comes
        /// back under it.
        /// </summary>
        public void Pitch(double amount)
        {
            pitch += amount;
            Rotate(true);
        }

        /// <summary>
        /// Accumulates without limit and animates to the new angle; Rotate clamps yaw to 70 degrees
        /// either side.
        /// </summary>
        public void Yaw(double amount)
        {
            yaw += amount;
            Rotate(true);
        }

        /// <summary>
        /// Roll is never clamped, so repeated presses keep turning the view.
        /// </summary>
        public void Roll(double amount)
        {
            roll += amount;
            Rotate(true);
        }

        /// <summary>
        /// rotation behavior
        /// </summary>
        private void Rotate(bool animated)
        {
            // Drag units become degrees at 3 per degree, so a 30-pixel drag turns the view by 10
            // degrees. Pitch and yaw are then clamped to plus or minus 70 degrees.
            var yawDegrees = yaw / 3.0;
            var pitchDegrees = pitch / 3.0;
            var rollDegrees = roll / 3.0;

            if (pitchDegrees < -70)
                pitchDegrees = -70;

            if (pitchDegrees > 70)
                pitchDegrees = 70;

            if (yawDegrees < -70)
                yawDegrees = -70;

            if (yawDegrees > 70)
                yawDegrees = 70;

            Vector3D YYaw = new(0, 1, 0);
            Vector3D YPitch = new(-1, 0, 0);
            Vector3D YRoll = new(0, 0, 1);

            // Relies on PrepareCamera having set a Transform3DGroup; any other transform makes
            // this null.
            Transform3DGroup transformGroup = camera.Transform as Transform3DGroup; // Conversion

            // q3d_phi holds the pitch about +X, and q3d_theta holds the yaw about -Y. WPF
            // quaternion angles are in degrees.
            QuaternionRotation3D q3d_phi = new(new Quaternion(-YPitch, pitchDegrees));
            RotateTransform3D rt3d_phi = new(q3d_phi);

            QuaternionRotation3D q3d_theta = new(new Quaternion(-YYaw, yawDegrees));
            RotateTransform3D rt3d_theta = new(q3d_theta);

            // Roll turns about -Z.
            QuaternionRotation3D q3d_psi = new(new Quaternion(-YRoll, rollDegrees));
            RotateTransform3D rt3d_psi = new(q3d_psi);

            // When animated, each new transform eases from the rotation stored last time to the
            // new one over 300 ms. When not, the new rotations apply at once.
            if (animated)
            {
                // "Animated" applies animation
                var ease = new QuarticEase { EasingMode = EasingMode.EaseOut }; // hard and heavy at the beginning

                Rotation3DAnimation animationFirst = new(); //First element of rotation
                Rotation3DAnimation animationSecond = new(); //second element of rotation
                Rotation3DAnimation animationLast = new(); //last element of the rotation
                animationFirst.From = q3d_phi_old;
                animationFirst.To = rt3d_phi.Rotation;
                animationSecond.From = q3d_theta_old;
                animationSecond.To = rt3d_theta.Rotation;
                animationLast.From = q3d_psi_old;
                animationLast.To = rt3d_psi.Rotation;

                animationFirst.Duration = animationSecond.Duration = animationLast.Duration =
                    TimeSpan.FromMilliseconds(300);

                // ease : an easing function that specifies the speed of the animation
                // speed of rotation
                animationFirst.EasingFunction = ease;
                animationSecond.EasingFunction = ease;
                animationLast.EasingFunction = ease;

                rt3d_phi.BeginAnimation(RotateTransform3D.RotationProperty, animationFirst);
                rt3d_theta.BeginAnimation(RotateTransform3D.RotationProperty, animationSecond);
                rt3d_psi.BeginAnimation(RotateTransform3D.RotationProperty, animationLast);
            }

            // A Transform3DGroup applies its children in order: pitch, then yaw, then roll.
            // Reordering them changes the resulting view.
            transformGroup.Children.Clear();
            transformGroup.Children.Add(rt3d_phi);
            transformGroup.Children.Add(rt3d_theta);
            transformGroup.Children.Add(rt3d_psi);

            // Stored as the starting point of the next animated call.
            q3d_phi_old = q3d_phi;
            q3d_theta_old = q3d_theta;
            q3d_psi_old = q3d_psi;
        }

        /// <summary>
        /// generates and sets the three gradient textures
        /// </summary>
        private void CreateGradient()
        {
            // Load the gradient's from resources.
            gradientForPseudoTexture = new BitmapImage(
                new Uri(
                    $"pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_1.bmp",
                    UriKind.Absolute
                )
            ).ToBitmap();
            gradientForPseudoTexture2 = new BitmapImage(
                new Uri(
                    $"pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_2.bmp",
                    UriKind.Absolute
                )
            ).ToBitmap();
            gradientForPseudoTexture3 = new BitmapImage(
                new Uri(
                    $"pack://application:,,,/CALLAREL.Wpf;component/Resources/Gradients/pseudocolor_gradient_3.bmp",
                    UriKind.Absolute
                )
            ).ToBitmap();

            // Each gradient is squeezed to one pixel row whose width equals the grey-level span of
            // the ROI's pixels (MaxGLValue - MinGLValue). For levels 30..230 the width is 200. If
            // every pixel in the ROI has the same level, the width is kept at 1.
            gradientForPseudoTexture = new Bitmap(
                gradientForPseudoTexture,
                Math.Max(1, MaxGLValue - MinGLValue),
                1
            );
            // The Bitmap(Image, width, height) constructor scales the whole gradient into the new
            // size, and the full-size bitmap loaded above is replaced.
            gradientForPseudoTexture2 = new Bitmap(
                gradientForPseudoTexture2,
                Math.Max(1, MaxGLValue - MinGLValue),
                1
            );
            gradientForPseudoTexture3 = new Bitmap(
                gradientForPseudoTexture3,
                Math.Max(1, MaxGLValue - MinGLValue),
                1
            );
        }

        /// <summary>
        /// Stores Raw for later rebuilds and sets the raw material on child 1, the first surface
        /// chunk. With up to 1025 height-map columns, that chunk is the whole surface.
        /// </summary>
        private void ShowOriginalTexture()
        {
            _currentSelectedTexture = SelectedTexture.Raw;
            _currentMaterial = rawMaterial;
            ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = _currentMaterial;
        }

        /// <summary>
        /// 1 to 3 choose the matching pseudocolour material; any other number falls back to Raw. As
        /// with the raw texture, only child 1 is given the material.
        /// </summary>
        private void ShowPseudoTexture(int number)
        {
            _currentSelectedTexture = number switch
            {
                1 => SelectedTexture.Pseudo1,
                2 => SelectedTexture.Pseudo2,
                3 => SelectedTexture.Pseudo3,
                _ => SelectedTexture.Raw,
            };
            _currentMaterial = number switch
            {
                1 => pseudoMaterial1,
                2 => pseudoMaterial2,
                3 => pseudoMaterial3,
                _ => rawMaterial,
            };
            ((GeometryModel3D)_MyModel3DGroup.Children[1]).Material = _currentMaterial;
        }

        /// <summary>
        /// Only a left press starts a drag, and only when the camera can move.
        /// </summary>
        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        { //camera movements
            if (CanMoveCamera)
            {
                if (e.LeftButton != MouseButtonState.Pressed)
                    return;

                mouseDown = true;
                Cursor = Cursors.ScrollAll;
            }
        }

        /// <summary>
        /// Any button release ends the drag and clears the first-move flag.
        /// </summary>
        private void Grid_MouseUp(object sender, MouseButtonEventArgs e)
        { //camera movements
            mouseMoved = false;
            mouseDown = false;
            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// The first move after a press only records the pointer, so rotation does not jump from an
        /// old LastMousePosition. Horizontal motion adds to yaw; vertical motion is inverted so
        /// dragging up raises pitch. Both are in pixels relative to Grid_Viewport3D.
        /// </summary>
        private void Grid_MouseMove(object sender, MouseEventArgs e)
        { //handling the camera rotation
            //the rotation only works the user click on the image itself.
            if (CanMoveCamera)
            {
                if (!mouseDown)
                {
                    return;
                }

                if (!mouseMoved)
                {
                    //grid because we want the rotation to start only when the mouse is on the image section
                    LastMousePosition = Mouse.GetPosition(Grid_Viewport3D);
                    mouseMoved = true;
                    return;
                }
                var delta_x = Mouse.GetPosition(Grid_Viewport3D).X - LastMousePosition.X;
                var delta_y = LastMousePosition.Y - Mouse.GetPosition(Grid_Viewport3D).Y;

                yaw += delta_x;
                pitch += delta_y;

                // Using "false" here forces the rotation to be executed without fancy animation. This improves a LOT performance
                // when moving the mouse over at high speed.
                Rotate(false);
                // Each move is measured from the last one, so yaw and pitch grow by the total
                // distance dragged.
                LastMousePosition = Mouse.GetPosition(Grid_Viewport3D);
            }
        }

        private void Button_CameraZoomOut_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            // A negative amount raises Z by 50 in Zoom, moving the camera away.
            Zoom(-50, true);
        }

        private void Button_CameraZoomIn_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            // A positive amount lowers Z by 50, moving the camera closer, never below 100.
            Zoom(+50, true);
        }

        private void Button_CameraUp_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            // The pan buttons shift the camera 10 units along X or Y over 300 ms. They leave zoom
            // unchanged, since zoom tracks only Z.
            CreateCameraPoint3DAnimation(
                camera,
                camera.Position,
                new Point3D(camera.Position.X, camera.Position.Y - 10, camera.Position.Z),
                300
            );
        }

        private void Button_CameraLeft_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(
                camera,
                camera.Position,
                new Point3D(camera.Position.X + 10, camera.Position.Y, camera.Position.Z),
                300
            );
        }

        private void Button_Right_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(
                camera,
                camera.Position,
                new Point3D(camera.Position.X - 10, camera.Position.Y, camera.Position.Z),
                300
            );
        }

        private void Button_Down_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            CreateCameraPoint3DAnimation(
                camera,
                camera.Position,
                new Point3D(camera.Position.X, camera.Position.Y + 10, camera.Position.Z),
                300
            );
        }

        private void Button_RotateLeft_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            // 30 drag units make a 10-degree roll.
            Roll(+30);
        }

        private void Button_RotateRight_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            Roll(-30);
        }

        private void Grid_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (CanMoveCamera)
            {
                // Integer division of the wheel delta: a 120 notch zooms by 24, and turning the
                // wheel away from the user zooms in.
                Zoom(e.Delta / 5, true);
            }
        }

        /// <summary>
        /// Animates Position from the given start, usually the current value, with a quartic
        /// ease-out. Starting a new animation replaces the one running, so repeated clicks continue
        /// from where the camera is.
        /// </summary>
        private void CreateCameraPoint3DAnimation(
            PerspectiveCamera cam,
            Point3D from,
            Point3D to,
            int duration_ms
        )
        {
            var ease = new QuarticEase { EasingMode = EasingMode.EaseOut }; // hard and heavy at the beginning
            var pointAnimation = new Point3DAnimation();

            // Create point animation
            pointAnimation.From = from;
            pointAnimation.To = to;
            pointAnimation.Duration = TimeSpan.FromMilliseconds(duration_ms);
            pointAnimation.EasingFunction = ease;

            // Apply animation
            cam.BeginAnimation(PerspectiveCamera.PositionProperty, pointAnimation);
        }

        private void Button_ResetViewFront_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            // The reset buttons always animate.
            ResetViewFront(true);
        }

        private void Button_ResetPosition_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            ResetPosition(true);
        }

        private void Button_ResetViewTop_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            ResetViewTop(true);
        }

        private void Button_ResetViewIsometric_Control3DView_Click(object sender, RoutedEventArgs e)
        {
            ResetViewIsometric(true);
        }

        /// <summary>
        /// W comes from the matrix trace and is negated; X, Y and Z are off-diagonal differences
        /// divided by 4W. When 1 plus the trace is 0, W is 0 and these divisions give non-finite
        /// values.
        /// </summary>
        private Quaternion MatrixToQuaternion(Matrix3D mx)
        {
            Quaternion q = new();
            q.W = Math.Sqrt((1 + mx.M11 + mx.M22 + mx.M33) / 2) * -1;
            q.X = (mx.M32 - mx.M23) / (q.W * 4);
            q.Y = (mx.M13 - mx.M31) / (q.W * 4);
            q.Z = (mx.M21 - mx.M12) / (q.W * 4);

            return q;
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ButtonAmbientLight_Click(object sender, RoutedEventArgs e)
        {
            // Replaces child 0, the light, with a white ambient light.
            _MyModel3DGroup.Children[0] = new AmbientLight(Colors.White);
        }

        private void ButtonDirectionalLight_Click(object sender, RoutedEventArgs e)
        {
            // Puts a white point light at (W, W, 5W) in model units, where W is the height-map
            // width: (320, 320, 1600) for a 320-wide map. It needs a model already built, since it
            // reads hmg.
            _MyModel3DGroup.Children[0] = new PointLight(
                Colors.White,
                new Point3D(hmg.Width, hmg.Width, hmg.Width * 5)
            );
        }

        private void ButtonPseudoColorGradient2_Click(object sender, RoutedEventArgs e)
        {
            ShowPseudoTexture(2);
        }

        private void ButtonPseudoColorGradient1_Click(object sender, RoutedEventArgs e)
        {
            // The texture buttons only choose which prebuilt material is shown; nothing is
            // regenerated.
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

        /// <summary>
        /// Any mouse button grabs the ROI rectangle. The grab point is stored in the rectangle's
        /// own coordinates.
        /// </summary>
        private void Rectangle_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Rectangle r)
                return;

            _clickedRectangle = r;
            _clickOriginRectangle = e.GetPosition(r);
        }

        private void Rectangle_MouseMove(object sender, MouseEventArgs e)
        {
            if (_clickedRectangle is null)
                return;

            if (sender is not Rectangle r)
                return;

            // The pointer's position relative to the rectangle, minus the grab point, is the
            // distance moved since the grab. It is passed to OffsetOrigin; origin changes reach
            // the rebuild through _Roi_OriginPointChanged.
            var left = e.GetPosition(r).X - _clickOriginRectangle.X;
            var top = e.GetPosition(r).Y - _clickOriginRectangle.Y;
            Roi!.OffsetOrigin((float)left, (float)top);
        }

        private void Rectangle_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is not Rectangle r)
                return;
            // Releasing the button ends the drag.
            _clickedRectangle = null;
        }

        private void Rectangle_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is not Rectangle r)
                return;
            // Leaving the rectangle also ends the drag, so a pointer that moves out of it stops
            // moving the ROI until it grabs again.
            _clickedRectangle = null;
        }
    }
}
