/*
 * Tests that SettingsService keeps its settings in a settings.json file inside a temp folder given
 * through TestPortablePaths. Save writes the settings, and a second service's Load reads them
 * back.
 */
using SelnoRix.Models;
using SelnoRix.Settings;

namespace SelnoRix.Tests;

public sealed class SettingsServiceTests
{
    [Fact]
    public void SavedSettingsLoadBackWithEnumsByName()
    {
        using var temp = new TempFolder();
        var paths = new TestPortablePaths(temp.Path);
        var saved = new SettingsService(paths);
        saved.Settings.Theme = AppTheme.Dark;
        saved.Settings.ConflictBehavior = ConflictBehavior.Skip;
        saved.Settings.ConversionEnginePreference = ConversionEnginePreference.BuiltIn;
        saved.Settings.LastOutputFolder = temp.Combine("out");
        saved.Save();

        var loaded = new SettingsService(paths);
        loaded.Load();

        // Enums are written as their names, here the quoted "Skip", and not as numbers.
        Assert.Contains("\"Skip\"", File.ReadAllText(paths.SettingsFilePath));
        Assert.Equal((AppTheme.Dark, ConflictBehavior.Skip, ConversionEnginePreference.BuiltIn, temp.Combine("out")),
            (loaded.Settings.Theme, loaded.Settings.ConflictBehavior, loaded.Settings.ConversionEnginePreference, loaded.Settings.LastOutputFolder));
    }

    [Fact]
    public void MalformedFileGivesDefaults()
    {
        using var temp = new TempFolder();
        var paths = new TestPortablePaths(temp.Path);
        // The JSON is cut off and names an unknown theme. Load must not throw; it falls back to
        // defaults such as Auto and a width of 1180.
        File.WriteAllText(paths.SettingsFilePath, "{ \"Theme\": \"Purple\", ");
        var service = new SettingsService(paths);

        service.Load();

        Assert.Equal(AppTheme.Auto, service.Settings.Theme);
        Assert.Equal(1180, service.Settings.WindowWidth);
    }

    [Fact]
    public void InvalidWindowValuesAreReplacedBeforeSaving()
    {
        using var temp = new TempFolder();
        var paths = new TestPortablePaths(temp.Path);
        var service = new SettingsService(paths);
        service.Settings.WindowWidth = double.NaN;
        service.Settings.WindowHeight = -3;
        service.Settings.WindowLeft = double.PositiveInfinity;
        service.Settings.WindowTop = 40;
        service.Settings.HasWindowPlacement = true;
        service.Save();

        var loaded = new SettingsService(paths);
        loaded.Load();

        // Top was a valid 40, yet it comes back as 0 with HasWindowPlacement false. One bad value
        // resets the whole placement to its defaults of 1180 by 820 at 0,0.
        Assert.Equal((1180d, 820d, 0d, 0d, false),
            (loaded.Settings.WindowWidth, loaded.Settings.WindowHeight, loaded.Settings.WindowLeft, loaded.Settings.WindowTop, loaded.Settings.HasWindowPlacement));
    }
}
