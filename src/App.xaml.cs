using System.Windows;

namespace GpuBasedCustomEffect
{
    /// <summary>
    /// The program's start: opens MainWindow.
    /// </summary>
    public partial class App : Application
    {
    }
}
