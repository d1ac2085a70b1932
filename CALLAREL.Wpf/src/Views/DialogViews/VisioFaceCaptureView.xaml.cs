/*
 * Lets the user drag region-of-interest polygons, and their vertex handles drawn as ellipses,
 * across a capture view. Pressing a polygon stores it and the pointer position relative to it, and
 * each move then shifts all of its points by the change since the last event. Pressing an ellipse
 * stores its vertex and a position relative to ItemsControl_Rois; the ItemsControl's move handler
 * then offsets that vertex in every ROI of the current capture. The private fields hold this drag
 * state, and mouse-up or leave handlers clear it to end a drag.
 */
using CALLAREL.Standard.ViewModels;
using CALLAREL.Standard.ViewModels.Serializables.ROI;
using CALLAREL.Wpf.Views.DialogViews;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CALLAREL.Wpf.Views.DialogViews
{
    public partial class VisioFaceCaptureView : MvvmCross.Platforms.Wpf.Views.MvxWpfView
    {
        /// <summary>
        /// A non-null value means a polygon drag is in progress.
        /// </summary>
        System.Windows.Shapes.Polygon? _clickedPolygon = null;
        System.Windows.Point _clickOriginPolygon;
        System.Windows.Point _clickOriginEllipse;
        System.Windows.Shapes.Ellipse? _clickedEllipse = null;
        /// <summary>
        /// The handle's vertex in ROI coordinates, advanced after each move so the next offset is
        /// applied to the vertex's current position.
        /// </summary>
        System.Drawing.PointF _clickedEllipsePoint;

        public VisioFaceCaptureView()
        {
            InitializeComponent();
        }
        #region PolygonEvents

        private void Polygon_MouseEnter(object sender, MouseEventArgs e)
        {
            // No hover highlight while a vertex handle is being dragged.
            if (sender is Polygon polygon && _clickedEllipse == null)
            {
                polygon.Cursor = Cursors.SizeAll;
                polygon.Opacity = 1;

            }

        }

        private void Polygon_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is Polygon polygon)
            {
               
                    // Leaving the polygon ends its drag, so a pointer that moves outside the shape
                    // stops moving it.
                    _clickedPolygon = null;
                    polygon.Cursor = Cursors.Arrow;
                    polygon.Opacity = 0.7;

            }
        }

        private void Polygon_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is Polygon polygon)
            {
                _clickedPolygon = polygon;
                _clickOriginPolygon = e.GetPosition(polygon);
            }
        }
        private void Polygon_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (sender is Polygon polygon)
            {
                _clickedPolygon = null;
            }
        }

        private void Polygon_MouseMove(object sender, MouseEventArgs e)
        {
            if (_clickedPolygon != null)
            {
                if (sender is Polygon polygon)
                {
                    // The offset is the change since the last event; e.g. an origin of (10,10) and
                    // a pointer at (13,8) give an offset of (3,-2).
                    var offsetX = e.GetPosition(polygon).X - _clickOriginPolygon.X;
                    var offsetY = e.GetPosition(polygon).Y - _clickOriginPolygon.Y;


                    if (_clickedPolygon.DataContext is ROIPolygonViewModel roi)
                    {
                        roi.OffsetPoints((float)offsetX, (float)offsetY);
                    }
                    // Resetting the origin keeps each offset incremental instead of adding up from
                    // the first press.
                    _clickOriginPolygon = e.GetPosition(polygon);
                }
            }
        }

        private void ItemsControl_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _clickedPolygon = null;
            _clickedEllipse = null;
        }

        private void ItemsControl_MouseMove(object sender, MouseEventArgs e)
        {


            if (_clickedEllipse != null)
            {
                // p is the vertex position before this move.
                var p = _clickedEllipsePoint;
                if (sender is System.Windows.Controls.ItemsControl itemsControl)
                {
                    var offsetX = (float)(e.GetPosition(itemsControl).X - _clickOriginEllipse.X);
                    var offsetY = (float)(e.GetPosition(itemsControl).Y - _clickOriginEllipse.Y);
                    if (ViewModel is VisioFaceCaptureViewModel vm)
                    {
                        // Each ROI of the current capture gets the same old point and offset.
                        foreach (var polygon in vm.CurrentCapture.Rois)
                        {

                            polygon.OffsetPoint(p, offsetX, offsetY);

                        }
                    }
                    // The origin is reset so the next move again yields only the new change.
                    _clickOriginEllipse = e.GetPosition(itemsControl);
                    // For example, p = (100,50) with offset (4,-1) gives (104,49), the vertex's
                    // new position after this step.
                    _clickedEllipsePoint = new System.Drawing.PointF(p.X + offsetX, p.Y + offsetY);

                }
            }
        }


        private void ItemsControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the item area ends a vertex drag, but a polygon drag is left as it is.
            _clickedEllipse = null;
        }
        #endregion

        #region EllipseEvents

        private void Ellipse_MouseEnter(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Ellipse ellipse)
            {
                // A margin of minus half the size keeps the enlarged handle centred on the same
                // point.
                ellipse.Width = 70;
                ellipse.Height = 70;
                ellipse.Margin = new Thickness(-35, -35, 0, 0);

            }
        }

        private void Ellipse_MouseLeave(object sender, MouseEventArgs e)
        {
            if (sender is System.Windows.Shapes.Ellipse ellipse)
            {
                // Restores the 50-unit size, again with the half-size margin.
                ellipse.Width = 50;
                ellipse.Height = 50;
                ellipse.Margin = new Thickness(-25, -25, 0, 0);

            }
        }

        private void ItemsControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if(sender is System.Windows.Controls.ItemsControl item) { }


        }

        private void Ellipse_MouseUp(object sender, MouseButtonEventArgs e)
        {
            _clickedEllipse = null;


        }

        private void Ellipse_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender is System.Windows.Shapes.Ellipse ellipse)
            {
                _clickedEllipse = ellipse;

                // Measured relative to ItemsControl_Rois, the same element ItemsControl_MouseMove
                // uses, so the offsets share one coordinate space.
                System.Windows.Point clickedPoint = e.GetPosition(ItemsControl_Rois);
                _clickOriginEllipse = clickedPoint;

                // If the handle's data is not a PointF, the previously stored vertex is kept.
                if (ellipse.DataContext is System.Drawing.PointF point)
                {
                   _clickedEllipsePoint = point;

                }

            }
        }
        #endregion
    }
}
