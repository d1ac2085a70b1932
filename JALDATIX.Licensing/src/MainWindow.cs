namespace JALDATIX.Licensing
{
    using System.Windows;

    /// <summary>
    /// The plain window the application shows while the licence dialogs run.
    /// </summary>
    public class MainWindow : Window
    {
    }
}
