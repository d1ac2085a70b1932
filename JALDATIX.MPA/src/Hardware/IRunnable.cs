/*
 * Declares a single action, Do, which takes no arguments and returns nothing.
 */
namespace Hardware
{
    interface IRunnable
    {
        void Do();
    }
}
