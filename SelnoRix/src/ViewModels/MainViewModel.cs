/*
 * Backs the main window: it holds the file queue, output and engine options, progress read-outs
 * and the activity log, and copies every option change into the settings service and saves it at
 * once. Paths from pickers, the clipboard or callers all go through AddPathsAsync, which runs
 * discovery on a worker thread and drops duplicates ignoring case. ConvertAsync stores the task
 * from ConvertCoreAsync, which hands descriptors to the conversion service and applies progress
 * reports only while their batch session is current. IsConverting gates every command through
 * RaiseCommandStates. PrepareForShutdownAsync cancels the stored task and waits for it, and log
 * entries from any thread are moved onto the dispatcher before they reach LogLines.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;
using SelnoRix.Services;
using SelnoRix.Settings;
using SelnoRix.Utilities;

namespace SelnoRix.ViewModels;

public sealed class MainViewModel : ObservableObject, IDisposable
{
    private readonly IFileDiscoveryService _fileDiscoveryService;
    private readonly IOutputPathPreviewService _outputPathPreviewService;
    private readonly IConversionService _conversionService;
    private readonly ISettingsService _settingsService;
    private readonly IPortablePathService _pathService;
    private readonly IAppLogger _logger;
    private readonly IDialogService _dialogService;
    private readonly IThemeService _themeService;
    private readonly IPublisherDetectionService _publisherDetectionService;
    private readonly IProcessLauncher _processLauncher;
    /// <summary>
    /// Ticks once a second during a batch so the elapsed and remaining text keep moving between
    /// progress reports; ConvertCoreAsync starts it and its finally block stops it.
    /// </summary>
    private readonly DispatcherTimer _progressTimer;
    /// <summary>
    /// Measures the running batch; UpdateTimeMetrics reads Elapsed for the elapsed text and
    /// IsRunning to decide whether an estimate is still shown.
    /// </summary>
    private readonly Stopwatch _conversionStopwatch = new();

    /// <summary>
    /// Set only from the start of a batch until its finally block; cancel, shutdown and Dispose
    /// reach it through null-conditional calls, so they do nothing while idle.
    /// </summary>
    private CancellationTokenSource? _conversionCancellation;
    /// <summary>
    /// Starts as a completed task so PrepareForShutdownAsync returns at once if no batch has ever
    /// run; each ConvertAsync call that is not blocked by shutdown replaces it.
    /// </summary>
    private Task _activeConversionTask = Task.CompletedTask;
    /// <summary>
    /// Set by PrepareForShutdownAsync: ConvertAsync refuses new batches and ConvertCoreAsync skips
    /// its result dialogs while it is true; ResetShutdownRequest clears it.
    /// </summary>
    private bool _shutdownRequested;
    private AppTheme _selectedTheme;
    private bool _includeSubfolders;
    private bool _preserveFolderStructure;
    private bool _outputSameFolder = true;
    private string _outputFolder = string.Empty;
    private ConflictBehavior _conflictBehavior;
    private ConversionEnginePreference _conversionEnginePreference;
    private bool _saveIntermediateDocuments;
    private string _engineStatusText = "Detecting conversion engines...";
    private string _conversionFidelityNote = string.Empty;
    private bool _isConverting;
    /// <summary>
    /// Incremented for each batch; the progress callback captures the value at start and ignores
    /// reports whose captured id no longer matches.
    /// </summary>
    private long _conversionSessionId;
    private bool _isDragOverlayVisible;
    private double _overallProgress;
    private string _currentFile = "-";
    private string _currentOutputFile = "-";
    private string _percentageText = "0%";
    private string _elapsedText = "00:00:00";
    private string _remainingText = "--:--:--";
    private string _filesPerMinuteText = "0.0";
    private string _statusText = "Ready";
    private int _completedCount;
    private int _failedCount;
    private int _skippedCount;
    private int _cancelledCount;
    private int _remainingCount;
    /// <summary>
    /// Last batch section received from progress; UpdateTimeMetrics takes the remaining-time
    /// estimate from it, and ResetProgressSummary clears it so an old estimate is not shown.
    /// </summary>
    private BatchProgressSnapshot? _lastBatchSnapshot;

    public MainViewModel(
        IFileDiscoveryService fileDiscoveryService,
        IOutputPathPreviewService outputPathPreviewService,
        IConversionService conversionService,
        ISettingsService settingsService,
        IPortablePathService pathService,
        IAppLogger logger,
        IDialogService dialogService,
        IThemeService themeService,
        IPublisherDetectionService publisherDetectionService,
        IProcessLauncher processLauncher)
    {
        _fileDiscoveryService = fileDiscoveryService;
        _outputPathPreviewService = outputPathPreviewService;
        _conversionService = conversionService;
        _settingsService = settingsService;
        _pathService = pathService;
        _logger = logger;
        _dialogService = dialogService;
        _themeService = themeService;
        _publisherDetectionService = publisherDetectionService;
        _processLauncher = processLauncher;

        // The handler keeps RemainingCount and command availability in step with adds, removes and
        // clears.
        Files.CollectionChanged += OnFilesCollectionChanged;
        _logger.EntryWritten += OnLogEntryWritten;
        _progressTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        _progressTimer.Tick += (_, _) => UpdateTimeMetrics();

        // Each predicate reads IsConverting, Files.Count or LogLines.Count; the UI only re-queries
        // them when RaiseCommandStates runs.
        AddFilesCommand = new AsyncRelayCommand(AddFilesAsync, () => !IsConverting);
        AddFolderCommand = new AsyncRelayCommand(AddFolderAsync, () => !IsConverting);
        BrowseOutputFolderCommand = new AsyncRelayCommand(BrowseOutputFolderAsync, () => !IsConverting);
        ConvertCommand = new AsyncRelayCommand(ConvertAsync, () => Files.Count > 0 && !IsConverting);
        CancelCommand = new RelayCommand(CancelConversion, () => IsConverting);
        ClearCommand = new RelayCommand(ClearFiles, () => Files.Count > 0 && !IsConverting);
        RemoveCompletedCommand = new RelayCommand(RemoveCompleted, () => Files.Count > 0 && !IsConverting);
        CopyLogCommand = new RelayCommand(CopyLog, () => LogLines.Count > 0);
        SaveLogCommand = new RelayCommand(SaveLog, () => LogLines.Count > 0);
        ClearLogCommand = new RelayCommand(ClearLog, () => LogLines.Count > 0);
        PastePathsCommand = new AsyncRelayCommand(PastePathsAsync, () => !IsConverting);
        ThemeChoices = Enum.GetValues<AppTheme>();

        // LoadFromSettings writes backing fields directly, so the property setters, which apply
        // the theme and save settings, do not run during construction; the engine status is
        // computed afterwards so it reflects the loaded preference.
        LoadFromSettings();
        RefreshEngineStatus();
        // Goes through OnLogEntryWritten like any other entry, so the first log line already
        // appears in LogLines.
        _logger.Info("Ready...");
    }

    public ObservableCollection<ConversionFileItem> Files { get; } = [];
    public ObservableCollection<string> LogLines { get; } = [];
    public IReadOnlyList<AppTheme> ThemeChoices { get; }

    public AsyncRelayCommand AddFilesCommand { get; }
    public AsyncRelayCommand AddFolderCommand { get; }
    public AsyncRelayCommand BrowseOutputFolderCommand { get; }
    public AsyncRelayCommand ConvertCommand { get; }
    public RelayCommand CancelCommand { get; }
    public RelayCommand ClearCommand { get; }
    public RelayCommand RemoveCompletedCommand { get; }
    public RelayCommand CopyLogCommand { get; }
    public RelayCommand SaveLogCommand { get; }
    public RelayCommand ClearLogCommand { get; }
    public AsyncRelayCommand PastePathsCommand { get; }

    public string StorageModeName => _pathService.StorageModeName;
    public string StorageDescription => _pathService.StorageDescription;
    public string DataDirectory => _pathService.DataDirectory;
    /// <summary>
    /// Shows a placeholder when the logger has no current file path.
    /// </summary>
    public string LogFilePath => string.IsNullOrWhiteSpace(_logger.CurrentLogFilePath) ? "Log file unavailable" : _logger.CurrentLogFilePath;

    /// <summary>
    /// Settings, theme and save are touched only on a real change, because SetProperty returns
    /// false for an equal value; the main window may still be null, in which case null is passed to
    /// the theme service.
    /// </summary>
    public AppTheme SelectedTheme
    {
        get => _selectedTheme;
        set
        {
            if (SetProperty(ref _selectedTheme, value))
            {
                _settingsService.Settings.Theme = value;
                _themeService.Apply(value, Application.Current?.MainWindow);
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// Unlike PreserveFolderStructure, this does not refresh previews; discovery reads it on the
    /// next AddPathsAsync.
    /// </summary>
    public bool IncludeSubfolders
    {
        get => _includeSubfolders;
        set
        {
            if (SetProperty(ref _includeSubfolders, value))
            {
                _settingsService.Settings.IncludeSubfolders = value;
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// Folder structure changes where outputs go, so previews of files not yet completed are
    /// recomputed before saving.
    /// </summary>
    public bool PreserveFolderStructure
    {
        get => _preserveFolderStructure;
        set
        {
            if (SetProperty(ref _preserveFolderStructure, value))
            {
                _settingsService.Settings.PreserveFolderStructure = value;
                RefreshOutputPreviews();
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// The settings mode is written only when this becomes true; when OutputCustomFolder sets it
    /// false, only the field and change notification happen and OutputCustomFolder records
    /// CustomFolder itself. Together the two behave as a radio pair.
    /// </summary>
    public bool OutputSameFolder
    {
        get => _outputSameFolder;
        set
        {
            if (SetProperty(ref _outputSameFolder, value) && value)
            {
                _settingsService.Settings.OutputMode = OutputMode.SameFolderAsSource;
                OnPropertyChanged(nameof(OutputCustomFolder));
                RefreshOutputPreviews();
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// Derived from _outputSameFolder rather than stored. A false assignment is ignored because the
    /// pair is deselected by setting the other option. Setting true writes CustomFolder and saves
    /// even when it was already selected.
    /// </summary>
    public bool OutputCustomFolder
    {
        get => !_outputSameFolder;
        set
        {
            if (!value)
            {
                return;
            }

            // The OutputSameFolder setter raises its own change; OutputCustomFolder needs the
            // explicit notification below because that setter only notifies it when switching to
            // true.
            OutputSameFolder = false;
            _settingsService.Settings.OutputMode = OutputMode.CustomFolder;
            OnPropertyChanged(nameof(OutputCustomFolder));
            RefreshOutputPreviews();
            PersistSettings();
        }
    }

    /// <summary>
    /// Any change is remembered as LastOutputFolder, even while same-folder mode is active, so the
    /// folder survives switching modes.
    /// </summary>
    public string OutputFolder
    {
        get => _outputFolder;
        set
        {
            if (SetProperty(ref _outputFolder, value))
            {
                _settingsService.Settings.LastOutputFolder = value;
                RefreshOutputPreviews();
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// The four flag properties are notified so that exactly the matching radio button reads true.
    /// </summary>
    public ConflictBehavior ConflictBehavior
    {
        get => _conflictBehavior;
        set
        {
            if (SetProperty(ref _conflictBehavior, value))
            {
                _settingsService.Settings.ConflictBehavior = value;
                PersistSettings();
                OnPropertyChanged(nameof(ConflictAsk));
                OnPropertyChanged(nameof(ConflictReplace));
                OnPropertyChanged(nameof(ConflictRename));
                OnPropertyChanged(nameof(ConflictSkip));
            }
        }
    }

    /// <summary>
    /// False assignments are ignored: unchecking happens because another button set its own value.
    /// For example, checking Rename sets ConflictBehavior to Rename, whose setter makes ConflictAsk
    /// read false.
    /// </summary>
    public bool ConflictAsk
    {
        get => ConflictBehavior == ConflictBehavior.Ask;
        set
        {
            if (value)
            {
                ConflictBehavior = ConflictBehavior.Ask;
            }
        }
    }

    public bool ConflictReplace
    {
        get => ConflictBehavior == ConflictBehavior.Replace;
        set
        {
            if (value)
            {
                ConflictBehavior = ConflictBehavior.Replace;
            }
        }
    }

    public bool ConflictRename
    {
        get => ConflictBehavior == ConflictBehavior.Rename;
        set
        {
            if (value)
            {
                ConflictBehavior = ConflictBehavior.Rename;
            }
        }
    }

    public bool ConflictSkip
    {
        get => ConflictBehavior == ConflictBehavior.Skip;
        set
        {
            if (value)
            {
                ConflictBehavior = ConflictBehavior.Skip;
            }
        }
    }

    /// <summary>
    /// A preference change reruns detection so the status and fidelity texts describe the newly
    /// chosen engine.
    /// </summary>
    public ConversionEnginePreference ConversionEnginePreference
    {
        get => _conversionEnginePreference;
        set
        {
            if (SetProperty(ref _conversionEnginePreference, value))
            {
                _settingsService.Settings.ConversionEnginePreference = value;
                OnPropertyChanged(nameof(EngineAuto));
                OnPropertyChanged(nameof(EngineMicrosoftPublisher));
                OnPropertyChanged(nameof(EngineBuiltIn));
                RefreshEngineStatus();
                PersistSettings();
            }
        }
    }

    /// <summary>
    /// Same radio pattern as the conflict flags: only a true assignment changes the preference.
    /// </summary>
    public bool EngineAuto
    {
        get => ConversionEnginePreference == ConversionEnginePreference.Auto;
        set { if (value) ConversionEnginePreference = ConversionEnginePreference.Auto; }
    }

    public bool EngineMicrosoftPublisher
    {
        get => ConversionEnginePreference == ConversionEnginePreference.MicrosoftPublisher;
        set { if (value) ConversionEnginePreference = ConversionEnginePreference.MicrosoftPublisher; }
    }

    public bool EngineBuiltIn
    {
        get => ConversionEnginePreference == ConversionEnginePreference.BuiltIn;
        set { if (value) ConversionEnginePreference = ConversionEnginePreference.BuiltIn; }
    }

    public bool SaveIntermediateDocuments
    {
        get => _saveIntermediateDocuments;
        set
        {
            if (SetProperty(ref _saveIntermediateDocuments, value))
            {
                _settingsService.Settings.SaveIntermediateDocuments = value;
                PersistSettings();
            }
        }
    }

    public string EngineStatusText
    {
        get => _engineStatusText;
        private set => SetProperty(ref _engineStatusText, value);
    }

    public string ConversionFidelityNote
    {
        get => _conversionFidelityNote;
        private set => SetProperty(ref _conversionFidelityNote, value);
    }

    /// <summary>
    /// Changing this re-evaluates every command's availability and notifies IsIdle, which has no
    /// field of its own.
    /// </summary>
    public bool IsConverting
    {
        get => _isConverting;
        private set
        {
            if (SetProperty(ref _isConverting, value))
            {
                RaiseCommandStates();
                OnPropertyChanged(nameof(IsIdle));
            }
        }
    }

    public bool IsIdle => !IsConverting;

    public bool IsDragOverlayVisible
    {
        get => _isDragOverlayVisible;
        set => SetProperty(ref _isDragOverlayVisible, value);
    }

    /// <summary>
    /// Stored through SafeProgress, so for example 130 becomes 100 and NaN becomes 0.
    /// </summary>
    public double OverallProgress
    {
        get => _overallProgress;
        private set => SetProperty(ref _overallProgress, SafeProgress(value));
    }

    public string CurrentFile
    {
        get => _currentFile;
        private set => SetProperty(ref _currentFile, value);
    }

    public string CurrentOutputFile
    {
        get => _currentOutputFile;
        private set => SetProperty(ref _currentOutputFile, value);
    }

    public string PercentageText
    {
        get => _percentageText;
        private set => SetProperty(ref _percentageText, value);
    }

    public string ElapsedText
    {
        get => _elapsedText;
        private set => SetProperty(ref _elapsedText, value);
    }

    public string RemainingText
    {
        get => _remainingText;
        private set => SetProperty(ref _remainingText, value);
    }

    public string FilesPerMinuteText
    {
        get => _filesPerMinuteText;
        private set => SetProperty(ref _filesPerMinuteText, value);
    }

    public string StatusText
    {
        get => _statusText;
        private set => SetProperty(ref _statusText, value);
    }

    public int CompletedCount
    {
        get => _completedCount;
        private set => SetProperty(ref _completedCount, value);
    }

    public int FailedCount
    {
        get => _failedCount;
        private set => SetProperty(ref _failedCount, value);
    }

    public int SkippedCount
    {
        get => _skippedCount;
        private set => SetProperty(ref _skippedCount, value);
    }

    public int CancelledCount
    {
        get => _cancelledCount;
        private set => SetProperty(ref _cancelledCount, value);
    }

    public int RemainingCount
    {
        get => _remainingCount;
        private set => SetProperty(ref _remainingCount, value);
    }

    /// <summary>
    /// Unhooks both event handlers so later log entries and list changes no longer reach this
    /// instance, and signals any running batch to cancel without waiting for it.
    /// </summary>
    public void Dispose()
    {
        _logger.EntryWritten -= OnLogEntryWritten;
        Files.CollectionChanged -= OnFilesCollectionChanged;
        _progressTimer.Stop();
        _conversionCancellation?.Cancel();
        _conversionCancellation?.Dispose();
        _conversionCancellation = null;
    }

    /// <summary>
    /// Sets the shutdown flag before cancelling so that a batch finishing during the wait shows no
    /// dialogs and no new one can start. Returns true when the stored conversion task ends within
    /// the timeout, and false when WaitAsync times out.
    /// </summary>
    public async Task<bool> PrepareForShutdownAsync(TimeSpan timeout)
    {
        _shutdownRequested = true;
        _conversionCancellation?.Cancel();
        if (IsConverting)
        {
            StatusText = "Cancelling before exit...";
        }
        try
        {
            await _activeConversionTask.WaitAsync(timeout).ConfigureAwait(true);
            return true;
        }
        catch (TimeoutException)
        {
            return false;
        }
    }

    /// <summary>
    /// Only the flag is cleared; a cancellation already requested by PrepareForShutdownAsync is not
    /// undone.
    /// </summary>
    public void ResetShutdownRequest()
    {
        _shutdownRequested = false;
    }

    /// <summary>
    /// Ignored during a conversion. Blank entries are removed first, and an input with none left
    /// returns before discovery, settings or progress are touched.
    /// </summary>
    public async Task AddPathsAsync(IEnumerable<string> paths)
    {
        if (IsConverting)
        {
            return;
        }

        var inputPaths = paths.Where(p => !string.IsNullOrWhiteSpace(p)).ToArray();
        if (inputPaths.Length == 0)
        {
            return;
        }

        // Discovery runs on the thread pool so folder scans do not block the UI;
        // ConfigureAwait(true) brings execution back to the UI thread, which must own changes to
        // Files.
        var discovery = await Task.Run(() => _fileDiscoveryService.Discover(inputPaths, IncludeSubfolders)).ConfigureAwait(true);
        foreach (var rejected in discovery.Rejected)
        {
            _logger.Warning($"Ignored {rejected.Path}: {rejected.Reason}");
        }

        // The set is seeded with paths already queued and compared ignoring case, so Add returning
        // false catches both earlier entries and repeats within this discovery, e.g. C:\A\x.pub
        // followed by c:\a\X.PUB.
        var existing = Files.Select(f => f.FullPath).ToHashSet(StringComparer.OrdinalIgnoreCase);
        var added = 0;
        foreach (var sourceFile in discovery.Files)
        {
            if (!existing.Add(sourceFile.FullPath))
            {
                _logger.Warning($"Duplicate ignored: {sourceFile.FullPath}");
                continue;
            }

            Files.Add(new ConversionFileItem(sourceFile.FullPath, sourceFile.SourceRoot));
            added++;
        }

        if (added > 0)
        {
            // The folder comes from the first discovered file even if that file was a duplicate;
            // GetDirectoryName returns null for a root path, in which case the previous folder is
            // kept.
            var first = discovery.Files.First().FullPath;
            _settingsService.Settings.LastInputFolder = Path.GetDirectoryName(first) ?? _settingsService.Settings.LastInputFolder;
            _logger.Success($"Added {added} Publisher file(s).");
        }

        // Previews, the summary and settings are refreshed even when every file was a duplicate.
        RefreshOutputPreviews();
        ResetProgressSummary();
        PersistSettings();
    }

    /// <summary>
    /// Refused while converting. The items are copied to an array first, so a lazy query over
    /// Files, such as the one from RemoveCompleted, is not enumerated while Files is being
    /// modified.
    /// </summary>
    public void RemoveItems(IEnumerable<ConversionFileItem> items)
    {
        if (IsConverting)
        {
            return;
        }

        var toRemove = items.ToArray();
        foreach (var item in toRemove)
        {
            Files.Remove(item);
        }

        if (toRemove.Length > 0)
        {
            _logger.Info($"Removed {toRemove.Length} file(s).");
        }
    }

    /// <summary>
    /// A null item does nothing.
    /// </summary>
    public void OpenSourceLocation(ConversionFileItem item)
    {
        if (item is not null)
        {
            _processLauncher.OpenFileLocation(item.FullPath);
        }
    }

    /// <summary>
    /// Nothing happens before an output path has been set.
    /// </summary>
    public void OpenOutputLocation(ConversionFileItem item)
    {
        if (item is not null && !string.IsNullOrWhiteSpace(item.OutputPath))
        {
            _processLauncher.OpenFileLocation(item.OutputPath);
        }
    }

    /// <summary>
    /// An empty selection joins to an empty string, so the clipboard is left untouched.
    /// </summary>
    public void CopySelectedPaths(IEnumerable<ConversionFileItem> items)
    {
        var text = string.Join(Environment.NewLine, items.Select(i => i.FullPath));
        if (!string.IsNullOrWhiteSpace(text))
        {
            Clipboard.SetText(text);
        }
    }

    /// <summary>
    /// Only items carrying an error message are included, one "name: message" line each.
    /// </summary>
    public void CopySelectedErrors(IEnumerable<ConversionFileItem> items)
    {
        var text = string.Join(Environment.NewLine, items
            .Where(i => !string.IsNullOrWhiteSpace(i.ErrorMessage))
            .Select(i => $"{i.FileName}: {i.ErrorMessage}"));
        if (!string.IsNullOrWhiteSpace(text))
        {
            Clipboard.SetText(text);
        }
    }

    /// <summary>
    /// Size and position are recorded only in the normal state, so maximized or minimized bounds
    /// are not stored; non-finite values fall back to 1180 by 820 at 0,0, and the placement flag is
    /// false unless both Left and Top are finite. Settings are saved in every state.
    /// </summary>
    public void SaveWindowPlacement(Window window)
    {
        if (window.WindowState == WindowState.Normal)
        {
            _settingsService.Settings.WindowWidth = SanitizeWindowNumber(window.Width, 1180);
            _settingsService.Settings.WindowHeight = SanitizeWindowNumber(window.Height, 820);
            _settingsService.Settings.WindowLeft = SanitizeWindowNumber(window.Left, 0);
            _settingsService.Settings.WindowTop = SanitizeWindowNumber(window.Top, 0);
            _settingsService.Settings.HasWindowPlacement = double.IsFinite(window.Left) && double.IsFinite(window.Top);
        }

        PersistSettings();
    }

    /// <summary>
    /// Size is raised to at least 980 by 700, so a stored width of 600 becomes 980 and a NaN width
    /// becomes 1180. Position is applied only when a placement was recorded and both coordinates
    /// are finite; otherwise the window keeps its own start location.
    /// </summary>
    public void RestoreWindowPlacement(Window window)
    {
        var settings = _settingsService.Settings;
        window.Width = Math.Max(980, SanitizeWindowNumber(settings.WindowWidth, 1180));
        window.Height = Math.Max(700, SanitizeWindowNumber(settings.WindowHeight, 820));
        if (settings.HasWindowPlacement && double.IsFinite(settings.WindowLeft) && double.IsFinite(settings.WindowTop))
        {
            window.Left = settings.WindowLeft;
            window.Top = settings.WindowTop;
        }
    }

    /// <summary>
    /// Replaces NaN or infinity with the fallback; finite values pass through unchanged.
    /// </summary>
    private static double SanitizeWindowNumber(double value, double fallback)
    {
        return double.IsFinite(value) ? value : fallback;
    }

    /// <summary>
    /// The picker opens at the last input folder, and whatever it returns goes to AddPathsAsync,
    /// which drops blank entries.
    /// </summary>
    private async Task AddFilesAsync()
    {
        var files = _dialogService.PickPublisherFiles(_settingsService.Settings.LastInputFolder);
        await AddPathsAsync(files).ConfigureAwait(true);
    }

    /// <summary>
    /// The chosen folder is stored before discovery; AddPathsAsync may then replace it with the
    /// directory of the first discovered file, which can be a subfolder.
    /// </summary>
    private async Task AddFolderAsync()
    {
        var folder = _dialogService.PickFolder(_settingsService.Settings.LastInputFolder, "Choose a folder containing Microsoft Publisher files.");
        if (!string.IsNullOrWhiteSpace(folder))
        {
            _settingsService.Settings.LastInputFolder = folder;
            await AddPathsAsync([folder]).ConfigureAwait(true);
        }
    }

    /// <summary>
    /// Switching to custom mode comes before assigning the folder, and each setter saves settings
    /// on its own. The work is synchronous; a completed task is returned to fit AsyncRelayCommand.
    /// </summary>
    private Task BrowseOutputFolderAsync()
    {
        var folder = _dialogService.PickFolder(OutputFolder, "Choose the PDF output folder.");
        if (!string.IsNullOrWhiteSpace(folder))
        {
            OutputCustomFolder = true;
            OutputFolder = folder;
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// A file drop list wins over text when both are present; text is split into paths by
    /// PathListParser. Nothing usable leaves a warning in the log and the queue unchanged.
    /// </summary>
    private async Task PastePathsAsync()
    {
        var paths = new List<string>();
        if (Clipboard.ContainsFileDropList())
        {
            var list = Clipboard.GetFileDropList();
            paths.AddRange(list.Cast<string>());
        }
        else if (Clipboard.ContainsText())
        {
            paths.AddRange(PathListParser.Parse(Clipboard.GetText()));
        }

        if (paths.Count == 0)
        {
            _logger.Warning("Clipboard does not contain file paths.");
            return;
        }

        await AddPathsAsync(paths).ConfigureAwait(true);
    }

    /// <summary>
    /// Storing the task lets PrepareForShutdownAsync wait for it. During shutdown a completed task
    /// is returned and the stored task is left as it was.
    /// </summary>
    private Task ConvertAsync()
    {
        if (_shutdownRequested)
        {
            return Task.CompletedTask;
        }

        _activeConversionTask = ConvertCoreAsync();
        return _activeConversionTask;
    }

    /// <summary>
    /// Returns quietly with an empty queue or when a batch is already running, and stops before any
    /// state changes when custom output is chosen without a folder.
    /// </summary>
    private async Task ConvertCoreAsync()
    {
        if (Files.Count == 0 || IsConverting)
        {
            return;
        }

        if (!OutputSameFolder && string.IsNullOrWhiteSpace(OutputFolder))
        {
            _dialogService.ShowError("Output folder required", "Choose a custom output folder or select 'Same folder as source'.");
            return;
        }

        ResetProgressSummary();
        // Every item is reset, including ones completed earlier, so the whole queue is converted
        // again.
        foreach (var file in Files)
        {
            file.Status = ConversionStatus.Pending;
            file.Progress = 0;
            file.ErrorMessage = string.Empty;
        }

        PersistSettings();
        // Setting IsConverting disables the editing commands and enables Cancel before the token
        // source, timer and stopwatch start.
        IsConverting = true;
        _conversionCancellation = new CancellationTokenSource();
        _conversionStopwatch.Restart();
        _progressTimer.Start();
        StatusText = "Starting";

        // The service receives a snapshot of descriptors rather than the observable collection
        // itself.
        var descriptors = Files.Select(f => f.ToDescriptor()).ToArray();
        var options = CreateBatchOptions(silent: false);
        var sessionId = ++_conversionSessionId;
        // Progress is created on the UI thread, so reports are posted back to it. The check drops
        // reports arriving after IsConverting went false or belonging to an earlier session.
        var progress = new Progress<ConversionProgressUpdate>(update =>
        {
            if (!IsConverting || sessionId != _conversionSessionId)
            {
                return;
            }

            ApplyProgressUpdate(update);
        });
        string? completionInfo = null;
        string? errorMessage = null;

        try
        {
            var summary = await _conversionService.ConvertAsync(descriptors, options, progress, _conversionCancellation.Token).ConfigureAwait(true);
            CompletedCount = summary.CompletedFiles;
            FailedCount = summary.FailedFiles;
            SkippedCount = summary.SkippedFiles;
            CancelledCount = summary.CancelledFiles;
            // Files not accounted for by the summary are counted as remaining, e.g. 10 total, 6
            // completed, 1 failed, 1 skipped and 0 cancelled leaves 2; a negative result is
            // clamped to 0.
            RemainingCount = Math.Max(0, summary.TotalFiles - summary.CompletedFiles - summary.FailedFiles - summary.SkippedFiles - summary.CancelledFiles);
            OverallProgress = 100;
            PercentageText = "100%";
            RemainingText = "00:00:00";
            StatusText = summary.HasFailures ? "Completed with errors" : "Completed";

            // An info dialog is prepared only when there were failures; a clean run just updates
            // the status text.
            if (summary.HasFailures)
            {
                completionInfo =
                    $"Completed {summary.CompletedFiles} of {summary.TotalFiles} file(s). Failed: {summary.FailedFiles}. Skipped: {summary.SkippedFiles}.";
            }
        }
        catch (OperationCanceledException)
        {
            StatusText = "Cancelled";
        }
        catch (Exception ex)
        {
            var friendly = ExceptionFormatter.ToFriendlyMessage(ex, "Conversion failed.");
            _logger.Error(friendly, ex);
            StatusText = "Error";
            errorMessage = friendly;
        }
        finally
        {
            // The stopwatch is stopped before UpdateTimeMetrics so it writes the final elapsed
            // time and a remaining time of 00:00:00. Clearing IsConverting re-enables commands and
            // makes the progress callback ignore late reports; previews are recomputed for files
            // not completed.
            _progressTimer.Stop();
            _conversionStopwatch.Stop();
            UpdateTimeMetrics();
            _conversionCancellation?.Dispose();
            _conversionCancellation = null;
            IsConverting = false;
            RefreshOutputPreviews();
        }

        // Dialogs open after cleanup so the window is already idle behind them; both are
        // suppressed when shutdown was requested.
        if (!_shutdownRequested && completionInfo is not null)
        {
            _dialogService.ShowInfo("Conversion complete", completionInfo);
        }

        if (!_shutdownRequested && errorMessage is not null)
        {
            _dialogService.ShowError("Conversion failed", errorMessage);
        }
    }

    /// <summary>
    /// Cancel only signals the token; the log states that the current export is expected to finish
    /// before the batch stops.
    /// </summary>
    private void CancelConversion()
    {
        _conversionCancellation?.Cancel();
        StatusText = "Cancelling...";
        _logger.Warning("Cancellation requested. The current export will finish before the batch stops.");
    }

    /// <summary>
    /// Refused while converting; clearing the queue also resets the summary, so RemainingCount
    /// returns to 0 and the status to Ready.
    /// </summary>
    private void ClearFiles()
    {
        if (IsConverting)
        {
            return;
        }

        Files.Clear();
        ResetProgressSummary();
        _logger.Info("File list cleared.");
    }

    /// <summary>
    /// Goes through RemoveItems, so it is also refused while converting.
    /// </summary>
    private void RemoveCompleted()
    {
        var completed = Files.Where(f => f.Status == ConversionStatus.Completed).ToArray();
        RemoveItems(completed);
    }

    /// <summary>
    /// Copies the in-memory lines, one entry per line.
    /// </summary>
    private void CopyLog()
    {
        Clipboard.SetText(string.Join(Environment.NewLine, LogLines));
    }

    /// <summary>
    /// The suggested file name is the current log file name; a cancelled dialog does nothing, and
    /// save errors are shown in a dialog.
    /// </summary>
    private void SaveLog()
    {
        var target = _dialogService.PickSaveFile("Save activity log", "Text log (*.txt)|*.txt", Path.GetFileName(_logger.CurrentLogFilePath));
        if (string.IsNullOrWhiteSpace(target))
        {
            return;
        }

        try
        {
            _logger.SaveCopy(target);
            _logger.Success($"Saved log copy to {target}");
        }
        catch (Exception ex)
        {
            _dialogService.ShowError("Save log failed", ex.Message);
        }
    }

    /// <summary>
    /// Both the logger's in-memory buffer and LogLines are emptied; the following entry then comes
    /// back through OnLogEntryWritten, leaving one line and keeping the log commands enabled.
    /// </summary>
    private void ClearLog()
    {
        _logger.ClearInMemory();
        LogLines.Clear();
        _logger.Info("Log cleared.");
    }

    /// <summary>
    /// The file part and the batch part are independent, and each optional field is applied only
    /// when present, so a partial update does not wipe values from earlier ones. Reports for an id
    /// no longer in Files are ignored. A non-null empty error message clears the old one, while a
    /// blank output path keeps the current path.
    /// </summary>
    private void ApplyProgressUpdate(ConversionProgressUpdate update)
    {
        if (update.FileId is { } fileId)
        {
            var file = Files.FirstOrDefault(f => f.Id == fileId);
            if (file is not null)
            {
                if (update.Status is { } status)
                {
                    file.Status = status;
                }

                if (update.FileProgress is { } fileProgress)
                {
                    file.Progress = fileProgress;
                }

                if (!string.IsNullOrWhiteSpace(update.OutputPath))
                {
                    file.OutputPath = update.OutputPath;
                }

                if (update.ErrorMessage is not null)
                {
                    file.ErrorMessage = update.ErrorMessage;
                }
            }
        }

        if (update.Batch is { } batch)
        {
            // The snapshot is kept so the timer ticks between reports can still show its
            // remaining-time estimate.
            _lastBatchSnapshot = batch;
            OverallProgress = batch.OverallPercentage;
            // The "0" format rounds, e.g. 42.6 becomes "43%", after the same clamping used for
            // OverallProgress.
            PercentageText = $"{SafeProgress(batch.OverallPercentage):0}%";
            CurrentFile = string.IsNullOrWhiteSpace(batch.CurrentFile) ? "-" : batch.CurrentFile;
            CurrentOutputFile = string.IsNullOrWhiteSpace(batch.CurrentOutputFile) ? "-" : batch.CurrentOutputFile;
            CompletedCount = batch.CompletedFiles;
            FailedCount = batch.FailedFiles;
            SkippedCount = batch.SkippedFiles;
            CancelledCount = batch.CancelledFiles;
            RemainingCount = batch.RemainingFiles;
            // A negative or non-finite rate is shown as 0.0.
            FilesPerMinuteText = SafeMetric(batch.FilesPerMinute).ToString("0.0");
            StatusText = batch.StatusText;
            UpdateTimeMetrics();
        }
    }

    /// <summary>
    /// Maps NaN and infinities to 0 and clamps the rest into 0 to 100.
    /// </summary>
    private static double SafeProgress(double value)
    {
        return double.IsNaN(value) || double.IsInfinity(value) ? 0 : Math.Clamp(value, 0, 100);
    }

    /// <summary>
    /// Maps NaN, infinities and negatives to 0; positive values are kept without an upper limit.
    /// </summary>
    private static double SafeMetric(double value)
    {
        return double.IsNaN(value) || double.IsInfinity(value) || value < 0 ? 0 : value;
    }

    /// <summary>
    /// Called by the timer tick, by each batch update and by the cleanup in ConvertCoreAsync. Once
    /// the stopwatch stops, the remaining time is shown as zero whatever the last estimate said.
    /// </summary>
    private void UpdateTimeMetrics()
    {
        ElapsedText = _conversionStopwatch.Elapsed.ToString(@"hh\:mm\:ss");
        if (!_conversionStopwatch.IsRunning)
        {
            RemainingText = "00:00:00";
            return;
        }

        // Without a snapshot or without an estimate in it, the placeholder is shown.
        RemainingText = _lastBatchSnapshot?.EstimatedRemaining is TimeSpan remaining
            ? remaining.ToString(@"hh\:mm\:ss")
            : "--:--:--";
    }

    private void RefreshOutputPreviews()
    {
        // Silent options mark this as a preview rather than a real run.
        var options = CreateBatchOptions(silent: true);
        // A converted file keeps the path its PDF was written to, which a rename may have changed.
        foreach (var file in Files.Where(f => f.Status != ConversionStatus.Completed))
        {
            file.OutputPath = _outputPathPreviewService.GetPreviewPath(file.ToDescriptor(), options);
        }
    }

    /// <summary>
    /// Built from the current property values on each call, so previews and batches always use the
    /// latest options; diagnostics go to a Diagnostics folder under the data directory.
    /// </summary>
    private BatchConversionOptions CreateBatchOptions(bool silent)
    {
        return new BatchConversionOptions
        {
            OutputMode = OutputSameFolder ? OutputMode.SameFolderAsSource : OutputMode.CustomFolder,
            CustomOutputFolder = OutputFolder,
            IncludeSubfolders = IncludeSubfolders,
            PreserveFolderStructure = PreserveFolderStructure,
            ConflictBehavior = ConflictBehavior,
            Silent = silent,
            ConversionEnginePreference = ConversionEnginePreference,
            SaveIntermediateDocuments = SaveIntermediateDocuments,
            DiagnosticsFolder = Path.Combine(DataDirectory, "Diagnostics")
        };
    }

    /// <summary>
    /// Remaining count starts at the queue size, and the status depends on whether anything is
    /// queued.
    /// </summary>
    private void ResetProgressSummary()
    {
        _lastBatchSnapshot = null;
        OverallProgress = 0;
        PercentageText = "0%";
        CurrentFile = "-";
        CurrentOutputFile = "-";
        CompletedCount = 0;
        FailedCount = 0;
        SkippedCount = 0;
        CancelledCount = 0;
        RemainingCount = Files.Count;
        FilesPerMinuteText = "0.0";
        ElapsedText = "00:00:00";
        RemainingText = "--:--:--";
        StatusText = Files.Count == 0 ? "Ready" : "Ready to convert";
    }

    /// <summary>
    /// Backing fields are assigned directly so no setter side effects run; Files is still empty
    /// when the constructor calls this, so the summary shows Ready.
    /// </summary>
    private void LoadFromSettings()
    {
        var settings = _settingsService.Settings;
        _selectedTheme = settings.Theme;
        _includeSubfolders = settings.IncludeSubfolders;
        _preserveFolderStructure = settings.PreserveFolderStructure;
        _outputSameFolder = settings.OutputMode == OutputMode.SameFolderAsSource;
        _outputFolder = settings.LastOutputFolder;
        _conflictBehavior = settings.ConflictBehavior;
        _conversionEnginePreference = settings.ConversionEnginePreference;
        _saveIntermediateDocuments = settings.SaveIntermediateDocuments;
        ResetProgressSummary();
    }

    /// <summary>
    /// Detection runs again on every call. An explicit choice is reported even when its engine is
    /// missing, while Auto names Microsoft Publisher first, then the built-in engine, then neither.
    /// </summary>
    private void RefreshEngineStatus()
    {
        try
        {
            var info = _publisherDetectionService.Detect();
            var selected = ConversionEnginePreference;
            var selectedText = selected switch
            {
                ConversionEnginePreference.MicrosoftPublisher =>
                    info.MicrosoftPublisherAvailable ? "Microsoft Publisher" : "Microsoft Publisher selected, but not detected",
                ConversionEnginePreference.BuiltIn =>
                    info.BuiltInEngineAvailable ? "Built-in document engine" : "Built-in engine selected, but runtime not detected",
                _ when info.MicrosoftPublisherAvailable => "Auto: Microsoft Publisher will be used for best fidelity",
                _ when info.BuiltInEngineAvailable => "Auto: built-in document engine will be used",
                _ => "No conversion engine detected"
            };
            EngineStatusText = $"{selectedText}. Publisher: {info.MicrosoftPublisherStatus} Built-in: {info.BuiltInEngineStatus}";
            // The Publisher note is shown when Publisher is chosen explicitly, even if not
            // detected, or when Auto finds it; every other case gets the built-in note.
            ConversionFidelityNote = selected == ConversionEnginePreference.MicrosoftPublisher ||
                (selected == ConversionEnginePreference.Auto && info.MicrosoftPublisherAvailable)
                ? "Best fidelity mode: Microsoft Publisher's own PDF export is used when available."
                : "Built-in mode: documents stay local and Microsoft Publisher is not required. Complex Publisher layouts may import differently, so review generated PDFs before distribution or archiving.";
        }
        catch (Exception ex)
        {
            EngineStatusText = $"Engine detection failed: {ex.Message}";
            ConversionFidelityNote = "Conversion engine status could not be checked.";
        }
    }

    /// <summary>
    /// A save failure is logged as a warning instead of thrown, so property setters called from
    /// bindings do not fail.
    /// </summary>
    private void PersistSettings()
    {
        try
        {
            _settingsService.Save();
        }
        catch (Exception ex)
        {
            _logger.Warning($"Settings could not be saved: {ex.Message}");
        }
    }

    /// <summary>
    /// Any change to the queue resets RemainingCount to the queue size and re-queries command
    /// availability.
    /// </summary>
    private void OnFilesCollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        OnPropertyChanged(nameof(Files));
        RemainingCount = Files.Count;
        RaiseCommandStates();
    }

    /// <summary>
    /// Entries may be raised on any thread. They are added directly when already on the UI thread
    /// or when there is no application dispatcher; otherwise BeginInvoke queues the add without
    /// blocking the writer.
    /// </summary>
    private void OnLogEntryWritten(object? sender, LogEntry entry)
    {
        var dispatcher = Application.Current?.Dispatcher;
        if (dispatcher is null || dispatcher.CheckAccess())
        {
            LogLines.Add(entry.ToString());
            RaiseCommandStates();
            return;
        }

        dispatcher.BeginInvoke(() =>
        {
            LogLines.Add(entry.ToString());
            RaiseCommandStates();
        });
    }

    /// <summary>
    /// Every command is re-queried, because their predicates depend on IsConverting, Files.Count
    /// and LogLines.Count.
    /// </summary>
    private void RaiseCommandStates()
    {
        AddFilesCommand.RaiseCanExecuteChanged();
        AddFolderCommand.RaiseCanExecuteChanged();
        BrowseOutputFolderCommand.RaiseCanExecuteChanged();
        ConvertCommand.RaiseCanExecuteChanged();
        CancelCommand.RaiseCanExecuteChanged();
        ClearCommand.RaiseCanExecuteChanged();
        RemoveCompletedCommand.RaiseCanExecuteChanged();
        CopyLogCommand.RaiseCanExecuteChanged();
        SaveLogCommand.RaiseCanExecuteChanged();
        ClearLogCommand.RaiseCanExecuteChanged();
        PastePathsCommand.RaiseCanExecuteChanged();
    }
}
