/*
 * Renders a mannequin model in a 3D viewport so the user can pick body regions as measure points.
 * On Loaded it builds one Model3DGroup, adds three directional lights and a camera, subscribes to
 * the view model's MeasurePointSelectionChanged, loads the OBJ model for the gender, and applies
 * any preselected points. Each mesh is wrapped in a CKGeometricModel keyed by mesh name, and
 * _meshNames maps hit-tested meshes back to that key. With no button down the mouse highlights
 * selectable meshes; with a button down, horizontal drag rotates the camera about the vertical
 * axis; release over a selectable mesh toggles it and sends the full selection to the view model.
 * Selections arriving through MeasurePointSelectionChanged are mirrored back onto the meshes, and
 * the nine light properties rebuild the lights whenever one changes.
 */
#region Using Directives

using JALDATIX.IP.Controls.Wpf.Markers3D;
using JALDATIX.Standard.Extensions;
using JALDATIX.Standard.Wrapper;
using JALDATIX.Wpf.UI.Handy.Mvx.Windows;
using LoadObj;
using Mvx.Wpf.Attributes;
using CALLAREL.DataModel.Definitions;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.ViewModels;
using CALLAREL.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;

#endregion

namespace CALLAREL.Wpf.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SelectMeasurePointsDialogView.xaml
    /// </summary>
    [DialogWindow(Title = nameof(UILabel.SelectMeasurePointsDialogView_Title),
                  ViewModel = typeof(SelectMeasurePointsDialogViewModel),
                  Parameter = typeof(SelectMeasurePointsDialogVMParameters),
                  SizeToContent = SizeToContent.WidthAndHeight,
                  ResizeMode = ResizeMode.NoResize,
                  Height = 350,
                  Width = 400)]
    public partial class SelectMeasurePointsDialogView : HandyMvxDialogWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Root content of the viewport's visual. It holds both the lights and the mesh models:
        /// LoadModel removes every child that is not a Light, while HandleLightChange removes only
        /// the three lights it tracks.
        /// </summary>
        Model3DGroup _mainGroup;

        /// <summary>
        /// References to the current lights, kept so HandleLightChange can remove exactly these
        /// before adding replacements.
        /// </summary>
        Model3D _light1;
        Model3D _light2;
        Model3D _light3;

        PerspectiveCamera _camera;
        SphericalCameraController _cameraController;

        /// <summary>
        /// Keyed by the mesh instance, which is what a hit test returns as MeshHit. The value is
        /// the name used as key in _cKGeometricModels.
        /// </summary>
        Dictionary<MeshGeometry3D, string> _meshNames;

        /// <summary>
        /// Built in LoadModel and handed to every CKGeometricModel. Every model starts with
        /// _deselectedMaterial.
        /// </summary>
        MaterialGroup _selectedMaterial;
        MaterialGroup _deselectedMaterial;
        MaterialGroup _highlightMaterial;

        MaterialGroup _selectedHighlightMaterial;

        /// <summary>
        /// Keyed by the loader's mesh names. Dictionary.Add throws if the same name appears twice.
        /// </summary>
        Dictionary<string, CKGeometricModel> _cKGeometricModels;

        SelectMeasurePointsDialogViewModel _viewModel;

        /// <summary>
        /// _mouseDown is set by any button press and cleared on release. _mouseMoved marks that the
        /// first move of a drag has already recorded a baseline position.
        /// </summary>
        bool _mouseDown;
        bool _mouseMoved;

        Point _lastMousePosition;

        /// <summary>
        /// Accumulated horizontal drag in pixels. Rotate turns it into an angle of _yaw / 3
        /// degrees.
        /// </summary>
        double _yaw;

        QuaternionRotation3D _q3d_theta_old;

        /// <summary>
        /// Backing fields for the three light direction vectors. Loaded writes these directly, so
        /// it triggers one light rebuild instead of nine.
        /// </summary>
        double _Light1X;
        double _Light1Y;
        double _Light1Z;
        double _Light2X;
        double _Light2Y;
        double _Light2Z;
        double _Light3X;
        double _Light3Y;
        double _Light3Z;

        public event PropertyChangedEventHandler? PropertyChanged;

        #region Properties

        /// <summary>
        /// Each light setter raises PropertyChanged and then rebuilds all three lights. Because
        /// HandleLightChange adds to _mainGroup, the setters need Loaded to have run first.
        /// </summary>
        public double Light1X
        {
            get => _Light1X;
            set
            {
                _Light1X = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light1X)));
                HandleLightChange();
            }
        }

        public double Light1Y
        {
            get => _Light1Y;
            set
            {
                _Light1Y = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light1Y)));
                HandleLightChange();
            }
        }

        public double Light1Z
        {
            get => _Light1Z;
            set
            {
                _Light1Z = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light1Z)));
                HandleLightChange();
            }
        }

        public double Light2X
        {
            get => _Light2X;
            set
            {
                _Light2X = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light2X)));
                HandleLightChange();
            }
        }

        public double Light2Y
        {
            get => _Light2Y;
            set
            {
                _Light2Y = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light2Y)));
                HandleLightChange();
            }
        }

        public double Light2Z
        {
            get => _Light2Z;
            set
            {
                _Light2Z = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light2Z)));
                HandleLightChange();
            }
        }

        public double Light3X
        {
            get => _Light3X;
            set
            {
                _Light3X = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light3X)));
                HandleLightChange();
            }
        }

        public double Light3Y
        {
            get => _Light3Y;
            set
            {
                _Light3Y = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light3Y)));
                HandleLightChange();
            }
        }

        public double Light3Z
        {
            get => _Light3Z;
            set
            {
                _Light3Z = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Light3Z)));
                HandleLightChange();
            }
        }

        #endregion Properties

        /// <summary>
        /// Handlers are attached here, but the scene is built in Loaded, once mainViewport exists
        /// and ViewModel is available.
        /// </summary>
        public SelectMeasurePointsDialogView()
        {
            Loaded += SelectMeasurePointsDialogView_Loaded;
            Unloaded += SelectMeasurePointsDialogView_Unloaded;

            InitializeComponent();
        }

        /// <summary>
        /// _viewModel is only set when ViewModel had the expected type, hence the null check before
        /// unsubscribing.
        /// </summary>
        private void SelectMeasurePointsDialogView_Unloaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
                _viewModel.MeasurePointSelectionChanged -= _viewModel_MeasurePointSelectionChanged;
        }

        /// <summary>
        /// Order matters here: _mainGroup must exist before HandleLightChange adds lights. The
        /// lights are added before LoadModel, which keeps Light children. _cKGeometricModels must
        /// exist before LoadModel clears it.
        /// </summary>
        private void SelectMeasurePointsDialogView_Loaded(object sender, RoutedEventArgs e)
        {
            //
            // ADD LIGHTS AND CAMERA
            //
            ModelVisual3D modelVisual;
            modelVisual = new ModelVisual3D();

            _mainGroup = new Model3DGroup();
            modelVisual.Content = _mainGroup;
            mainViewport.Children.Add(modelVisual);

            _Light1X = -5D;
            _Light1Y = -1D;
            _Light1Z = -8D;

            _Light2X = 8D;
            _Light2Y = 0D;
            _Light2Z = -2D;

            _Light3X = -2D;
            _Light3Y = 2D;
            _Light3Z = 10D;

            HandleLightChange();
            DefineCamera(mainViewport);

            _cKGeometricModels = new Dictionary<string, CKGeometricModel>();

            // If ViewModel is not this type, no model is loaded and no selection handler is
            // attached.
            if (ViewModel is SelectMeasurePointsDialogViewModel model)
            {
                _viewModel = model;

                _viewModel.MeasurePointSelectionChanged += _viewModel_MeasurePointSelectionChanged;

                // Undefined falls back to the female model; any other unlisted value loads
                // nothing. The strings are resource names handed to ObjLoader.
                switch (_viewModel.Parameters.Gender)
                {
                    case Gender.Female:
                        LoadModel("CALLAREL.Wpf.Resources.Models.mannequin_female.obj");
                        break;
                    case Gender.Male:
                        LoadModel("CALLAREL.Wpf.Resources.Models.mannequin_male.obj");
                        break;
                    case Gender.Undefined:
                        LoadModel("CALLAREL.Wpf.Resources.Models.mannequin_female.obj");
                        break;
                    default:
                        break;
                }

                // Applied after LoadModel so that the meshes already exist when the selection is
                // mirrored onto them.
                var preselectedPoints = _viewModel.Parameters.PreselectedMeasurePoints;

                if (preselectedPoints != null && preselectedPoints.Any())
                {
                    _viewModel.SelectMeasurePoints(preselectedPoints);
                }
            }
        }

        /// <summary>
        /// Mirrors the view model's selection onto the meshes. Hit is only called where a mesh's
        /// state differs from the list, because Hit is used here as a toggle. Meshes whose name
        /// maps to Undefined become selected only if the list contains Undefined.
        /// </summary>
        private void _viewModel_MeasurePointSelectionChanged(object? sender, IEnumerable<PhysicalMeasurePoint> e)
        {
            foreach (var item in _cKGeometricModels)
            {
                if (e.Any(x => x.Equals(NameToPhysicalMeasurePoint(item.Value.Name))))
                {
                    if (!item.Value.IsSelected)
                        item.Value.Hit();
                }
                else
                {
                    if (item.Value.IsSelected)
                        item.Value.Hit();
                }
            }
        }

        /// <summary>
        /// Builds the four state materials and removes earlier meshes while keeping the lights. It
        /// then loads the OBJ scaled into a fixed box and adds one GeometryModel3D per mesh,
        /// registering each in _cKGeometricModels and _meshNames.
        /// </summary>
        private void LoadModel(string modelFile)
        {
            var baseColor = (Color)ColorConverter.ConvertFromString("#dfdfdf");
            var diffuseColor = (Color)ColorConverter.ConvertFromString("#cdcdcd");
            var selectedDiffuseColor = (Color)ColorConverter.ConvertFromString("#aaccd9");
            var highlightDiffuseColor = (Color)ColorConverter.ConvertFromString("#95c0d0");

            var diffuseVal = new SolidColorBrush(baseColor);
            var specularVal = new SolidColorBrush(baseColor) { Opacity = 0.3 };

            var diffuseValColor = new SolidColorBrush(diffuseColor);
            var specularValColor = new SolidColorBrush(diffuseColor) { Opacity = 0.3 };

            var selectedDiffuseValColor = new SolidColorBrush(selectedDiffuseColor);
            var selectedSpecularValColor = new SolidColorBrush(selectedDiffuseColor);

            var highlightDiffuseValColor = new SolidColorBrush(highlightDiffuseColor);
            var highlightSpecularValColor = new SolidColorBrush(highlightDiffuseColor);


            // These define the lighting characteristics of the geometry.
            var diffuse1 = new DiffuseMaterial(diffuseValColor);
            // All four materials use specular power 80. The two built from base and diffuse
            // colours have brushes at 0.3 opacity; the selected and highlight speculars keep full
            // opacity.
            var specular1 = new SpecularMaterial(
                specularValColor,
                80);

            var diffuse2 = new DiffuseMaterial(selectedDiffuseValColor);
            var specular2 = new SpecularMaterial(
                selectedSpecularValColor,
                80);

            var diffuse3 = new DiffuseMaterial(highlightDiffuseValColor);
            var specular3 = new SpecularMaterial(
                highlightSpecularValColor,
                80);

            var diffuse4 = new DiffuseMaterial(diffuseVal);
            var specular4 = new SpecularMaterial(
                specularVal,
                80);

            // Mapping: _highlightMaterial uses the diffuseColor brushes, _selectedMaterial the
            // selected colour, _selectedHighlightMaterial the highlight colour, and
            // _deselectedMaterial the base colour.
            _highlightMaterial = new MaterialGroup();
            _selectedMaterial = new MaterialGroup();
            _selectedHighlightMaterial = new MaterialGroup();
            _deselectedMaterial = new MaterialGroup();

            _highlightMaterial.Children.Add(diffuse1);
            _highlightMaterial.Children.Add(specular1);

            _selectedMaterial.Children.Add(diffuse2);
            _selectedMaterial.Children.Add(specular2);

            _selectedHighlightMaterial.Children.Add(diffuse3);
            _selectedHighlightMaterial.Children.Add(specular3);

            _deselectedMaterial.Children.Add(diffuse4);
            _deselectedMaterial.Children.Add(specular4);

            _cKGeometricModels.Clear();

            // Iterates backwards so RemoveAt does not shift indices that are still to be visited.
            for (var i = _mainGroup.Children.Count - 1; i >= 0; i--)
            {
                if (_mainGroup.Children[i] is not Light)
                {
                    _mainGroup.Children.RemoveAt(i);
                }
            }

            //Create an Object Loader and load the obj file.
            var loader = new ObjLoader(modelFile);
            // load the models
            loader.FitToBox(new Rect3D(-4, -4, -4, 8, 8, 8));
            // The fit box starts at (-4,-4,-4) with size 8, so the model spans -4..4 on each axis,
            // around the origin the camera looks at from z = 13.
            _meshNames = new Dictionary<MeshGeometry3D, string>();

            var nVertices = 0;
            var nTriangles = 0;

            for (int i = 0; i < loader.Meshes.Count; i++)
            {
                nVertices += loader.Meshes[i].Positions.Count;
                // TriangleIndices holds three entries per triangle, so this sums index entries
                // rather than triangles.
                nTriangles += loader.Meshes[i].TriangleIndices.Count;

                var mesh = loader.Meshes[i];

                // Meshes, MaterialNames and MeshNames are read as parallel lists sharing index i.
                string objectMaterial = loader.MaterialNames[i];
                MaterialGroup mGroup;

                if (loader.MtlMaterials.ContainsKey(objectMaterial))
                {
                    mGroup = loader.MtlMaterials[objectMaterial].MatGroup;
                }
                else
                {
                    mGroup = new MaterialGroup();
                    mGroup.Children.Add(_deselectedMaterial);
                }

                var gm = MeshExtensions.MakeModel(mesh, mGroup);

                // Whichever group was chosen above, Material is set to _deselectedMaterial here,
                // so every mesh starts in the deselected look.
                gm.Material = _deselectedMaterial;

                _cKGeometricModels.Add(loader.MeshNames[i], new CKGeometricModel(gm, loader.MeshNames[i], _selectedMaterial, _highlightMaterial, _selectedHighlightMaterial));

                _mainGroup.Children.Add(gm);
                _meshNames.Add(mesh, loader.MeshNames[i]);

            }
        }

        /// <summary>
        /// Adds the same offset to each channel and clamps the result to 0..255. For example, (250,
        /// 10, 128) with +10 gives (255, 20, 138). A negative offset darkens, clamping at 0.
        /// </summary>
        private Color BrightenColor(Color color, int brighten)
        {

            int r = color.R + brighten;
            if (r > 255) r = 255;
            if (r < 0) r = 0;

            int g = color.G + brighten;
            if (g > 255) g = 255;
            if (g < 0) g = 0;

            int b = color.B + brighten;
            if (b > 255) b = 255;
            if (b < 0) b = 0;

            return Color.FromRgb((byte)r, (byte)g, (byte)b);
        }

        /// <summary>
        /// Defines the camera used to view the 3D object.
        /// </summary>
        private void DefineCamera(Viewport3D viewport)
        {
            _camera = new PerspectiveCamera();
            // Vertical field of view in degrees.
            _camera.FieldOfView = 30;
            _camera.Transform = new Transform3DGroup();

            _cameraController = new SphericalCameraController(_camera, viewport, this, MainGrid, MainGrid);

            // Starts the camera on the positive z axis, 13 units from the origin.
            _cameraController.CartesianCoordinates = new Point3D(0, 0, 13);
        }


        private PhysicalMeasurePoint GetPhysicalMeasurePoint(CKGeometricModel cKGeometryModel)
        {
            return NameToPhysicalMeasurePoint(cKGeometryModel.Name);

        }

        /// <summary>
        /// The first matching key wins, so order matters for names that contain several keys. The
        /// match is case-sensitive, unlike the OrdinalIgnoreCase checks in the mouse handlers.
        /// Names that match nothing give Undefined.
        /// </summary>
        private PhysicalMeasurePoint NameToPhysicalMeasurePoint(string name)
        {
            // Example: a name containing both "chest" and "arms" maps to Chest, because chest is
            // tested first.
            if (name.Contains("hair")) return PhysicalMeasurePoint.HairScalp;
            if (name.Contains("forehead")) return PhysicalMeasurePoint.Forehead;
            if (name.Contains("face")) return PhysicalMeasurePoint.Face;
            if (name.Contains("neckdecollete")) return PhysicalMeasurePoint.NeckDecollete;
            if (name.Contains("chest")) return PhysicalMeasurePoint.Chest;
            if (name.Contains("back")) return PhysicalMeasurePoint.Back;
            if (name.Contains("arms")) return PhysicalMeasurePoint.Arms;
            if (name.Contains("hands")) return PhysicalMeasurePoint.Hands;
            if (name.Contains("legs")) return PhysicalMeasurePoint.Legs;
            if (name.Contains("feet")) return PhysicalMeasurePoint.Feet;
            return PhysicalMeasurePoint.Undefined;
        }


        /// <summary>
        /// Mouse down event handler.
        /// </summary>
        private void MainGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button enters drag mode; MouseMove then rotates instead of
            // hover-highlighting.
            _mouseDown = true;

            Cursor = System.Windows.Input.Cursors.ScrollWE;
        }

        /// <summary>
        /// Mouse move event handler.
        /// </summary>
        private void MainGrid_MouseMove(object sender, MouseEventArgs e)
        {
            // Highlight model on hover
            if (_mouseDown == false)
            {
                // Hover path. Only a RayMeshGeometry3DHitTestResult, which is a hit on a mesh, is
                // treated as a model under the cursor.
                var point = e.GetPosition(mainViewport);
                var hitResult = VisualTreeHelper.HitTest(mainViewport, point);

                var rayMeshGeometry3DHitTestResult = hitResult as RayMeshGeometry3DHitTestResult;

                if (rayMeshGeometry3DHitTestResult != null)
                {
                    var hitName = _meshNames[rayMeshGeometry3DHitTestResult.MeshHit];

                    var ckModel = _cKGeometricModels[hitName];

                    if (ckModel != null)
                    {
                        // Clears every highlight first, so that at most the hovered mesh stays
                        // highlighted.
                        foreach (var item in _meshNames)
                        {
                            var ckMod = _cKGeometricModels[item.Value];
                            if (ckMod != null)
                                ckMod.ResetHighlight();
                        }

                        // A mesh is selectable when its name contains the text of a selectable
                        // point's WrappedValue, ignoring case. The whole enum text must appear: a
                        // mesh mapped to HairScalp by "hair" is only selectable if its name also
                        // contains "hairscalp".
                        if (_viewModel.SelectableMeasurePoints.Any(x => ckModel.Name.Contains(x.WrappedValue.ToString(), StringComparison.OrdinalIgnoreCase)))
                        {
                            ckModel.Highlight();
                            Cursor = System.Windows.Input.Cursors.Hand;
                        }
                        else
                        {
                            Cursor = System.Windows.Input.Cursors.Arrow;
                        }
                    }
                }
                else
                {
                    // Nothing under the cursor: all highlights are cleared and the arrow cursor is
                    // restored.
                    foreach (var item in _meshNames)
                    {
                        var ckMod = _cKGeometricModels[item.Value];
                        if (ckMod != null)
                        {
                            ckMod.ResetHighlight();
                            Cursor = System.Windows.Input.Cursors.Arrow;
                        }
                    }
                }

                _lastMousePosition = Mouse.GetPosition(mainViewport);
                return;
            }

            // The first move of a drag only records a baseline and does not rotate.
            if (!_mouseMoved)
            {
                _lastMousePosition = Mouse.GetPosition(mainViewport);
                _mouseMoved = true;

                return;
            }

            // Only horizontal movement is used; vertical drag has no effect.
            var delta_x = Mouse.GetPosition(mainViewport).X - _lastMousePosition.X;

            _yaw += delta_x;

            Rotate();

            _lastMousePosition = Mouse.GetPosition(mainViewport);
        }

        /// <summary>
        /// Sets an absolute rotation from the accumulated _yaw rather than adding a step. For
        /// example, a 60-pixel drag to the right gives _yaw 60, which is a 20° rotation about -Y
        /// (the Quaternion constructor takes degrees).
        /// </summary>
        private void Rotate()
        {
            double alpha = _yaw / 3;

            Vector3D axis = new Vector3D(0, 1, 0);

            // A fresh group with a single rotation replaces the old transform, so earlier
            // rotations do not compound.
            _camera.Transform = new Transform3DGroup();

            Transform3DGroup group = _camera.Transform as Transform3DGroup;

            QuaternionRotation3D q3d_theta = new QuaternionRotation3D(new Quaternion(-axis, alpha));

            RotateTransform3D t3d_theta = new RotateTransform3D(q3d_theta);

            group.Children.Clear();

            group.Children.Add(t3d_theta);

            _q3d_theta_old = q3d_theta;
        }

        /// <summary>
        /// Mouse up event handler.
        /// </summary>
        private void MainGrid_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Release ends the drag and also acts as a click, so releasing over a selectable mesh
            // toggles it even after a rotation.
            _mouseMoved = false;
            _mouseDown = false;
            Cursor = System.Windows.Input.Cursors.Arrow;

            var point = e.GetPosition(mainViewport);
            var hitResult = VisualTreeHelper.HitTest(mainViewport, point);

            var rayMeshGeometry3DHitTestResult = hitResult as RayMeshGeometry3DHitTestResult;

            if (rayMeshGeometry3DHitTestResult != null)
            {
                var gm = rayMeshGeometry3DHitTestResult.ModelHit as GeometryModel3D;
                var hitName = _meshNames[rayMeshGeometry3DHitTestResult.MeshHit];

                var ckModel = _cKGeometricModels[hitName];
                if (ckModel != null)
                {
                    // Uses the same selectable test as hover. After Hit toggles the mesh,
                    // UpdateResults sends the whole current selection to the view model.
                    if (_viewModel.SelectableMeasurePoints.Any(x => ckModel.Name.Contains(x.WrappedValue.ToString(), StringComparison.OrdinalIgnoreCase)))
                    {
                        ckModel.Hit();
                        UpdateResults();
                    }
                }

            }
        }

        /// <summary>
        /// Adds two bright directional lights to the given group, shining along (-5,5,0) and
        /// (5,5,0).
        /// </summary>
        private void DefineLights(Model3DGroup group)
        {
            Color dark = Color.FromArgb(255, 96, 96, 96);
            Color mid = Color.FromArgb(255, 128, 128, 128);
            Color bright = Color.FromArgb(255, 222, 222, 222);
            Color l1BrighstSpot = Colors.White;

            group.Children.Add(new DirectionalLight(bright, new Vector3D(-5, 5, 0)));
            group.Children.Add(new DirectionalLight(bright, new Vector3D(5, 5, 0)));
        }

        private void BasicButton_Click(object sender, RoutedEventArgs e)
        {
            // Hands the current selection over through the view model's Accept.
            _viewModel.Accept();
        }
        /// <summary>
        /// Lists one entry per selected mesh. Several meshes with the same key add that point more
        /// than once, and unmatched names add Undefined.
        /// </summary>
        private void UpdateResults()
        {
            List<PhysicalMeasurePoint> selectedMesPoints = new List<PhysicalMeasurePoint>();
            foreach (var item in _cKGeometricModels)
            {
                if (item.Value.IsSelected)
                {
                    selectedMesPoints.Add(GetPhysicalMeasurePoint(item.Value));
                }
            }

            _viewModel.SelectMeasurePoints(selectedMesPoints);
        }

        /// <summary>
        /// Removes the previous three lights by reference, then adds three white directional lights
        /// built from the current coordinates. For example, light 1 defaults to direction
        /// (-5,-1,-8). _mainGroup must already exist, because the new lights are added to it.
        /// </summary>
        private void HandleLightChange()
        {
            Color dark = Color.FromArgb(255, 96, 96, 96);
            Color mid = Color.FromArgb(255, 128, 128, 128);
            Color bright = Color.FromArgb(255, 200, 200, 200);
            Color l1BrighstSpot = Colors.White;


            if (_light1 != null)
                _mainGroup.Children.Remove(_light1);
            if (_light2 != null)
                _mainGroup.Children.Remove(_light2);
            if (_light3 != null)
                _mainGroup.Children.Remove(_light3);

            _light1 = new DirectionalLight(l1BrighstSpot, new Vector3D(Light1X, Light1Y, Light1Z));
            _light2 = new DirectionalLight(l1BrighstSpot, new Vector3D(Light2X, Light2Y, Light2Z));
            _light3 = new DirectionalLight(l1BrighstSpot, new Vector3D(Light3X, Light3Y, Light3Z));

            _mainGroup.Children.Add(_light1);
            _mainGroup.Children.Add(_light2);
            _mainGroup.Children.Add(_light3);
        }
    }
}
