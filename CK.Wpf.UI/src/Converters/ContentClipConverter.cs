using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace JALDATIX.Wpf.UI.Converters;

/// <summary>
/// Value Converter returns a <see cref="Geometry"/> that can be used as content clip, using control ActualHeight, ActualWidth and CornerRadius
/// </summary>
/// <example>
/// <code XAML>
/// &lt;MultiBinding Converter="{local:ContentClipConverter}" x:Shared="False"&gt;
///     &lt;Binding Path="ActualWidth" RelativeSource="{RelativeSource TemplatedParent}"/&gt;
///     &lt;Binding Path="ActualHeight" RelativeSource="{RelativeSource TemplatedParent}"/&gt;
///     &lt;Binding Path="CornerRadius" RelativeSource="{RelativeSource TemplatedParent}"/&gt;
/// &lt;/MultiBinding&gt;
/// </code>
/// </example>
public class ContentClipConverter : IMultiValueConverter
{
    /// <summary>
    /// Method to convert from source values to target value.
    /// </summary>
    /// <param name="values">source values</param>
    /// <param name="targetType">target type</param>
    /// <param name="parameter">parameter</param>
    /// <param name="culture">culture</param>
    /// <returns></returns>
    public object Convert( object[] values,
                           Type targetType,
                           object parameter,
                           CultureInfo culture )
    {
        // The first branch needs exactly width, height and CornerRadius in that order; other
        // shapes fall to later branches or to UnsetValue.
        if( ( values.Length == 3 ) && ( values[0] is double ) && ( values[1] is double ) && ( values[2] is CornerRadius ) )
        {
            var width = ( double )values[0];
            var height = ( double )values[1];
            var cornerRadius = ( CornerRadius )values[2];

            // A zero or negative size yields an empty clip rather than a degenerate figure.
            if( ( width < double.Epsilon ) || ( height < double.Epsilon ) )
            {
                return Geometry.Empty;
            }

            var geometry = new StreamGeometry();
            var rect = new Rect( 0, 0, width, height );

            // The figure runs clockwise from the left edge below the top-left corner; each ArcTo
            // ends where the next edge starts, so the order of corners must stay as it is.
            using( var context = geometry.Open() )
            {
                //Start at Before TopLeft after Top-Left Corner
                context.BeginFigure( rect.TopLeft + ( new Vector( 0, cornerRadius.TopLeft ) ), true, true );

                //Draw to TopLeft Corner Radius
                context.ArcTo( new Point( rect.TopLeft.X + cornerRadius.TopLeft, rect.TopLeft.Y ), new Size( cornerRadius.TopLeft, cornerRadius.TopLeft ), 90, false, SweepDirection.Clockwise, false, true );
                //Draw to TopRigth Before Corner Radius
                context.LineTo( rect.TopRight - ( new Vector( cornerRadius.TopRight, 0 ) ), isStroked: false, isSmoothJoin: true );
                //Draw to TopRight Corner Radius
                context.ArcTo( new Point( rect.TopRight.X, rect.TopRight.Y + cornerRadius.TopRight ), new Size( cornerRadius.TopRight, cornerRadius.TopRight ), 90, false, SweepDirection.Clockwise, false, true );
                //Draw to BottomRigth Before Corner Radius
                context.LineTo( rect.BottomRight - ( new Vector( 0, cornerRadius.BottomRight ) ), isStroked: false, isSmoothJoin: true );
                //Draw to BottomRight Corner Radius
                context.ArcTo( new Point( rect.BottomRight.X - cornerRadius.BottomRight, rect.BottomRight.Y ), new Size( cornerRadius.BottomRight, cornerRadius.BottomRight ), 90, false, SweepDirection.Clockwise, false, true );
                //Draw to BottomLeft Before Corner Radius
                context.LineTo( rect.BottomLeft + ( new Vector( cornerRadius.BottomLeft, 0 ) ), isStroked: false, isSmoothJoin: true );
                //Draw to BottomLeft Corner Radius
                context.ArcTo( new Point( rect.BottomLeft.X, rect.BottomLeft.Y - cornerRadius.BottomLeft ), new Size( cornerRadius.BottomLeft, cornerRadius.BottomLeft ), 90, false, SweepDirection.Clockwise, false, true );

                // Close joins the bottom-left arc back to the start point on the left edge.
                context.Close();
            }
            // Freezing makes the geometry read-only, so it can be shared and cannot change under
            // the element using it.
            geometry.Freeze();
            return geometry;
        }
        // With a double third value the clip is a plain rectangle made taller by that amount; for
        // width 100, height 50 and 20, the rectangle is 100 by 70.
        if( ( values.Length == 3 ) && ( values[0] is double ) && ( values[1] is double ) && ( values[2] is double ) )
        {
            var width = ( double )values[0];
            var height = ( double )values[1];
            var headerHeight = ( double )values[2];

            if( ( width < double.Epsilon ) || ( height < double.Epsilon ) )
            {
                return Geometry.Empty;
            }

            var geometry = new RectangleGeometry( new Rect( 0, 0, width, height + headerHeight ) );
            geometry.Freeze();
            return geometry;
        }
        // With only width and height, the rectangle is 10 units taller than the height; height 50
        // gives 60.
        if( ( values.Length == 2 ) && ( values[0] is double ) && ( values[1] is double ) )
        {
            var width = ( double )values[0];
            var height = ( double )values[1];

            if( ( width < double.Epsilon ) || ( height < double.Epsilon ) )
            {
                return Geometry.Empty;
            }

            var geometry = new RectangleGeometry( new Rect( 0, 0, width, height + 10 ) );
            geometry.Freeze();
            return geometry;
        }
        // UnsetValue tells the binding no value was produced, so the target falls back to its
        // default.
        return DependencyProperty.UnsetValue;
    }

    /// <summary>
    /// Method not implemented.
    /// </summary>
    /// <param name="value">target value</param>
    /// <param name="targetTypes">target types</param>
    /// <param name="parameter">parameter</param>
    /// <param name="culture">culture</param>
    /// <returns></returns>
    public object[] ConvertBack( object value,
                                 Type[] targetTypes,
                                 object parameter,
                                 CultureInfo culture )
    {
        // Returning null means the targets are not updated from this converter.
        return null;
    }
}
