using System.Diagnostics;
using SelnoRix.Models;
using SelnoRix.PublisherEngine;

namespace SelnoRix.Services;

/// <summary>
/// Looks for both engines on each call without starting either, so a newly installed engine is
/// seen by the next batch.
/// </summary>
public sealed class PublisherDetectionService : IPublisherDetectionService
{
    public PublisherDetectionInfo Detect()
    {
        MicrosoftPublisherRuntimeInfo publisher = MicrosoftPublisherRuntimeLocator.Detect();
        string? sofficePath = LibreOfficeRuntimeLocator.TryResolveSofficePath();

        return new PublisherDetectionInfo(
            publisher.IsAvailable,
            publisher.Status,
            publisher.Version,
            sofficePath is not null,
            sofficePath is not null
                ? "Bundled document engine detected."
                : "Bundled document engine runtime was not found.",
            sofficePath is not null ? GetBuiltInEngineVersion(sofficePath) : "Not detected");
    }

    /// <summary>
    /// Like the Publisher locator, an executable without version information is reported as
    /// "Detected".
    /// </summary>
    private static string GetBuiltInEngineVersion(string sofficePath)
    {
        try
        {
            string? version = FileVersionInfo.GetVersionInfo(sofficePath).ProductVersion;
            return string.IsNullOrWhiteSpace(version) ? "Detected" : version;
        }
        catch
        {
            return "Detected";
        }
    }
}
