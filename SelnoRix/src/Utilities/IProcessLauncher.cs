/*
 * Opens the location of a file, or a folder, for the user.
 */
namespace SelnoRix.Utilities;

public interface IProcessLauncher
{
    void OpenFileLocation(string path);

    void OpenFolder(string folder);
}
