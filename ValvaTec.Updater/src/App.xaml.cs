/*
 * Publishes a closing notification on the shared hub when the WPF application exits, so
 * subscribers can react before the process ends.
 */
using System.Runtime.CompilerServices;
using System.Resources;
using ValvaTec.Updater.Properties;
using System.Windows;

namespace ValvaTec.Updater
{
    public partial class App
    {
        void Application_Exit(object sender, System.Windows.ExitEventArgs e)
        {
            Global.Hub.ClosingProgram.Publish(new ClosingProgramNotification());
        }
    }
}
