/*
 * Runs a conversion from command-line arguments instead of the window. It parses the arguments,
 * prints usage on request, checks that a conversion engine is detected, turns the inputs into file
 * descriptors, merges the switches with saved settings and passes everything to the conversion
 * service. Log entries are echoed to the console only when not silent. Every outcome becomes one
 * of the ExitCodes values, and Ctrl+C cancels the batch through a token rather than ending the
 * process.
 */
using System.IO;
using SelnoRix.Logging;
using SelnoRix.PublisherEngine;
using SelnoRix.Models;
using SelnoRix.Services;
using SelnoRix.Settings;

namespace SelnoRix.CommandLine;

public sealed class CommandLineRunner
{
    private readonly IFileDiscoveryService _fileDiscoveryService;
    private readonly IConversionService _conversionService;
    private readonly ISettingsService _settingsService;
    private readonly IPublisherDetectionService _publisherDetectionService;
    private readonly IAppLogger _logger;

    public CommandLineRunner(
        IFileDiscoveryService fileDiscoveryService,
        IConversionService conversionService,
        ISettingsService settingsService,
        IPublisherDetectionService publisherDetectionService,
        IAppLogger logger)
    {
        _fileDiscoveryService = fileDiscoveryService;
        _conversionService = conversionService;
        _settingsService = settingsService;
        _publisherDetectionService = publisherDetectionService;
        _logger = logger;
    }

    /// <summary>
    /// Returns an exit code instead of throwing. The checks run in the order help, argument errors,
    /// engine detection, conversion, and the first one that stops the run decides the code: "a.pub
    /// out.pdf /engine:fast" returns 5 before any engine is detected.
    /// </summary>
    public async Task<int> RunAsync(string[] args)
    {
        var parsed = Parse(args);
        // Help takes priority over every other switch, including /silent, so usage is printed even
        // in silent mode.
        if (parsed.ShowHelp)
        {
            ConsoleBridge.EnsureConsole();
            WriteUsage();
            return ExitCodes.Success;
        }

        if (!parsed.Silent)
        {
            ConsoleBridge.EnsureConsole();
            // Console output comes from this logger event, so in silent mode no handler is
            // attached and no log entry reaches the console.
            _logger.EntryWritten += (_, entry) => Console.WriteLine(entry.ToString());
        }

        // The invalid-argument message and usage are printed only when not silent; otherwise the
        // exit code alone reports the problem.
        if (parsed.InvalidReason is not null)
        {
            if (!parsed.Silent)
            {
                Console.Error.WriteLine(parsed.InvalidReason);
                WriteUsage();
            }

            return ExitCodes.InvalidArguments;
        }

        if (parsed.Inputs.Count == 0)
        {
            if (!parsed.Silent)
            {
                Console.Error.WriteLine("No input .pub files or folders were supplied.");
            }

            return ExitCodes.NoInput;
        }

        // Detection runs before any file is read; if it finds no engine, the status message is
        // logged as an error and the run ends with code 3.
        var engineInfo = _publisherDetectionService.Detect();
        if (!engineInfo.IsInstalled)
        {
            _logger.Error(engineInfo.Status);
            return ExitCodes.ConverterRuntimeMissing;
        }

        try
        {
            // BuildDescriptors is lazy, so file discovery actually runs in ToArray, inside the
            // try, where an exception becomes the fatal-error code.
            var descriptors = BuildDescriptors(parsed).ToArray();
            if (descriptors.Length == 0)
            {
                _logger.Warning("No Publisher files were found.");
                return ExitCodes.NoInput;
            }

            // Command-line runs always write to a custom folder. The conflict and engine switches
            // override saved settings, and intermediate documents are kept if either the switch or
            // the setting asks for them. Diagnostics go to a "SelnoRix Diagnostics" subfolder of
            // the output folder, or of the last output folder in settings when none was parsed.
            var options = new BatchConversionOptions
            {
                OutputMode = OutputMode.CustomFolder,
                CustomOutputFolder = parsed.OutputFolder,
                ExplicitOutputFile = parsed.ExplicitOutputFile,
                IncludeSubfolders = parsed.Recursive,
                PreserveFolderStructure = _settingsService.Settings.PreserveFolderStructure,
                ConflictBehavior = parsed.ConflictBehavior ?? _settingsService.Settings.ConflictBehavior,
                Silent = parsed.Silent,
                ConversionEnginePreference = parsed.EnginePreference
                    ?? _settingsService.Settings.ConversionEnginePreference,
                SaveIntermediateDocuments = parsed.SaveIntermediateDocuments
                    || _settingsService.Settings.SaveIntermediateDocuments,
                DiagnosticsFolder = Path.Combine(
                    parsed.OutputFolder ?? _settingsService.Settings.LastOutputFolder,
                    "SelnoRix Diagnostics")
            };

            using var cancellation = new CancellationTokenSource();
            // Setting Cancel to true stops Ctrl+C from ending the process, so the token can stop
            // the batch and the run can return the cancelled code.
            Console.CancelKeyPress += (_, eventArgs) =>
            {
                eventArgs.Cancel = true;
                cancellation.Cancel();
                _logger.Warning("Cancellation requested from console.");
            };

            // The progress callback only sets the console title: an OverallPercentage of 42.4
            // shows as "SelnoRix - 42%". Updates without batch data, and all updates in silent
            // mode, are ignored.
            var progress = new Progress<ConversionProgressUpdate>(update =>
            {
                if (!parsed.Silent && update.Batch is { } batch)
                {
                    try
                    {
                        Console.Title =
                            $"SelnoRix - {batch.OverallPercentage:0}%";
                    }
                    catch
                    {
                        // The console title is cosmetic and unavailable when output is redirected.
                    }
                }
            });

            var summary = await _conversionService
                .ConvertAsync(descriptors, options, progress, cancellation.Token)
                .ConfigureAwait(false);
            // A skip counts like a failure: only a batch with neither returns 0, so three
            // converted files and one skipped file return 1.
            return summary.HasFailures || summary.HasSkips ? ExitCodes.PartialFailure : ExitCodes.Success;
        }
        catch (OperationCanceledException)
        {
            // Any OperationCanceledException from the try block, such as one following Ctrl+C,
            // maps to code 4 and is not logged as an error.
            return ExitCodes.Cancelled;
        }
        catch (Exception ex)
        {
            _logger.Error("Fatal command-line conversion error.", ex);
            if (!parsed.Silent)
            {
                Console.Error.WriteLine(ex.Message);
            }

            return ExitCodes.FatalError;
        }
    }

    /// <summary>
    /// Yields one descriptor per file, each with a new Guid. An explicit single file skips
    /// discovery, so it is not filtered here, and its own folder becomes the source root.
    /// Otherwise, each path that discovery rejects is logged as a warning before the accepted files
    /// are yielded.
    /// </summary>
    private IEnumerable<ConversionFileDescriptor> BuildDescriptors(ParsedCommandLine parsed)
    {
        if (parsed.ExplicitInputFile is not null)
        {
            var path = Path.GetFullPath(parsed.ExplicitInputFile);
            yield return new ConversionFileDescriptor(
                Guid.NewGuid(),
                path,
                Path.GetDirectoryName(path) ?? Environment.CurrentDirectory);
            yield break;
        }

        var discovery = _fileDiscoveryService.Discover(parsed.Inputs, parsed.Recursive);
        foreach (var rejected in discovery.Rejected)
        {
            _logger.Warning($"Ignored {rejected.Path}: {rejected.Reason}");
        }

        foreach (var file in discovery.Files)
        {
            yield return new ConversionFileDescriptor(Guid.NewGuid(), file.FullPath, file.SourceRoot);
        }
    }

    private static ParsedCommandLine Parse(string[] args)
    {
        var result = new ParsedCommandLine();
        var inputs = new List<string>();

        foreach (var arg in args)
        {
            if (string.Equals(arg, "/?", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(arg, "/help", StringComparison.OrdinalIgnoreCase) ||
                string.Equals(arg, "--help", StringComparison.OrdinalIgnoreCase))
            {
                result.ShowHelp = true;
            }
            else if (string.Equals(arg, "/silent", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(arg, "--silent", StringComparison.OrdinalIgnoreCase))
            {
                result.Silent = true;
            }
            else if (string.Equals(arg, "/recursive", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(arg, "--recursive", StringComparison.OrdinalIgnoreCase))
            {
                result.Recursive = true;
            }
            else if (string.Equals(arg, "/diagnostics", StringComparison.OrdinalIgnoreCase) ||
                     string.Equals(arg, "--diagnostics", StringComparison.OrdinalIgnoreCase))
            {
                result.SaveIntermediateDocuments = true;
            }
            else if (arg.StartsWith("/engine:", StringComparison.OrdinalIgnoreCase) ||
                     arg.StartsWith("--engine:", StringComparison.OrdinalIgnoreCase))
            {
                // The value is the text after the first colon, lower-cased, so /ENGINE:Publisher
                // selects MicrosoftPublisher and an unknown value leaves the preference null.
                var value = arg[(arg.IndexOf(':') + 1)..];
                result.EnginePreference = value.ToLowerInvariant() switch
                {
                    "auto" => ConversionEnginePreference.Auto,
                    "publisher" or "microsoft" or "microsoftpublisher" => ConversionEnginePreference.MicrosoftPublisher,
                    "builtin" or "built-in" or "libre" => ConversionEnginePreference.BuiltIn,
                    _ => null
                };

                // A later bad switch replaces an earlier error message, and a later valid switch
                // does not clear it.
                if (result.EnginePreference is null)
                {
                    result.InvalidReason = "Invalid engine option. Use auto, publisher, or builtin.";
                }
            }
            else if (arg.StartsWith("/overwrite:", StringComparison.OrdinalIgnoreCase) ||
                     arg.StartsWith("--overwrite:", StringComparison.OrdinalIgnoreCase))
            {
                // Parsed the same way as the engine switch: --overwrite:AutoRename gives Rename.
                var value = arg[(arg.IndexOf(':') + 1)..];
                result.ConflictBehavior = value.ToLowerInvariant() switch
                {
                    "ask" => ConflictBehavior.Ask,
                    "replace" or "overwrite" => ConflictBehavior.Replace,
                    "rename" or "autorename" => ConflictBehavior.Rename,
                    "skip" => ConflictBehavior.Skip,
                    _ => null
                };
                if (result.ConflictBehavior is null)
                {
                    result.InvalidReason = "Invalid overwrite option. Use ask, replace, rename, or skip.";
                }
            }
            else
            {
                // Any other argument, including an unknown switch such as /foo, is taken as a path
                // with surrounding double quotes trimmed.
                inputs.Add(arg.Trim('"'));
            }
        }

        // Help skips the positional checks, so "/help" on its own is not reported as missing
        // paths.
        if (result.ShowHelp)
        {
            return result;
        }

        // The last positional is always the output, so at least two are needed; with fewer, the
        // inputs are kept and the run is marked invalid.
        if (inputs.Count < 2)
        {
            result.Inputs.AddRange(inputs);
            result.InvalidReason = "Command-line mode requires at least one input and one output path.";
            return result;
        }

        // For "a.pub b.pub Out", the output is "Out" and the sources are a.pub and b.pub.
        var output = inputs[^1];
        var sources = inputs.Take(inputs.Count - 1).ToArray();

        // Single-file mode needs exactly one source ending in .pub and an output ending in .pdf,
        // in any letter case. "Folder out.pdf" does not qualify and treats out.pdf as an output
        // folder name.
        if (sources.Length == 1 &&
            string.Equals(Path.GetExtension(sources[0]), ".pub", StringComparison.OrdinalIgnoreCase) &&
            string.Equals(Path.GetExtension(output), ".pdf", StringComparison.OrdinalIgnoreCase))
        {
            result.ExplicitInputFile = sources[0];
            result.ExplicitOutputFile = output;
            // "out.pdf" resolves to the current directory, which is also the fallback when
            // GetDirectoryName returns null.
            result.OutputFolder = Path.GetDirectoryName(Path.GetFullPath(output)) ?? Environment.CurrentDirectory;
            result.Inputs.Add(sources[0]);
            return result;
        }

        result.Inputs.AddRange(sources);
        result.OutputFolder = output;
        return result;
    }

    private static void WriteUsage()
    {
        // The exit-code line must match the constants in ExitCodes.
        string[] lines =
        [
            "SelnoRix command-line usage:",
            "  SelnoRix.exe input.pub output.pdf",
            "  SelnoRix.exe Folder OutputFolder",
            "  SelnoRix.exe Folder OutputFolder /recursive",
            "  SelnoRix.exe *.pub OutputFolder",
            "  SelnoRix.exe *.pub OutputFolder /silent /overwrite:rename",
            "  SelnoRix.exe *.pub OutputFolder /engine:auto",
            "  SelnoRix.exe input.pub output.pdf /engine:publisher",
            "  SelnoRix.exe input.pub output.pdf /engine:builtin /diagnostics",
            "",
            "Exit codes: 0 success, 1 partial failure, 2 no input, 3 converter runtime missing, 4 cancelled, 5 invalid arguments, 6 fatal error."
        ];

        foreach (var line in lines)
        {
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// Filled in by Parse; if InvalidReason is set and help was not requested, RunAsync stops with
    /// code 5 before engine detection.
    /// </summary>
    private sealed class ParsedCommandLine
    {
        public bool ShowHelp { get; set; }
        public bool Silent { get; set; }
        public bool Recursive { get; set; }
        public string? InvalidReason { get; set; }
        public string? OutputFolder { get; set; }
        public string? ExplicitInputFile { get; set; }
        public string? ExplicitOutputFile { get; set; }
        public ConflictBehavior? ConflictBehavior { get; set; }
        public ConversionEnginePreference? EnginePreference { get; set; }
        public bool SaveIntermediateDocuments { get; set; }
        public List<string> Inputs { get; } = [];
    }
}
