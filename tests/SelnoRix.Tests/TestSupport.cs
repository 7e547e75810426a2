using System.Diagnostics;
using SelnoRix.CommandLine;
using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;
using SelnoRix.Services;
using SelnoRix.Settings;

namespace SelnoRix.Tests;

/// <summary>
/// A folder under the system temp folder that is removed with the test.
/// </summary>
internal sealed class TempFolder : IDisposable
{
    public TempFolder()
    {
        Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SelnoRix.Tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path);
    }

    public string Path { get; }

    public string Combine(params string[] parts) => System.IO.Path.Combine([Path, .. parts]);

    /// <summary>
    /// Copies one of the Publisher documents in Data to the given place below this folder.
    /// </summary>
    public string CopyDocument(string documentName, params string[] targetParts)
    {
        string target = Combine(targetParts);
        Directory.CreateDirectory(System.IO.Path.GetDirectoryName(target)!);
        File.Copy(TestData.Document(documentName), target);
        return target;
    }

    public void Dispose()
    {
        try
        {
            Directory.Delete(Path, recursive: true);
        }
        catch (IOException)
        {
        }
    }
}

/// <summary>
/// Keeps settings and logs of a test in its own folder instead of beside the test runner.
/// </summary>
internal sealed class TestPortablePaths(string dataDirectory) : IPortablePathService
{
    public string ApplicationDirectory => dataDirectory;
    public string DataDirectory => dataDirectory;
    public string SettingsFilePath => Path.Combine(dataDirectory, "settings.json");
    public string LogsDirectory => Path.Combine(dataDirectory, "Logs");
    public bool IsInstalledMode => false;
    public string StorageModeName => "Test Storage";
    public string StorageDescription => "Test storage.";
}

/// <summary>
/// Answers conflicts with a fixed decision and counts how often it was asked.
/// </summary>
internal sealed class FixedConflictAnswer(ConflictResolution answer) : IConflictResolutionService
{
    public int Calls { get; private set; }

    public Task<ConflictResolution> ResolveConflictAsync(string outputPath, bool silent, CancellationToken cancellationToken)
    {
        Calls++;
        return Task.FromResult(answer);
    }
}

/// <summary>
/// Records progress reports synchronously, in the order they were made.
/// </summary>
internal sealed class RecordingProgress<T> : IProgress<T>
{
    public List<T> Reports { get; } = [];

    public void Report(T value) => Reports.Add(value);
}

internal static class TestData
{
    public static string Document(string name) => Path.Combine(AppContext.BaseDirectory, "Data", name);

    /// <summary>
    /// The text of a PDF, read with poppler's pdftotext.
    /// </summary>
    public static string PdfText(string pdfPath)
    {
        var startInfo = new ProcessStartInfo("pdftotext") { RedirectStandardOutput = true, UseShellExecute = false };
        startInfo.ArgumentList.Add(pdfPath);
        startInfo.ArgumentList.Add("-");
        using var process = Process.Start(startInfo)!;
        string text = process.StandardOutput.ReadToEnd();
        process.WaitForExit();
        return text;
    }

    /// <summary>
    /// The command line joined to the program's own classes as App does, with the built-in engine
    /// as the engine (PublisherAutomationEngine needs WPF) and settings and logs in the given folder.
    /// </summary>
    public static CommandLineRunner CreateRunner(string dataDirectory, IConflictResolutionService? conflicts = null)
    {
        var paths = new TestPortablePaths(dataDirectory);
        var settings = new SettingsService(paths);
        settings.Load();
        var logger = new AppLogger(paths);
        var resolver = new OutputPathResolver(conflicts ?? new FixedConflictAnswer(ConflictResolution.Rename));
        var conversion = new ConversionService(resolver, new BundledDocumentAutomationEngine(logger), logger);
        return new CommandLineRunner(new FileDiscoveryService(), conversion, settings, new PublisherDetectionService(), logger);
    }
}
