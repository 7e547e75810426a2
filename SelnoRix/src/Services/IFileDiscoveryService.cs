/*
 * Splits input files and folders into accepted files and rejected paths with reasons, optionally
 * including subfolders.
 */
using SelnoRix.Models;

namespace SelnoRix.Services;

public interface IFileDiscoveryService
{
    FileDiscoveryResult Discover(IEnumerable<string> inputPaths, bool includeSubfolders);
}
