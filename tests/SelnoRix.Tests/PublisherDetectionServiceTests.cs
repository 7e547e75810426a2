/*
 * Runs Detect against the real machine. The test passes only where the bundled engine is found and
 * Microsoft Publisher is not.
 */
using SelnoRix.Models;
using SelnoRix.Services;

namespace SelnoRix.Tests;

public sealed class PublisherDetectionServiceTests
{
    [Fact]
    public void FindsTheBuiltInRuntimeNamedByTheEnvironmentVariable()
    {
        // The README's test command names Debian's LibreOffice in SELNORIX_DOCUMENT_ENGINE_PATH.
        PublisherDetectionInfo info = new PublisherDetectionService().Detect();

        Assert.True(info.BuiltInEngineAvailable);
        Assert.True(info.IsInstalled);
        Assert.False(info.MicrosoftPublisherAvailable);
        Assert.Equal("Bundled document engine detected.", info.BuiltInEngineStatus);
    }
}
