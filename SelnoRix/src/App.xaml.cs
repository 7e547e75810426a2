using System.Windows;
using SelnoRix.CommandLine;
using SelnoRix.Logging;
using SelnoRix.PublisherEngine;
using SelnoRix.Services;
using SelnoRix.Settings;
using SelnoRix.Utilities;
using SelnoRix.ViewModels;
using SelnoRix.Views;

namespace SelnoRix;

/// <summary>
/// The composition root: creates each service once and starts either the command line or the main
/// window.
/// </summary>
public partial class App : Application
{
    // Long enough for an idle dispatcher to stop; a busy one is left running rather than killed.
    private static readonly TimeSpan DispatcherShutdownTimeout = TimeSpan.FromSeconds(5);

    private MicrosoftPublisherAutomationEngine? _microsoftPublisherEngine;
    private MainViewModel? _mainViewModel;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);

        var pathService = new PortablePathService();
        var settingsService = new SettingsService(pathService);
        settingsService.Load();
        var logger = new AppLogger(pathService);
        var dialogService = new DialogService();
        var outputPathResolver = new OutputPathResolver(dialogService);
        var fileDiscoveryService = new FileDiscoveryService();
        var publisherDetectionService = new PublisherDetectionService();
        _microsoftPublisherEngine = new MicrosoftPublisherAutomationEngine(logger);
        var automationEngine = new PublisherAutomationEngine(
            _microsoftPublisherEngine,
            new BundledDocumentAutomationEngine(logger),
            publisherDetectionService,
            logger);
        var conversionService = new ConversionService(outputPathResolver, automationEngine, logger);
        var themeService = new ThemeService();
        var processLauncher = new ProcessLauncher();

        // Any argument means command-line mode; the isolated Publisher worker is started the same
        // way, with P2P_PUBLISHER_WORKER set.
        if (e.Args.Length > 0)
        {
            // Without a window the application would otherwise end at the first closed dialog.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
            var runner = new CommandLineRunner(fileDiscoveryService, conversionService, settingsService, publisherDetectionService, logger);
            _ = RunCommandLineAsync(runner, e.Args);
            return;
        }

        _mainViewModel = new MainViewModel(
            fileDiscoveryService,
            outputPathResolver,
            conversionService,
            settingsService,
            pathService,
            logger,
            dialogService,
            themeService,
            publisherDetectionService,
            processLauncher);
        var window = new MainWindow(_mainViewModel);
        MainWindow = window;
        themeService.Apply(settingsService.Settings.Theme, window);
        window.Show();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // The command line has already shut the dispatcher down before ending.
        if (_mainViewModel is not null)
        {
            _mainViewModel.Dispose();
            // Bounded, and it never kills a process; blocking is safe because the shutdown does not
            // need this thread.
            _microsoftPublisherEngine?.ShutdownAsync(DispatcherShutdownTimeout).Wait(DispatcherShutdownTimeout);
        }

        base.OnExit(e);
    }

    private async Task RunCommandLineAsync(CommandLineRunner runner, string[] args)
    {
        int exitCode = ExitCodes.FatalError;
        try
        {
            exitCode = await runner.RunAsync(args);
        }
        finally
        {
            // Without a window nothing else ends the process, so it ends here whatever happened.
            await _microsoftPublisherEngine!.ShutdownAsync(DispatcherShutdownTimeout);
            Shutdown(exitCode);
        }
    }
}
