/*
 * Chooses the DataTemplate for a device-type item in the device manager. Each template comes from
 * a settable property, and the selector returns null for any property left unset.
 */
using System.Windows;
using System.Windows.Controls;
using CALLAREL.DataModel.Definitions.Enums;

namespace CALLAREL.Wpf.Selectors.DataTemplate;

/// <summary>
/// Maps a device type to its template. Types without their own view get EmptyTemplate.
/// </summary>
public class DeviceManagerDataTemplateSelector : System.Windows.Controls.DataTemplateSelector
{
    #region Properties

    /// <summary>
    /// The fallback for Undefined, for values with no named member, and for items that are not a
    /// device type.
    /// </summary>
    public System.Windows.DataTemplate EmptyTemplate { get; set; }

    public System.Windows.DataTemplate ElasticityTemplate { get; set; }

    public System.Windows.DataTemplate SebumTemplate { get; set; }

    public System.Windows.DataTemplate PigmentationTemplate { get; set; }

    public System.Windows.DataTemplate PhTemplate { get; set; }

    public System.Windows.DataTemplate VisioscopeTemplate { get; set; }

    public System.Windows.DataTemplate VisioporTemplate { get; set; }

    public System.Windows.DataTemplate Mds3kTemplate { get; set; }

    #endregion

    #region methods

    public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
    {
        // Anything that is not an CALLARELDeviceType, null included, gets EmptyTemplate rather than the
        // base selector's result.
        if (item is CALLARELDeviceType type)
        {
            // The discard arm catches numbers cast to CALLARELDeviceType that match no named
            // member.
            return type switch
            {
                CALLARELDeviceType.Undefined => EmptyTemplate,
                CALLARELDeviceType.ElasticityProbe => ElasticityTemplate,
                CALLARELDeviceType.SebumProbe => SebumTemplate,
                CALLARELDeviceType.PigmentationProbe => PigmentationTemplate,
                CALLARELDeviceType.PhProbe => PhTemplate,
                CALLARELDeviceType.Visioscope => VisioscopeTemplate,
                CALLARELDeviceType.Visiopor => VisioporTemplate,
                CALLARELDeviceType.MDS3k => Mds3kTemplate,
                _ => EmptyTemplate
            };
        }

        return EmptyTemplate;
    }
    #endregion
}
