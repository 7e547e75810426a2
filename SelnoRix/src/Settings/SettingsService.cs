/*
 * Loads and saves AppSettings as indented JSON at the path supplied by IPortablePathService,
 * reading leniently: comments are skipped, trailing commas are allowed and enums are written as
 * names. Load never throws and falls back to defaults on any problem, whereas Save lets file
 * errors reach the caller.
 */
using System.Text.Json;
using System.Text.Json.Serialization;

namespace SelnoRix.Settings;

public sealed class SettingsService : ISettingsService
{
    private readonly JsonSerializerOptions _jsonOptions;

    public SettingsService(IPortablePathService pathService)
    {
        SettingsFilePath = pathService.SettingsFilePath;
        _jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            ReadCommentHandling = JsonCommentHandling.Skip,
            AllowTrailingCommas = true
        };
        _jsonOptions.Converters.Add(new JsonStringEnumConverter());

        // Defaults are in place until Load is called.
        Settings = new AppSettings();
    }

    public AppSettings Settings { get; private set; }

    public string SettingsFilePath { get; }

    public void Load()
    {
        try
        {
            if (!File.Exists(SettingsFilePath))
            {
                Settings = new AppSettings();
                return;
            }

            string contents = File.ReadAllText(SettingsFilePath);
            Settings = JsonSerializer.Deserialize<AppSettings>(contents, _jsonOptions) ?? new AppSettings();
        }
        catch
        {
            // A corrupt file, a JSON null or an I/O error all leave the user on default settings
            // instead of throwing.
            Settings = new AppSettings();
        }
    }

    public void Save()
    {
        string? directory = Path.GetDirectoryName(SettingsFilePath);
        if (!string.IsNullOrWhiteSpace(directory))
        {
            Directory.CreateDirectory(directory);
        }

        SanitizeSettings();

        // The JSON is written to a side file first and then copied over settings.json, so a failed
        // serialization or temp write leaves the old file untouched.
        string tempPath = SettingsFilePath + ".tmp";
        string json = JsonSerializer.Serialize(Settings, _jsonOptions);
        File.WriteAllText(tempPath, json);
        File.Copy(tempPath, SettingsFilePath, overwrite: true);
        File.Delete(tempPath);
    }

    private void SanitizeSettings()
    {
        Settings.WindowWidth = SanitizeDimension(Settings.WindowWidth, 1180);
        Settings.WindowHeight = SanitizeDimension(Settings.WindowHeight, 820);

        // If either coordinate is not finite, both are reset and placement is marked unknown. For
        // width, NaN or -5 becomes 1180.
        if (!double.IsFinite(Settings.WindowLeft) || !double.IsFinite(Settings.WindowTop))
        {
            Settings.WindowLeft = 0;
            Settings.WindowTop = 0;
            Settings.HasWindowPlacement = false;
        }
    }

    private static double SanitizeDimension(double value, double fallback)
    {
        return double.IsFinite(value) && value > 0 ? value : fallback;
    }
}
