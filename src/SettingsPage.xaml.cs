/*
 * Keeps the page's controls and a Config object in step: Load copies config values into the
 * controls, and Changed writes edited values back. The loading flag makes Changed ignore calls
 * while Load fills the controls. Opacity is shown as a percentage but stored as a fraction.
 */
using System;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Data;
using Windows.UI.Xaml.Input;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Navigation;
using Windows.Storage;
using Windows.Storage.Pickers;
using Windows.Storage.AccessCache;

namespace LightCrosshairGameBar
{
    public sealed partial class SettingsPage : Page {
        private readonly Config config = new Config();
        private bool loading; public SettingsPage(){InitializeComponent();Load();}
        /// <summary>
        /// For example, an opacity of 0.5 shows as "50". ImageName only reports whether a token
        /// exists.
        /// </summary>
        private void Load(){loading=true; TintEnabled.IsChecked=config.TintEnabled; Tint.Text=config.Tint; ScaleBox.Text=config.Scale.ToString("0.00"); OpacityBox.Text=(config.Opacity*100).ToString("0"); OffsetX.Text=config.OffsetX.ToString("0"); OffsetY.Text=config.OffsetY.ToString("0"); CenterHotkey.Text=config.CenterHotkey; HideHotkey.Text=config.HideHotkey; ShowHotkey.Text=config.ShowHotkey; ImageName.Text=string.IsNullOrEmpty(config.ImageToken)?"No image selected":"PNG selected"; loading=false;}
        /// <summary>
        /// Clearing the access list first means only the latest picked file keeps a token.
        /// Cancelling the picker changes nothing.
        /// </summary>
        private async void LoadImage_Click(object sender, RoutedEventArgs e){var p=new FileOpenPicker(); p.FileTypeFilter.Add(".png"); var f=await p.PickSingleFileAsync(); if(f!=null){StorageApplicationPermissions.FutureAccessList.Clear(); config.ImageToken=StorageApplicationPermissions.FutureAccessList.Add(f); ImageName.Text=f.Name;}}
        /// <summary>
        /// Text that fails to parse keeps the previous number. Typing 75 in OpacityBox stores 0.75.
        /// </summary>
        private void Changed(object sender, object e){if (loading) return; config.TintEnabled=TintEnabled.IsChecked ?? false; config.Tint=Tint.Text; config.CenterHotkey=CenterHotkey.Text; config.HideHotkey=HideHotkey.Text; config.ShowHotkey=ShowHotkey.Text; double n; if (double.TryParse(ScaleBox.Text, out n)) config.Scale=n; double o; if (double.TryParse(OpacityBox.Text, out o)) config.Opacity=o/100.0; double x; if (double.TryParse(OffsetX.Text, out x)) config.OffsetX=x; double y; if (double.TryParse(OffsetY.Text, out y)) config.OffsetY=y;}
    }
}
