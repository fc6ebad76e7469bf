/*
 * Stores the crosshair widget's settings in the app's local settings store. Each property reads
 * its key with a default and writes through one shared helper. Numeric setters clamp the value
 * before storing it, and every write raises the static Changed event.
 */
using System;

using Windows.Storage;

namespace LightCrosshairGameBar
{
    internal sealed class Config
    {
        private readonly ApplicationDataContainer values = ApplicationData.Current.LocalSettings;

        /// <summary>
        /// Static, so handlers hear writes made through any Config instance; it fires on every set,
        /// even when the value is unchanged.
        /// </summary>
        public static event Action Changed;

        public string ImageToken
        {
            get => Get<string>("imageToken", "");
            set => Set("imageToken", value);
        }

        public bool TintEnabled
        {
            get => Get<bool>("tintEnabled", false);
            set => Set("tintEnabled", value);
        }

        public string Tint
        {
            get => Get<string>("tint", "#00FF00");
            set => Set("tint", value);
        }

        public double Scale
        {
            get => Get<double>("scale", 1);
            // Clamped to 0..5 before storing, so 7 is stored as 5 and -1 as 0.
            set => Set("scale", Math.Max(0, Math.Min(5, value)));
        }

        public double Opacity
        {
            get => Get<double>("opacity", 1);
            set => Set("opacity", Math.Max(0, Math.Min(1, value)));
        }

        public double OffsetX
        {
            get => Get<double>("offsetX", 0);
            // Clamped to -100..100, so 150 is stored as 100.
            set => Set("offsetX", Math.Max(-100, Math.Min(100, value)));
        }

        public double OffsetY
        {
            get => Get<double>("offsetY", 0);
            set => Set("offsetY", Math.Max(-100, Math.Min(100, value)));
        }

        public bool Visible
        {
            get => Get<bool>("visible", true);
            set => Set("visible", value);
        }

        public string CenterHotkey
        {
            get => Get<string>("centerHotkey", "Ctrl+Alt+C");
            set => Set("centerHotkey", value);
        }

        public string HideHotkey
        {
            get => Get<string>("hideHotkey", "Ctrl+Alt+H");
            set => Set("hideHotkey", value);
        }

        public string ShowHotkey
        {
            get => Get<string>("showHotkey", "Ctrl+Alt+S");
            set => Set("showHotkey", value);
        }

        /// <summary>
        /// Returns fallback when the key is missing or the stored object is not a T; a boxed int,
        /// for example, is not a double.
        /// </summary>
        private T Get<T>(string key, T fallback) =>
            values.Values.TryGetValue(key, out object value) && value is T typedValue ? typedValue : fallback;

        private void Set(string key, object value)
        {
            values.Values[key] = value;
            // Raised after the write, so handlers that read Config see the new value.
            Changed?.Invoke();
        }
    }
}
