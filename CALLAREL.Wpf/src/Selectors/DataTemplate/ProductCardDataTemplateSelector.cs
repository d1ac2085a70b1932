/*
 * Picks FullTemplate or CustomerFriendlyTemplate for a ProductPresentation item. Other items and
 * unnamed enum values go to the base DataTemplateSelector, which returns null by default.
 */
using System.Windows;
using System.Windows.Controls;
using CALLAREL.Wpf.Controls;

namespace CALLAREL.Wpf.Selectors.DataTemplate;

public class ProductCardDataTemplateSelector : System.Windows.Controls.DataTemplateSelector
{
    #region Properties

    public System.Windows.DataTemplate FullTemplate { get; set; }

    public System.Windows.DataTemplate CustomerFriendlyTemplate { get; set; }
    #endregion


    #region Methods
    public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
    {
        if (item is ProductPresentation presentation)
        {
            // Unlike the device selector, there is no empty template here; unmatched cases defer
            // to the base class.
            return presentation switch
            {
                ProductPresentation.Full => FullTemplate,
                ProductPresentation.CustomerFriendly => CustomerFriendlyTemplate,
                _ => base.SelectTemplate(item, container)
            };
        }
        return base.SelectTemplate(item, container);
    }
    #endregion
}
