/*
 * Shows a crosshair image in an Xbox Game Bar widget and keeps it in step with Config, rerunning
 * Update whenever the static Config.Changed event fires. Update builds a key string for the image
 * and one for the hotkeys, and compares each with the last one applied. Only a changed key reloads
 * the bitmap or rebuilds the hotkey watchers. Scale, offsets, opacity and visibility are applied
 * on every call. Hotkey actions change the crosshair only by writing values into Config.
 * OnNavigatedTo has to store the widget before the first Update, because the watchers are created
 * for that widget.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices.WindowsRuntime;
using Microsoft.Gaming.XboxGameBar;
using Microsoft.Gaming.XboxGameBar.Input;
using Windows.Graphics.Imaging;
using Windows.Storage.AccessCache;
using Windows.System;
using Windows.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Markup;
using Windows.UI.Xaml.Media.Imaging;
using Windows.UI.Xaml.Navigation;

namespace LightCrosshairGameBar
{
    public sealed partial class CrosshairPage : Page
    {
        private readonly Config config = new Config();
        private readonly List<XboxGameBarHotkeyWatcher> watchers = new();
        private XboxGameBarWidget widget;

        private string image;
        private string hotkeys;

        public CrosshairPage()
        {
            InitializeComponent();
        }

        protected override void OnNavigatedTo(NavigationEventArgs e)
        {
            // The page has to be navigated to with the widget as its parameter, or this cast
            // fails.
            widget = (XboxGameBarWidget)e.Parameter;
            widget.SettingsClicked += async (sender, args) => await sender.ActivateSettingsAsync();
            // Changed is static, so a write through any Config instance reaches this page. Update
            // is sent through the Dispatcher because it sets properties on XAML elements.
            Config.Changed += async () => await Dispatcher.RunAsync(CoreDispatcherPriority.Normal, Update);
            Update();
        }

        private void Update()
        {
            // The tint is part of the key only while tinting is on. Turning tinting off changes
            // "tok|#FF0000" to "tok|" and reloads the image, but editing the tint while it is off
            // reloads nothing.
            string imageNow = config.ImageToken + "|" + (config.TintEnabled ? config.Tint : "");
            if (imageNow != image)
            {
                image = imageNow;
                LoadImage(imageNow);
            }

            string hotkeysNow = config.CenterHotkey + "|" + config.HideHotkey + "|" + config.ShowHotkey;
            if (hotkeysNow != hotkeys)
            {
                hotkeys = hotkeysNow;
                WatchHotkeys();
            }

            // These values are set on every Update, even when neither key has changed.
            Transform.ScaleX = Transform.ScaleY = config.Scale;
            Transform.TranslateX = config.OffsetX;
            Transform.TranslateY = config.OffsetY;
            Crosshair.Opacity = config.Opacity;
            Crosshair.Visibility = config.Visible ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void LoadImage(string imageNow)
        {
            Color? tint = null;
            try
            {
                // A value that cannot be converted to a colour throws, and tint stays null.
                if (config.TintEnabled)
                    tint = (Color)XamlBindingHelper.ConvertValue(typeof(Color), config.Tint);
            }
            catch (Exception)
            {
                // Not a colour: untinted.
            }

            WriteableBitmap bitmap = null;
            try
            {
                var file = await StorageApplicationPermissions.FutureAccessList.GetFileAsync(config.ImageToken);
                using (var stream = await file.OpenReadAsync())
                {
                    BitmapDecoder decoder = await BitmapDecoder.CreateAsync(stream);
                    PixelDataProvider pixelData = await decoder.GetPixelDataAsync(BitmapPixelFormat.Bgra8, BitmapAlphaMode.Premultiplied,
                        new BitmapTransform(), ExifOrientationMode.IgnoreExifOrientation, ColorManagementMode.DoNotColorManage);
                    byte[] pixels = pixelData.DetachPixelData();
                    // Premultiplied: each pixel takes the tint at its own alpha.
                    for (int i = 0; tint != null && i < pixels.Length; i += 4)
                    {
                        // Each pixel's colour is replaced by the tint scaled by that pixel's
                        // alpha, and its alpha is kept. For example, a red tint (255,0,0) on alpha
                        // 128 gives B=0, G=0, R=255*128/255=128.
                        pixels[i] = (byte)(tint.Value.B * pixels[i + 3] / 255);
                        pixels[i + 1] = (byte)(tint.Value.G * pixels[i + 3] / 255);
                        pixels[i + 2] = (byte)(tint.Value.R * pixels[i + 3] / 255);
                    }
                    bitmap = new WriteableBitmap((int)decoder.PixelWidth, (int)decoder.PixelHeight);
                    pixels.CopyTo(bitmap.PixelBuffer);
                    bitmap.Invalidate();
                }
            }
            catch (Exception)
            {
                // No token, or its file is gone: no image.
            }

            // Only the newest load is shown.
            if (imageNow == image)
                Crosshair.Source = bitmap;
        }

        private void WatchHotkeys()
        {
            // Old watchers are stopped first so that keys no longer configured stop firing.
            foreach (XboxGameBarHotkeyWatcher watcher in watchers)
                watcher.Stop();
            watchers.Clear();
            Watch(config.CenterHotkey, () => { config.OffsetX = 0; config.OffsetY = 0; });
            Watch(config.HideHotkey, () => config.Visible = false);
            Watch(config.ShowHotkey, () => config.Visible = true);
        }

        /// <summary>
        /// Key names joined by '+': Ctrl, Alt or any VirtualKey name; an unknown one watches nothing.
        /// </summary>
        private void Watch(string hotkey, Action action)
        {
            List<VirtualKey> keys = new List<VirtualKey>();
            foreach (string name in hotkey.Split('+'))
            {
                // "Ctrl" and "Alt" map to the VirtualKey names Control and Menu. If any part fails
                // to parse, for example "Ctrl+Alt+Foo", the method returns before creating a
                // watcher.
                if (!Enum.TryParse(name == "Ctrl" ? "Control" : name == "Alt" ? "Menu" : name, out VirtualKey key))
                    return;
                keys.Add(key);
            }

            XboxGameBarHotkeyWatcher watcher = XboxGameBarHotkeyWatcher.CreateWatcher(widget, keys);
            watcher.HotkeySetStateChanged += (sender, args) =>
            {
                // The action runs only when the whole key set goes down, not when it is released.
                if (args.HotkeySetDown)
                    action();
            };
            watcher.Start();
            watchers.Add(watcher);
        }
    }
}
