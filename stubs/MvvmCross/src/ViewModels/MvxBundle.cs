// Stand-in for MvvmCross (core): MvxBundle, the data a presentation hint may carry (the callers pass none).
namespace MvvmCross.ViewModels
{
    public class MvxBundle
    {
    }
}
