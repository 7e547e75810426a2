/*
 * Decides where the app keeps its data. A marker file beside the executable switches from portable
 * mode, where settings.json and Logs sit next to the executable, to installed mode, where they go
 * into a SelnoRix subfolder of the machine-wide application data folder. Application and data
 * directories are resolved on first access and cached for the life of the instance, but the marker
 * check runs again on every IsInstalledMode read.
 */
namespace SelnoRix.Settings;

public sealed class PortablePathService : IPortablePathService
{
    private const string InstalledMarkerFileName = "selnorix.installed";

    private string? _applicationDirectory;
    private string? _dataDirectory;

    public string ApplicationDirectory => _applicationDirectory ??= ResolveApplicationDirectory();

    /// <summary>
    /// Not cached, so StorageModeName can reflect a marker added later even though DataDirectory
    /// keeps its first answer.
    /// </summary>
    public bool IsInstalledMode => File.Exists(Path.Combine(ApplicationDirectory, InstalledMarkerFileName));

    public string DataDirectory => _dataDirectory ??= ResolveDataDirectory();

    public string SettingsFilePath => Path.Combine(DataDirectory, "settings.json");

    public string LogsDirectory => Path.Combine(DataDirectory, "Logs");

    public string StorageModeName => IsInstalledMode ? "Installed Storage" : "Portable Storage";

    public string StorageDescription => IsInstalledMode
        ? "Settings and logs are saved under C:\\ProgramData\\SelnoRix so the installed app can run without writing to Program Files. The bundled document engine is loaded from the hidden _runtime folder under the installation directory."
        : "Settings are saved beside SelnoRix.exe as settings.json. Logs are saved in the Logs folder beside the executable. The bundled document engine is loaded from the _runtime folder beside the executable.";

    private static string ResolveApplicationDirectory()
    {
        // Prefers the running executable's folder, and falls back to AppContext.BaseDirectory when
        // the process path or its directory is unavailable.
        string? processPath = Environment.ProcessPath;
        if (!string.IsNullOrWhiteSpace(processPath))
        {
            string? processDirectory = Path.GetDirectoryName(processPath);
            if (!string.IsNullOrWhiteSpace(processDirectory))
            {
                return processDirectory;
            }
        }

        return AppContext.BaseDirectory;
    }

    private string ResolveDataDirectory()
    {
        if (!IsInstalledMode)
        {
            return ApplicationDirectory;
        }

        string programData = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        return string.IsNullOrWhiteSpace(programData)
            ? ApplicationDirectory
            : Path.Combine(programData, "SelnoRix");
    }
}
