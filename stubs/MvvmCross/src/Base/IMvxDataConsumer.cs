// Stand-in for MvvmCross (core): IMvxDataConsumer, an object that has a data context.
namespace MvvmCross.Base
{
    public interface IMvxDataConsumer
    {
        object DataContext { get; set; }
    }
}
