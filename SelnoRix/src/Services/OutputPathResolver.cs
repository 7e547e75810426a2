/*
 * Decides where each PDF goes and what happens when that path is taken. GetPreviewPath computes
 * the natural target, while ResolveAsync creates the folder, checks both the disk and the batch's
 * reserved set, and applies the configured conflict behavior or asks the conflict service. Every
 * path returned for conversion is added to reservedPaths, so the caller must share one set across
 * a batch.
 */
using System.IO;
using SelnoRix.Models;
using SelnoRix.Utilities;

namespace SelnoRix.Services;

/// <summary>
/// Convert results carry a path; Skip results carry a null path and a reason.
/// </summary>
public sealed record ResolvedOutputPath(
    bool ShouldConvert,
    string? OutputPath,
    ConflictResolution Resolution,
    string? SkipReason)
{
    public static ResolvedOutputPath Convert(string outputPath, ConflictResolution resolution)
        => new(true, outputPath, resolution, null);

    public static ResolvedOutputPath Skip(string reason)
        => new(false, null, ConflictResolution.Skip, reason);
}

public sealed class OutputPathResolver(IConflictResolutionService conflictResolutionService)
    : IOutputPathResolver, IOutputPathPreviewService
{
    private readonly IConflictResolutionService _conflictResolutionService = conflictResolutionService;

    public async Task<ResolvedOutputPath> ResolveAsync(
        ConversionFileDescriptor file,
        BatchConversionOptions options,
        ISet<string> reservedPaths,
        CancellationToken cancellationToken)
    {
        // Made absolute so that paths in the reserved set compare consistently.
        string proposedPath = Path.GetFullPath(GetPreviewPath(file, options));
        string? directory = Path.GetDirectoryName(proposedPath);
        if (string.IsNullOrWhiteSpace(directory))
        {
            return ResolvedOutputPath.Skip("Output folder is invalid.");
        }

        // The folder is created even when the file later ends up skipped.
        Directory.CreateDirectory(directory);

        bool existsOnDisk = File.Exists(proposedPath);
        bool reservedByCurrentBatch = reservedPaths.Contains(proposedPath);

        if (!existsOnDisk && !reservedByCurrentBatch)
        {
            reservedPaths.Add(proposedPath);
            return ResolvedOutputPath.Convert(proposedPath, ConflictResolution.Replace);
        }

        // Taken by another file in this batch, whether or not an older PDF of that name is on disk:
        // renamed automatically without asking the user, so it never overwrites that file's output.
        if (reservedByCurrentBatch)
        {
            return ConvertRenamed(proposedPath, reservedPaths);
        }

        // Any behavior other than Replace, Rename or Skip hands the decision to the conflict
        // service, which may prompt the user.
        ConflictResolution decision = options.ConflictBehavior switch
        {
            ConflictBehavior.Replace => ConflictResolution.Replace,
            ConflictBehavior.Rename => ConflictResolution.Rename,
            ConflictBehavior.Skip => ConflictResolution.Skip,
            _ => await _conflictResolutionService
                .ResolveConflictAsync(proposedPath, options.Silent, cancellationToken)
                .ConfigureAwait(false)
        };

        // Checked again because the conflict prompt may have been open for some time.
        cancellationToken.ThrowIfCancellationRequested();

        // Cancel is raised as an OperationCanceledException so that the caller stops the whole
        // batch; Replace and any other value take the default branch.
        return decision switch
        {
            ConflictResolution.Cancel => throw new OperationCanceledException(cancellationToken),
            ConflictResolution.Skip => ResolvedOutputPath.Skip("Skipped because the PDF already exists."),
            ConflictResolution.Rename => ConvertRenamed(proposedPath, reservedPaths),
            _ => ConvertReplace(proposedPath, reservedPaths)
        };
    }

    public string GetPreviewPath(ConversionFileDescriptor file, BatchConversionOptions options)
    {
        // An explicit output file overrides every other setting; in a batch, every file proposes
        // that same path, so the second and later files get auto-renamed through the reserved set.
        if (!string.IsNullOrWhiteSpace(options.ExplicitOutputFile))
        {
            return PathUtilities.EnsurePdfExtension(options.ExplicitOutputFile);
        }

        string sourceDirectory = Path.GetDirectoryName(file.SourcePath) ?? Environment.CurrentDirectory;
        string destinationDirectory = sourceDirectory;

        // A custom folder applies only when that mode is chosen and a folder is given; otherwise
        // the PDF goes next to its source.
        if (options.OutputMode == OutputMode.CustomFolder && !string.IsNullOrWhiteSpace(options.CustomOutputFolder))
        {
            destinationDirectory = options.CustomOutputFolder;

            if (options.PreserveFolderStructure)
            {
                // For example, with root C:\in and source folder C:\in\a\b, the relative part is
                // a\b, so the PDF goes into <custom>\a\b.
                string relative = GetSafeRelativeDirectory(file.SourceRoot, sourceDirectory);
                if (!string.IsNullOrWhiteSpace(relative))
                {
                    destinationDirectory = Path.Combine(destinationDirectory, relative);
                }
            }
        }

        string fileName = Path.GetFileNameWithoutExtension(file.SourcePath) + ".pdf";
        return Path.Combine(destinationDirectory, fileName);
    }

    private static ResolvedOutputPath ConvertRenamed(string proposedPath, ISet<string> reservedPaths)
    {
        // The new name is chosen to avoid the paths already reserved, and it is reserved at once
        // so that later files avoid it too.
        string renamed = PathUtilities.GetAutoRenamedFilePath(proposedPath, reservedPaths);
        reservedPaths.Add(renamed);
        return ResolvedOutputPath.Convert(renamed, ConflictResolution.Rename);
    }

    private static ResolvedOutputPath ConvertReplace(string proposedPath, ISet<string> reservedPaths)
    {
        reservedPaths.Add(proposedPath);
        return ResolvedOutputPath.Convert(proposedPath, ConflictResolution.Replace);
    }

    private static string GetSafeRelativeDirectory(string root, string directory)
    {
        try
        {
            string relative = Path.GetRelativePath(root, directory);
            // A source folder equal to the root or outside it yields an empty string, so the PDF
            // lands directly in the custom folder; any error is handled the same way.
            return relative is "." or ".." || relative.StartsWith("..", StringComparison.Ordinal)
                ? string.Empty
                : relative;
        }
        catch
        {
            return string.Empty;
        }
    }
}
