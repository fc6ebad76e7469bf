/*
 * Checks that Config clamps writes, reads missing or wrongly typed stored values as defaults, and
 * raises Changed only after the value is stored. All of this runs over the shared in-memory local
 * settings.
 */
using LightCrosshairGameBar;
using Windows.Storage;
using Xunit;

public class ConfigTests
{
    /// <summary>
    /// The settings are static and shared, so they are cleared before each test to keep values from
    /// carrying over.
    /// </summary>
    public ConfigTests() => ApplicationData.Current.LocalSettings.Values.Clear();

    [Fact]
    public void WritesAreClampedToTheirRanges()
    {
        var config = new Config { Scale = 7, Opacity = 1.5, OffsetX = -150, OffsetY = 150 };
        Assert.Equal((5.0, 1.0, -100.0, 100.0), (config.Scale, config.Opacity, config.OffsetX, config.OffsetY));
        config = new Config { Scale = -1, Opacity = -0.5, OffsetX = 150, OffsetY = -150 };
        Assert.Equal((0.0, 0.0, 100.0, -100.0), (config.Scale, config.Opacity, config.OffsetX, config.OffsetY));
    }

    [Fact]
    public void MissingOrWronglyTypedValuesReadAsDefaults()
    {
        var config = new Config();
        // A string where a double is expected, and an int where a bool is expected, both read back
        // as the defaults 1.0 and true.
        ApplicationData.Current.LocalSettings.Values["scale"] = "2";
        ApplicationData.Current.LocalSettings.Values["visible"] = 0;
        Assert.Equal(("", false, "#00FF00", 1.0, 1.0, 0.0, 0.0, true),
            (config.ImageToken, config.TintEnabled, config.Tint, config.Scale, config.Opacity, config.OffsetX, config.OffsetY, config.Visible));
        Assert.Equal(("Ctrl+Alt+C", "Ctrl+Alt+H", "Ctrl+Alt+S"), (config.CenterHotkey, config.HideHotkey, config.ShowHotkey));
    }

    [Fact]
    public void ChangedFiresAfterTheClampedValueIsStored()
    {
        double seen = -1;
        // The handler reads through a new instance, which shows that the clamped value 5 was
        // already stored when Changed fired.
        void Handler() => seen = new Config().Scale;
        Config.Changed += Handler;
        new Config().Scale = 7;
        Config.Changed -= Handler;
        Assert.Equal(5, seen);
    }
}
