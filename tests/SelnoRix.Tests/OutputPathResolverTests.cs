/*
 * Tests how OutputPathResolver chooses the PDF path for a source file and whether that file should
 * be converted at all. ResolveAsync takes a file descriptor, the batch options, a set of output
 * paths already taken in the batch, and a cancellation token. Every test passes a
 * FixedConflictAnswer, so it can count whether the conflict service was asked. GetPreviewPath is
 * only given a descriptor and options, and it runs with no file on disk.
 */
using SelnoRix.Models;
using SelnoRix.Services;

namespace SelnoRix.Tests;

public sealed class OutputPathResolverTests
{
    /// <summary>
    /// Worked cases for an existing report.pdf: Replace keeps report.pdf, Rename moves to "report
    /// (1).pdf", and Skip gives no path and no conversion.
    /// </summary>
    [Theory]
    [InlineData(ConflictBehavior.Replace, true, "report.pdf")]
    [InlineData(ConflictBehavior.Rename, true, "report (1).pdf")]
    [InlineData(ConflictBehavior.Skip, false, null)]
    public async Task ExistingPdfFollowsTheConfiguredBehaviourWithoutAsking(ConflictBehavior behavior, bool converts, string? expectedName)
    {
        using var temp = new TempFolder();
        File.WriteAllText(temp.Combine("report.pdf"), "old");
        // The answer is Cancel because the next test shows that a Cancel answer throws, so an
        // unexpected call to the service would fail these cases as well as raise Calls.
        var conflicts = new FixedConflictAnswer(ConflictResolution.Cancel);

        ResolvedOutputPath result = await new OutputPathResolver(conflicts).ResolveAsync(
            Descriptor(temp.Combine("report.pub"), temp.Path),
            new BatchConversionOptions { ConflictBehavior = behavior },
            new HashSet<string>(),
            CancellationToken.None);

        Assert.Equal(converts, result.ShouldConvert);
        // A null expected name means Skip must leave OutputPath null, not point it at the existing
        // file.
        Assert.Equal(expectedName is null ? null : temp.Combine(expectedName), result.OutputPath);
        Assert.Equal(0, conflicts.Calls);
    }

    [Fact]
    public async Task AskTakesTheConflictServicesAnswerAndItsCancelStopsTheBatch()
    {
        using var temp = new TempFolder();
        File.WriteAllText(temp.Combine("report.pdf"), "old");
        var options = new BatchConversionOptions { ConflictBehavior = ConflictBehavior.Ask };
        var file = Descriptor(temp.Combine("report.pub"), temp.Path);
        var skipAnswer = new FixedConflictAnswer(ConflictResolution.Skip);

        ResolvedOutputPath skipped = await new OutputPathResolver(skipAnswer).ResolveAsync(file, options, new HashSet<string>(), CancellationToken.None);

        Assert.False(skipped.ShouldConvert);
        Assert.Equal(1, skipAnswer.Calls);
        // ThrowsAnyAsync also accepts derived exceptions such as TaskCanceledException, so the
        // test does not depend on which cancellation type the resolver throws.
        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => new OutputPathResolver(new FixedConflictAnswer(ConflictResolution.Cancel))
            .ResolveAsync(file, options, new HashSet<string>(), CancellationToken.None));
    }

    /// <summary>
    /// With false, the folder is empty at first; with true, an old x.pdf is already there, and
    /// Replace lets the first file take it.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task NameTakenEarlierInTheBatchIsRenamedWithoutAsking(bool pdfAlreadyOnDisk)
    {
        using var temp = new TempFolder();
        if (pdfAlreadyOnDisk)
        {
            Directory.CreateDirectory(temp.Combine("out"));
            File.WriteAllText(temp.Combine("out", "x.pdf"), "old");
        }

        var conflicts = new FixedConflictAnswer(ConflictResolution.Cancel);
        var resolver = new OutputPathResolver(conflicts);
        // Replace lets the first file overwrite the old PDF; the second must not overwrite the first's.
        var options = new BatchConversionOptions { OutputMode = OutputMode.CustomFolder, CustomOutputFolder = temp.Combine("out"), PreserveFolderStructure = false, ConflictBehavior = ConflictBehavior.Replace };
        // The same set goes to both calls. The second result only comes out as "x (1).pdf" because
        // the first call recorded its path in this set.
        var reserved = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        var first = await resolver.ResolveAsync(Descriptor(temp.Combine("a", "x.pub"), temp.Path), options, reserved, CancellationToken.None);
        var second = await resolver.ResolveAsync(Descriptor(temp.Combine("b", "x.pub"), temp.Path), options, reserved, CancellationToken.None);

        Assert.Equal(temp.Combine("out", "x.pdf"), first.OutputPath);
        Assert.Equal(temp.Combine("out", "x (1).pdf"), second.OutputPath);
        Assert.Equal(0, conflicts.Calls);
    }

    [Fact]
    public void PreviewKeepsTheStructureBelowTheSourceRootOrTakesTheExplicitFile()
    {
        var resolver = new OutputPathResolver(new FixedConflictAnswer(ConflictResolution.Cancel));
        string root = Path.Combine(Path.GetTempPath(), "in");
        var file = Descriptor(Path.Combine(root, "sub", "x.pub"), root);
        string output = Path.Combine(Path.GetTempPath(), "out");

        // Preserve folder structure is not set here, and the result keeps "sub", so the path below
        // the source root is mirrored under the output folder.
        Assert.Equal(Path.Combine(output, "sub", "x.pdf"), resolver.GetPreviewPath(file, new BatchConversionOptions { OutputMode = OutputMode.CustomFolder, CustomOutputFolder = output }));
        Assert.Equal(Path.Combine(output, "x.pdf"), resolver.GetPreviewPath(file, new BatchConversionOptions { OutputMode = OutputMode.CustomFolder, CustomOutputFolder = output, PreserveFolderStructure = false }));
        // SameFolderAsSource ignores CustomOutputFolder and puts the PDF beside the source.
        Assert.Equal(Path.Combine(root, "sub", "x.pdf"), resolver.GetPreviewPath(file, new BatchConversionOptions { OutputMode = OutputMode.SameFolderAsSource, CustomOutputFolder = output }));
        // With an explicit output file, its folder is used and its extension is replaced:
        // final.dat becomes final.pdf.
        Assert.Equal(Path.Combine(output, "final.pdf"), resolver.GetPreviewPath(file, new BatchConversionOptions { ExplicitOutputFile = Path.Combine(output, "final.dat") }));
    }

    /// <summary>
    /// Each descriptor gets a fresh Guid, so two descriptors never share an identity even when
    /// their paths match.
    /// </summary>
    private static ConversionFileDescriptor Descriptor(string sourcePath, string sourceRoot) => new(Guid.NewGuid(), sourcePath, sourceRoot);
}
