/*
 * Turns user-supplied paths (files, folders or wildcard patterns) into a de-duplicated list of
 * Publisher files, each tagged with the root folder it was found under. It also builds a list of
 * rejected inputs with their reasons. Each input is routed by its kind, and every route ends in
 * AddFile, which applies the input policy and the shared case-insensitive seen set.
 */
using System.IO;
using SelnoRix.Models;
using SelnoRix.Utilities;

namespace SelnoRix.Services;

public sealed class FileDiscoveryService : IFileDiscoveryService
{
    public FileDiscoveryResult Discover(IEnumerable<string> inputPaths, bool includeSubfolders)
    {
        var result = new FileDiscoveryResult();
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        foreach (string rawPath in inputPaths.Where(p => !string.IsNullOrWhiteSpace(p)))
        {
            // Surrounding whitespace and quotes are removed before environment variables are
            // expanded, so a pasted "%USERPROFILE%\a.pub" in quotes still resolves.
            string expanded = Environment.ExpandEnvironmentVariables(rawPath.Trim().Trim('"'));

            try
            {
                // Checked first, since a pattern is neither an existing folder nor an existing
                // file.
                if (PathUtilities.ContainsWildcard(expanded))
                {
                    DiscoverWildcard(expanded, includeSubfolders, result, seen);
                    continue;
                }

                if (Directory.Exists(expanded))
                {
                    DiscoverDirectory(Path.GetFullPath(expanded), includeSubfolders, result, seen);
                    continue;
                }

                if (File.Exists(expanded))
                {
                    string full = Path.GetFullPath(expanded);
                    AddFile(full, Path.GetDirectoryName(full) ?? Environment.CurrentDirectory, result, seen);
                    continue;
                }

                result.Rejected.Add(new RejectedInputPath(expanded, "File or folder does not exist."));
            }
            catch (Exception ex)
            {
                // An error on one input, such as an invalid path or a denied folder during
                // enumeration, rejects only that input; files added before the error stay in the
                // result.
                result.Rejected.Add(new RejectedInputPath(expanded, ex.Message));
            }
        }

        return result;
    }

    private static void DiscoverWildcard(string wildcardPath, bool includeSubfolders, FileDiscoveryResult result, ISet<string> seen)
    {
        string? directory = Path.GetDirectoryName(wildcardPath);
        if (string.IsNullOrWhiteSpace(directory))
        {
            // A bare pattern such as *.pub has no folder part, so it is searched in the current
            // directory.
            directory = Environment.CurrentDirectory;
        }

        directory = Path.GetFullPath(directory);
        string pattern = Path.GetFileName(wildcardPath);

        if (!Directory.Exists(directory))
        {
            result.Rejected.Add(new RejectedInputPath(wildcardPath, "Wildcard directory does not exist."));
            return;
        }

        SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        // Every file the pattern matches goes to AddFile, whose policy check decides whether it is
        // accepted.
        foreach (string file in Directory.EnumerateFiles(directory, pattern, option))
        {
            AddFile(Path.GetFullPath(file), directory, result, seen);
        }
    }

    private static void DiscoverDirectory(string directory, bool includeSubfolders, FileDiscoveryResult result, ISet<string> seen)
    {
        SearchOption option = includeSubfolders ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
        // A plain folder is searched only for .pub files.
        foreach (string file in Directory.EnumerateFiles(directory, "*.pub", option))
        {
            AddFile(Path.GetFullPath(file), directory, result, seen);
        }
    }

    private static void AddFile(string file, string sourceRoot, FileDiscoveryResult result, ISet<string> seen)
    {
        // Validation runs before the duplicate check, so an invalid file given twice is rejected
        // twice.
        if (!PublisherInputFilePolicy.TryValidate(file, out string invalidReason))
        {
            result.Rejected.Add(new RejectedInputPath(file, invalidReason));
            return;
        }

        // A valid duplicate is dropped silently, and the root recorded with its first occurrence
        // is kept.
        if (!seen.Add(file))
        {
            return;
        }

        result.Files.Add(new DiscoveredPublisherFile(file, Path.GetFullPath(sourceRoot)));
    }
}
