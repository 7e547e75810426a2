/*
 * Gives the directories and file path used for data, settings and logs, whether the application
 * runs in installed mode, and text naming and describing the storage mode.
 */
namespace SelnoRix.Settings;

public interface IPortablePathService
{
    string ApplicationDirectory { get; }

    string DataDirectory { get; }

    string SettingsFilePath { get; }

    string LogsDirectory { get; }

    bool IsInstalledMode { get; }

    string StorageModeName { get; }

    string StorageDescription { get; }
}
