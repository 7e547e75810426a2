using System.Diagnostics;

namespace SelnoRix.Utilities;

/// <summary>
/// Opens locations in Windows Explorer for the file list's context menu.
/// </summary>
public sealed class ProcessLauncher : IProcessLauncher
{
    public void OpenFileLocation(string path)
    {
        if (File.Exists(path))
        {
            StartExplorer($"/select,\"{path}\"");
            return;
        }

        // The file may have been moved or not written yet; its folder is the next best place.
        string? folder = PathUtilities.TryGetExistingDirectory(path);
        if (folder is not null && Directory.Exists(folder))
        {
            OpenFolder(folder);
        }
    }

    public void OpenFolder(string folder)
    {
        StartExplorer($"\"{folder}\"");
    }

    private static void StartExplorer(string arguments)
    {
        Process.Start(new ProcessStartInfo("explorer.exe", arguments) { UseShellExecute = true })?.Dispose();
    }
}
