using Microsoft.VisualBasic.ApplicationServices;

namespace Welberex.GameSuite
{
    /// <summary>
    /// Keeps the program to one instance. The first start creates and runs App; a later start
    /// brings the running instance's window to the front.
    /// </summary>
    public class SingleInstanceManager : WindowsFormsApplicationBase
    {
        private App m_App;

        public SingleInstanceManager()
        {
            IsSingleInstance = true;
        }

        /// <summary>
        /// App.InitializeComponent is not called, so app.xaml's StartupUri is never followed;
        /// App.OnStartup creates and shows MainWindow itself.
        /// </summary>
        protected override bool OnStartup(StartupEventArgs eventArgs)
        {
            m_App = new App();
            m_App.Run();
            return false;
        }

        protected override void OnStartupNextInstance(StartupNextInstanceEventArgs eventArgs)
        {
            base.OnStartupNextInstance(eventArgs);
            m_App.Activate();
        }
    }
}
