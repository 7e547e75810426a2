/*
 * Plain mutable preference bag that SettingsService serializes to and from settings.json; the
 * defaults set here are what a missing or unreadable file yields, and enum properties start at
 * their zero member.
 */
using SelnoRix.Models;

namespace SelnoRix.Settings;

public sealed class AppSettings
{
    public AppTheme Theme { get; set; }

    public double WindowWidth { get; set; } = 1180;

    public double WindowHeight { get; set; } = 820;

    public double WindowLeft { get; set; }

    public double WindowTop { get; set; }

    /// <summary>
    /// Cleared by SettingsService.Save, which also zeroes WindowLeft and WindowTop, when either
    /// coordinate is not finite.
    /// </summary>
    public bool HasWindowPlacement { get; set; }

    public string LastInputFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

    public string LastOutputFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

    public bool PreserveFolderStructure { get; set; } = true;

    public OutputMode OutputMode { get; set; }

    public ConflictBehavior ConflictBehavior { get; set; }

    public bool IncludeSubfolders { get; set; }

    public ConversionEnginePreference ConversionEnginePreference { get; set; }

    public bool SaveIntermediateDocuments { get; set; }
}
