// Stand-in for Microsoft.Xaml.Behaviors.Wpf: Behavior<T>, the base class the callers' behaviours derive from (they attach through their own attached properties).
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
    }
}
