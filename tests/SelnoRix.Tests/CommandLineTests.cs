using SelnoRix.CommandLine;

namespace SelnoRix.Tests;

/// <summary>
/// The command-line jobs, run through CommandLineRunner and the built-in engine on real Publisher
/// documents.
/// </summary>
public sealed class CommandLineTests
{
    [Fact]
    public async Task SingleFileConvertsToThePdfNamedWithTheDocumentsText()
    {
        using var temp = new TempFolder();
        string source = temp.CopyDocument("newsletter.pub", "in.pub");
        string output = temp.Combine("pdf", "out.pdf");

        int exitCode = await TestData.CreateRunner(temp.Combine("data")).RunAsync([source, output, "/engine:builtin"]);

        Assert.Equal(ExitCodes.Success, exitCode);
        Assert.Contains("Quarterly Newsletter", TestData.PdfText(output));
    }

    [Fact]
    public async Task RecursiveFolderKeepsTheStructureAndRepeatedRunsSkipOrRename()
    {
        using var temp = new TempFolder();
        temp.CopyDocument("newsletter.pub", "in", "newsletter.pub");
        temp.CopyDocument("spring-fair.pub", "in", "events", "spring-fair.pub");
        string output = temp.Combine("out");
        string data = temp.Combine("data");

        // /recursive takes in the events subfolder and mirrors it below the output folder.
        int first = await TestData.CreateRunner(data).RunAsync([temp.Combine("in"), output, "/recursive", "/silent"]);

        Assert.Equal(ExitCodes.Success, first);
        Assert.Contains("Quarterly Newsletter", TestData.PdfText(Path.Combine(output, "newsletter.pdf")));
        Assert.Contains("Spring Fair 2027", TestData.PdfText(Path.Combine(output, "events", "spring-fair.pdf")));

        // A skipped file counts as a partial failure.
        int skipped = await TestData.CreateRunner(data).RunAsync([temp.Combine("in"), output, "/silent", "/overwrite:skip"]);
        Assert.Equal(ExitCodes.PartialFailure, skipped);
        // Skipping must not produce a renamed copy either.
        Assert.False(File.Exists(Path.Combine(output, "newsletter (1).pdf")));

        // Rename keeps the existing PDF and writes the new one with a counter suffix.
        int renamed = await TestData.CreateRunner(data).RunAsync([temp.Combine("in"), output, "/silent", "/overwrite:rename"]);
        Assert.Equal(ExitCodes.Success, renamed);
        Assert.Contains("Quarterly Newsletter", TestData.PdfText(Path.Combine(output, "newsletter (1).pdf")));
    }

    [Fact]
    public async Task DiagnosticsSwitchLeavesTheImportedDrawing()
    {
        using var temp = new TempFolder();
        string source = temp.CopyDocument("spring-fair.pub", "spring-fair.pub");
        string output = temp.Combine("out", "fair.pdf");

        int exitCode = await TestData.CreateRunner(temp.Combine("data")).RunAsync([source, output, "/engine:builtin", "/diagnostics", "/silent"]);

        Assert.Equal(ExitCodes.Success, exitCode);
        Assert.Contains("Spring Fair 2027", TestData.PdfText(output));
        // The diagnostics copy goes into a folder beside the output PDF, named after the source
        // document with the .odg extension.
        Assert.True(File.Exists(temp.Combine("out", "SelnoRix Diagnostics", "spring-fair.odg")));
    }

    [Fact]
    public async Task ArgumentsDecideTheExitCodesBeforeAnythingIsConverted()
    {
        using var temp = new TempFolder();
        Directory.CreateDirectory(temp.Combine("empty"));
        File.WriteAllText(temp.Combine("empty", "notes.txt"), "not a publication");
        string data = temp.Combine("data");

        // /help succeeds without a source. An unknown engine name and a missing output path are
        // argument errors. A folder without a .pub file gives NoInput.
        Assert.Equal(ExitCodes.Success, await TestData.CreateRunner(data).RunAsync(["/help"]));
        Assert.Equal(ExitCodes.InvalidArguments, await TestData.CreateRunner(data).RunAsync(["a.pub", "b.pdf", "/engine:quantum", "/silent"]));
        Assert.Equal(ExitCodes.InvalidArguments, await TestData.CreateRunner(data).RunAsync(["a.pub", "/silent"]));
        Assert.Equal(ExitCodes.NoInput, await TestData.CreateRunner(data).RunAsync([temp.Combine("empty"), temp.Combine("out"), "/silent"]));
        // NoInput is returned before the output folder is created.
        Assert.False(Directory.Exists(temp.Combine("out")));
    }
}
