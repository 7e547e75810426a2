/*
 * Picks the conversion engine for a batch and hands the whole batch to it. ConvertBatchAsync runs
 * a fresh detection on every call, resolves the preference against it, and routes to a per-engine
 * method. That method verifies availability, logs the engine and version, then returns the
 * engine's own task. An explicit preference is never silently swapped for the other engine; it
 * either runs or fails with an error naming it.
 */
using SelnoRix.Logging;
using SelnoRix.Models;
using SelnoRix.Services;

namespace SelnoRix.PublisherEngine;

public sealed class PublisherAutomationEngine : IPublisherAutomationEngine
{
    private readonly MicrosoftPublisherAutomationEngine _microsoftPublisherEngine;
    private readonly BundledDocumentAutomationEngine _builtInEngine;
    private readonly IPublisherDetectionService _detectionService;
    private readonly IAppLogger _logger;

    public PublisherAutomationEngine(
        MicrosoftPublisherAutomationEngine microsoftPublisherEngine,
        BundledDocumentAutomationEngine builtInEngine,
        IPublisherDetectionService detectionService,
        IAppLogger logger)
    {
        _microsoftPublisherEngine = microsoftPublisherEngine;
        _builtInEngine = builtInEngine;
        _detectionService = detectionService;
        _logger = logger;
    }

    public Task ConvertBatchAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        BatchConversionOptions options,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken)
    {
        // Detection runs once per batch, so an install or uninstall between batches is picked up
        // on the next call.
        var availability = _detectionService.Detect();
        var selectedEngine = ResolveEngine(options.ConversionEnginePreference, availability);

        return selectedEngine switch
        {
            ConversionEnginePreference.MicrosoftPublisher => ConvertWithMicrosoftPublisherAsync(jobs, options, progress, cancellationToken, availability),
            ConversionEnginePreference.BuiltIn => ConvertWithBuiltInAsync(jobs, options, progress, cancellationToken, availability),
            _ => throw new InvalidOperationException("No conversion engine is available.")
        };
    }

    /// <summary>
    /// Not async, so an unavailable engine throws straight out of ConvertBatchAsync instead of
    /// returning a faulted task.
    /// </summary>
    private Task ConvertWithMicrosoftPublisherAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        BatchConversionOptions options,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken,
        PublisherDetectionInfo availability)
    {
        // Availability is checked here rather than in ResolveEngine, so an explicitly chosen but
        // missing engine gets an error that names it.
        if (!availability.MicrosoftPublisherAvailable)
        {
            throw new InvalidOperationException("Microsoft Publisher was selected, but it is not installed or not registered for COM automation.");
        }

        _logger.Info("Conversion engine: Microsoft Publisher COM Automation.");
        _logger.Info("Microsoft Publisher version: " + availability.MicrosoftPublisherVersion);
        return _microsoftPublisherEngine.ConvertBatchAsync(jobs, options, progress, cancellationToken);
    }

    private Task ConvertWithBuiltInAsync(
        IReadOnlyList<PreparedConversionJob> jobs,
        BatchConversionOptions options,
        IProgress<PublisherFileProgress> progress,
        CancellationToken cancellationToken,
        PublisherDetectionInfo availability)
    {
        if (!availability.BuiltInEngineAvailable)
        {
            throw new InvalidOperationException("The built-in document conversion engine was selected, but the bundled runtime was not detected.");
        }

        _logger.Info("Conversion engine: Built-in document engine.");
        _logger.Info("Built-in engine version: " + availability.BuiltInEngineVersion);
        return _builtInEngine.ConvertBatchAsync(jobs, options, progress, cancellationToken);
    }

    /// <summary>
    /// An explicit MicrosoftPublisher or BuiltIn preference is returned without checking
    /// availability. Any other value picks Publisher first, then the built-in engine, and logs why.
    /// </summary>
    private ConversionEnginePreference ResolveEngine(
        ConversionEnginePreference preference,
        PublisherDetectionInfo availability)
    {
        if (preference == ConversionEnginePreference.MicrosoftPublisher)
        {
            return ConversionEnginePreference.MicrosoftPublisher;
        }

        if (preference == ConversionEnginePreference.BuiltIn)
        {
            return ConversionEnginePreference.BuiltIn;
        }

        if (availability.MicrosoftPublisherAvailable)
        {
            _logger.Info("Auto engine selection: Microsoft Publisher is available, using best-fidelity engine.");
            return ConversionEnginePreference.MicrosoftPublisher;
        }

        if (availability.BuiltInEngineAvailable)
        {
            _logger.Info("Auto engine selection: Microsoft Publisher is not available, using built-in document engine.");
            return ConversionEnginePreference.BuiltIn;
        }

        // Reached only under automatic selection when neither engine was detected.
        throw new InvalidOperationException("No conversion engine was detected. Install Microsoft Publisher or rebuild SelnoRix with the bundled document engine runtime staged.");
    }
}
