using SelnoRix.Services;

namespace SelnoRix.Tests;

public sealed class FileDiscoveryServiceTests
{
    [Fact]
    public void FolderSearchGoesIntoSubfoldersOnlyWhenRecursiveAndKeepsTheFolderAsRoot()
    {
        using var temp = new TempFolder();
        string top = temp.CopyDocument("newsletter.pub", "in", "top.pub");
        string nested = temp.CopyDocument("newsletter.pub", "in", "sub", "nested.pub");
        var service = new FileDiscoveryService();

        // Without includeSubfolders, only files directly in the folder are found.
        var flat = service.Discover([temp.Combine("in")], includeSubfolders: false);
        var recursive = service.Discover([temp.Combine("in")], includeSubfolders: true);

        Assert.Equal([top], flat.Files.Select(file => file.FullPath));
        // Order() is needed because the order in which files are enumerated is not fixed.
        Assert.Equal([nested, top], recursive.Files.Select(file => file.FullPath).Order());
        // Nested files keep the searched folder as their root, and the output paths mirror the
        // folders below that root.
        Assert.All(recursive.Files, file => Assert.Equal(temp.Combine("in"), file.SourceRoot));
    }

    [Fact]
    public void WildcardsAndRepeatedPathsYieldEachFileOnce()
    {
        using var temp = new TempFolder();
        string first = temp.CopyDocument("newsletter.pub", "a.pub");
        string second = temp.CopyDocument("spring-fair.pub", "b.pub");

        // A wildcard, the same file padded with spaces and quotes, an exact repeat and an empty
        // entry. The empty entry is dropped without a rejection.
        var result = new FileDiscoveryService().Discover([temp.Combine("*.pub"), $"  \"{first}\" ", first, ""], includeSubfolders: false);

        Assert.Equal([first, second], result.Files.Select(file => file.FullPath).Order());
        Assert.Empty(result.Rejected);
    }

    [Fact]
    public void RejectedPathsCarryTheirReasons()
    {
        using var temp = new TempFolder();
        File.WriteAllText(temp.Combine("notes.txt"), "text");
        File.WriteAllText(temp.Combine("~$lock.pub"), "lock");
        File.WriteAllText(temp.Combine("empty.pub"), string.Empty);

        var result = new FileDiscoveryService().Discover(
            [temp.Combine("notes.txt"), temp.Combine("~$lock.pub"), temp.Combine("empty.pub"), temp.Combine("gone.pub"), temp.Combine("nowhere", "*.pub")],
            includeSubfolders: false);

        Assert.Empty(result.Files);
        // Reasons come in the order of the input paths.
        Assert.Equal(
            ["Only .pub files are supported.", "Publisher/Office temporary lock file ignored.", "Empty Publisher file ignored.", "File or folder does not exist.", "Wildcard directory does not exist."],
            result.Rejected.Select(rejected => rejected.Reason));
    }
}
