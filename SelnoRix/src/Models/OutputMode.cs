/*
 * Where output goes; the command-line runner always picks CustomFolder.
 */
namespace SelnoRix.Models;

public enum OutputMode
{
    SameFolderAsSource,
    CustomFolder
}
