using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Animation;

namespace JALDATIX.Wpf.UI.Extensions;

public static class StoryboardExtensions
{
    /// <summary>
    /// Begins the storyboard on the element; the task ends when the storyboard has completed.
    /// </summary>
    public static Task BeginAsync(this Storyboard storyboard, FrameworkElement containingObject)
    {
        var completion = new TaskCompletionSource<bool>();
        storyboard.Completed += (sender, e) => completion.TrySetResult(true);
        storyboard.Begin(containingObject);
        return completion.Task;
    }
}
