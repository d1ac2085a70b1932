/*
 * Shows a body drawing for one measure point's site and places a marker over that site, with the
 * drawing and the offsets chosen by site and by gender. A change to MeasurePoint or Gender runs
 * the Change methods. These resolve the site through GetMeasurePointForVisualization and store the
 * results in ImageSourcePath, IndicatorMargin and IndicatorVisibility. Each of those three
 * properties raises PropertyChanged only when its value actually differs. The constructor reads
 * the current customer's gender from the MvvmCross container and computes all three values once,
 * because the null MeasurePoint default never fires the callback.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using CALLAREL.DataModel.Definitions.Enums;
using CALLAREL.Standard.ViewModels.Serializables.MeasurePoint;
using MvvmCross;
using CALLAREL.Standard.Inventories;

namespace CALLAREL.Wpf.Controls
{
    public partial class MeasurePointVisualizationControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Per-side tolerance used by IsThicknessEqual. When every side changes by less than this
        /// amount, the margin counts as unchanged and no notification is raised.
        /// </summary>
        const double _indicatorMarginTolerance = 0.1;

        private string _ImageSourcePath;
        public new event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Holds a pack URI into this assembly's Resources/Images folder, an empty string for an
        /// unlisted site, or null when the gender has no drawings.
        /// </summary>
        public string ImageSourcePath
        {
            get
            {
                return _ImageSourcePath;
            }
            set
            {
                // The static string.Equals does an ordinal comparison and accepts null on either
                // side, so assigning null over null raises nothing.
                if (!string.Equals(value, ImageSourcePath))
                {
                    _ImageSourcePath = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(ImageSourcePath)));
                }
            }
        }

        private Thickness _IndicatorMargin;
        public Thickness IndicatorMargin
        {
            get
            {
                return _IndicatorMargin;
            }
            set
            {
                // Compares within a tolerance rather than exactly, as IsThicknessEqual defines.
                if (!IsThicknessEqual(IndicatorMargin, value))
                {
                    _IndicatorMargin = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IndicatorMargin)));
                }
            }
        }

        private Visibility _IndicatorVisibility;
        public Visibility IndicatorVisibility
        {
            get
            {
                return _IndicatorVisibility;
            }
            set
            {
                // The backing field starts at Visibility.Visible, the enum's zero value, so a
                // first assignment of Visible raises no event.
                if (!value.Equals(IndicatorVisibility))
                {
                    _IndicatorVisibility = value;
                    this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IndicatorVisibility)));
                }
            }
        }

        /// <summary>
        /// Each new MeasurePoint object recomputes the drawing, the margin and the visibility.
        /// Property changes inside the same view model object do not reach this callback.
        /// </summary>
        public static readonly DependencyProperty MeasurePointProperty = DependencyProperty.Register("MeasurePoint", typeof(IMeasurePointViewModel), typeof(MeasurePointVisualizationControl), new FrameworkPropertyMetadata(null, new PropertyChangedCallback(MeasurePointPropertyChangedCallback)));
        public IMeasurePointViewModel MeasurePoint
        {
            get { return (IMeasurePointViewModel)GetValue(MeasurePointProperty); }
            set { SetValue(MeasurePointProperty, value); }
        }

        /// <summary>
        /// The default Undefined uses the same drawings and marker offsets as Female. The
        /// constructor replaces it with the current customer's gender when one is set.
        /// </summary>
        public static readonly DependencyProperty GenderProperty = DependencyProperty.Register("Gender", typeof(Gender), typeof(MeasurePointVisualizationControl), new FrameworkPropertyMetadata(Gender.Undefined, new PropertyChangedCallback(GenderPropertyChangedCallback)));
        public Gender Gender{
            get { return (Gender)GetValue(GenderProperty); }
            set { SetValue(GenderProperty, value); }
        }
        /// <summary>
        /// Resolving AnalysisSessionInventory needs the MvvmCross IoC container to be set up before
        /// this control is built. Setting Gender here fires its callback whenever the customer's
        /// gender differs from Undefined.
        /// </summary>
        public MeasurePointVisualizationControl()
        {
            var analysisSessionInventory = MvvmCross.Mvx.IoCProvider.Resolve<AnalysisSessionInventory>();
            if (analysisSessionInventory.CurrentCustomer != null)
            {
                // This runs before InitializeComponent. The callbacks it triggers only compute and
                // store values and touch no named elements.
                Gender = analysisSessionInventory.CurrentCustomer.Gender;
            }
            
            // Initialize previously computed values
            IndicatorMargin = new Thickness(0);
            // All three values are computed explicitly because MeasurePoint still holds its null
            // default and its callback has not fired. With no point set, the site used is the
            // enum's default value.
            ChangeImageSourcePath();
            ChangeIndicatorMargin();
            ChangeIndicatorVisibility();

            InitializeComponent();
        }

        private static void MeasurePointPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurePointVisualizationControl control)
            {
                control.OnMeasurePointPropertyChanged();
            }
        }

        private static void GenderPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is MeasurePointVisualizationControl control)
            {
                control.OnGenderPropertyChanged();
            }
        }
        protected void OnMeasurePointPropertyChanged()
        {
            ChangeImageSourcePath();
            ChangeIndicatorMargin();
            ChangeIndicatorVisibility();
        }
        /// <summary>
        /// Visibility is not recomputed here because GetIndicatorVisibility ignores gender.
        /// </summary>
        protected void OnGenderPropertyChanged()
        {
            ChangeImageSourcePath();
            ChangeIndicatorMargin();
        }

        /// <summary>
        /// The three Change methods each recompute from the current MeasurePoint and Gender, so
        /// their relative call order does not affect the results.
        /// </summary>
        private void ChangeImageSourcePath()
        {
            ImageSourcePath = GetImageSourcePath(GetMeasurePointForVisualization(), Gender);
        }
        private void ChangeIndicatorMargin()
        {
            IndicatorMargin = GetIndicatorMargin(GetMeasurePointForVisualization(), Gender);
        }
        private void ChangeIndicatorVisibility()
        {
            IndicatorVisibility = GetIndicatorVisibility(GetMeasurePointForVisualization());
        }

        // Logic for computing the values goes here

        private PhysicalMeasurePoint GetMeasurePointForVisualization()
        {
            // When VisualMeasurePoint has a value, it takes precedence over PhysicalMeasurePoint
            // for the drawing, the marker and the visibility alike.
            if (MeasurePoint != null)
            {

                if (MeasurePoint.VisualMeasurePoint != null)
                {
                    return MeasurePoint.VisualMeasurePoint.Value;
                }
                else
                {
                    return MeasurePoint.PhysicalMeasurePoint;
                }
            }
            else
            {
                // With no MeasurePoint, the result is the enum's default value, which then goes
                // through the same lookups as any other site.
                return new PhysicalMeasurePoint();
            }
        }

        /// <summary>
        /// Picks the drawing for the site's body region and the gender. Female and
        /// Undefined share the female set, and only these and Male have drawings. A site
        /// outside the switch below yields an empty path.
        /// </summary>
        private string GetImageSourcePath(PhysicalMeasurePoint measurePoint, Gender gender)
        {
            // All five paths stay null for a gender other than Female, Undefined or Male. In that
            // case a listed site returns null, while an unlisted site returns an empty string.
            string facePath = null;
            string chestPath = null;
            string backPath = null;
            string armsPath = null;
            string legsPath = null;

            if (gender == Gender.Female || gender == Gender.Undefined)
            {
                facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_face_front_vector.png";
                backPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_back_vector.png";
                chestPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_chest_vector.png";
                armsPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_arms_vector.png";
                legsPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_legs_vector.png";

                // Profile drawings replace the front face: the left profile for LeftCheek, Chin
                // and NeckDecollete, and the right profile for RightCheek. Temple, Forehead and
                // Face keep the front view.
                if(measurePoint == PhysicalMeasurePoint.LeftCheek || measurePoint == PhysicalMeasurePoint.Chin || measurePoint == PhysicalMeasurePoint.NeckDecollete)
                {
                    facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_face_left_vector.png";
                }

                if(measurePoint == PhysicalMeasurePoint.RightCheek)
                {
                    facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/female_face_right_vector.png";
                }
            }
            else if (gender == Gender.Male)
            {
                facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_face_front_vector.png";
                backPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_back_vector.png";
                chestPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_chest_vector.png";
                armsPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_arms_vector.png";
                legsPath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_legs_vector.png";

                // Same profile choice as in the female branch, using the male drawings.
                if (measurePoint == PhysicalMeasurePoint.LeftCheek || measurePoint == PhysicalMeasurePoint.Chin || measurePoint == PhysicalMeasurePoint.NeckDecollete)
                {
                    facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_face_left_vector.png";
                }

                if (measurePoint == PhysicalMeasurePoint.RightCheek)
                {
                    facePath = "pack://application:,,,/CALLAREL.Wpf;component/Resources/Images/male_face_right_vector.png";
                }
            }

            // Several sites share one drawing: all face sites use facePath, and Chest
            // uses chestPath.
            switch (measurePoint)
            {
                case PhysicalMeasurePoint.Temple:
                    return facePath;
                case PhysicalMeasurePoint.Forehead:
                    return facePath;
                case PhysicalMeasurePoint.Face:
                    return facePath;
                case PhysicalMeasurePoint.LeftCheek:
                    return facePath;
                case PhysicalMeasurePoint.Chin:
                    return facePath;
                case PhysicalMeasurePoint.NeckDecollete:
                    return facePath;
                case PhysicalMeasurePoint.RightCheek:
                    return facePath;
                case PhysicalMeasurePoint.Chest:
                    return chestPath;
                case PhysicalMeasurePoint.Back:
                    return backPath;
                case PhysicalMeasurePoint.Arms:
                    return armsPath;
                // Hands share the arms drawing and Feet share the legs drawing, so only the marker
                // offset tells them apart.
                case PhysicalMeasurePoint.Hands:
                    return armsPath;
                case PhysicalMeasurePoint.Legs:
                    return legsPath;
                case PhysicalMeasurePoint.Feet:
                    return legsPath;
                default:
                    return "";
            }
        }

        /// <summary>
        /// Offsets the marker onto the site in the drawing chosen by GetImageSourcePath. The
        /// numbers only fit that exact image, including the left or right profile, so replacing a
        /// drawing means retuning its entries. A negative side pulls the marker toward that side.
        /// For example, Male NeckDecollete (-20, 0, 0, -20) moves it left and down. Face and
        /// unlisted genders get a zero margin.
        /// </summary>
        private Thickness GetIndicatorMargin(PhysicalMeasurePoint measurePoint, Gender gender)
        {
            // Female and Undefined share one table because they share the female drawings.
            if (gender == Gender.Female || gender == Gender.Undefined)
            {
                switch (measurePoint)
                {
                    // For example, Female Temple (0, -107, 0, 0) pulls the marker up by 107 units,
                    // while Male Temple uses -110 to fit the male face drawing.
                    case PhysicalMeasurePoint.Temple:
                        return new Thickness(0, -107, 0, 0);
                    case PhysicalMeasurePoint.Forehead:
                        return new Thickness(0, -50, 0, 0);
                    case PhysicalMeasurePoint.Chin:
                        return new Thickness(0, -20, -25, 0);
                    case PhysicalMeasurePoint.LeftCheek:
                        return new Thickness(0, -2, -17, 0);
                    case PhysicalMeasurePoint.NeckDecollete:
                        return new Thickness(0, 0, 0, -40);
                    // In this table RightCheek reuses NeckDecollete's offset, even though
                    // RightCheek is drawn on the right profile image and NeckDecollete on the
                    // left.
                    case PhysicalMeasurePoint.RightCheek:
                        return new Thickness(0, 0, 0, -40);
                    case PhysicalMeasurePoint.Chest:
                        return new Thickness(-25, -100, 0, 0);
                    case PhysicalMeasurePoint.Back:
                        return new Thickness(-30, -30, 0, 0);
                    case PhysicalMeasurePoint.Arms:
                        return new Thickness(0, -40, -37, 0);
                    case PhysicalMeasurePoint.Hands:
                        return new Thickness(0, 0, -60, -55);
                    case PhysicalMeasurePoint.Legs:
                        return new Thickness(-10, -30, 0, 0);
                    case PhysicalMeasurePoint.Feet:
                        return new Thickness(-30, 0, 0, -110);
                }
            }
            else if (gender == Gender.Male)
            {
                switch (measurePoint)
                {
                    case PhysicalMeasurePoint.Temple:
                        return new Thickness(0, -110, 0, 0);
                    case PhysicalMeasurePoint.Forehead:
                        return new Thickness(0, -50, 0, 0);
                    case PhysicalMeasurePoint.Chin:
                        return new Thickness(0, -22, -12, 0);
                    case PhysicalMeasurePoint.LeftCheek:
                        return new Thickness(0, -8, 0, 0);
                    case PhysicalMeasurePoint.NeckDecollete:
                        return new Thickness(-20, 0, 0, -20);
                    case PhysicalMeasurePoint.RightCheek:
                        return new Thickness(0, 0, -20, -20);
                    case PhysicalMeasurePoint.Chest:
                        return new Thickness(-35, -100, 0, 0);
                    case PhysicalMeasurePoint.Back:
                        return new Thickness(-35, -50, 0, 0);
                    // The male arm offsets are larger than the female ones, (0, -70, -65, 0)
                    // against (0, -40, -37, 0), because they fit a different image.
                    case PhysicalMeasurePoint.Arms:
                        return new Thickness(0, -70, -65, 0);
                    case PhysicalMeasurePoint.Hands:
                        return new Thickness(0, 0, -70, -50);
                    case PhysicalMeasurePoint.Legs:
                        return new Thickness(-18, -30, 0, 0);
                    case PhysicalMeasurePoint.Feet:
                        return new Thickness(0, 0, 0, -100);
                }
            }
            // Reached for Face, for any site neither switch lists, and for any gender other than
            // Female, Undefined or Male.
            return new Thickness(0);
        }

        /// <summary>
        /// Face gets no marker. Hidden keeps the marker's layout space, unlike
        /// Collapsed, so the drawing does not shift.
        /// </summary>
        private Visibility GetIndicatorVisibility(PhysicalMeasurePoint measurePoint)
        {
            switch (measurePoint)
            {
                case PhysicalMeasurePoint.Face:
                    return Visibility.Hidden;
            }
            return Visibility.Visible;
        }

        private bool IsThicknessEqual(Thickness thickness1, Thickness thickness2)
        {
            // All four sides must differ by strictly less than the tolerance. For example, a top
            // of 0 against -0.05 counts as equal and raises nothing, while 0 against -0.2 does not
            // count as equal and raises PropertyChanged.
            if
                (
                Math.Abs(thickness1.Left - thickness2.Left) < _indicatorMarginTolerance &&
                Math.Abs(thickness1.Top - thickness2.Top) < _indicatorMarginTolerance &&
                Math.Abs(thickness1.Right - thickness2.Right) < _indicatorMarginTolerance &&
                Math.Abs(thickness1.Bottom - thickness2.Bottom) < _indicatorMarginTolerance
                )
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
