using Microsoft.Gaming.XboxGameBar;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

using Windows.ApplicationModel.Activation;

namespace LightCrosshairGameBar
{
    /// <summary>
    /// Provides application-specific behavior to supplement the default Application class.
    /// </summary>
    public sealed partial class App : Application
    {
        /// <summary>
        /// Initializes the singleton application object.  This is the first line of authored code
        /// executed, and as such is the logical equivalent of main() or WinMain().
        /// </summary>
        public App()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Invoked when the application is activated through any means.
        /// Activation route:
        ///   - widget (e.g. from Game Bar) is activated via the widget
        /// </summary>
        /// <param name="args"></param>
        protected override void OnActivated(IActivatedEventArgs args)
        {
            // Only a Game Bar widget launch goes on; any other activation returns and leaves the
            // window as it is.
            if (args is not XboxGameBarWidgetActivatedEventArgs widgetArgs || !widgetArgs.IsLaunchActivation)
                return;

            Frame rootFrame = new Frame();
            Window.Current.Content = rootFrame;
            // The widget is handed to the chosen page as its navigation parameter.
            XboxGameBarWidget widget = new XboxGameBarWidget(widgetArgs, Window.Current.CoreWindow, rootFrame);

            // The extension id picks the page; an unknown id leaves the frame empty, yet the
            // window is still activated.
            if (widgetArgs.AppExtensionId == "Crosshair")
            {
                rootFrame.Navigate(typeof(CrosshairPage), widget);
            }
            else if (widgetArgs.AppExtensionId == "Settings")
            {
                rootFrame.Navigate(typeof(SettingsPage), widget);
            }

            Window.Current.Activate();
        }
    }
}
