/*
 * Holds the AppSettings that the runner uses as defaults, with Load and Save methods.
 */
namespace SelnoRix.Settings;

public interface ISettingsService
{
    AppSettings Settings { get; }

    string SettingsFilePath { get; }

    void Load();

    void Save();
}
