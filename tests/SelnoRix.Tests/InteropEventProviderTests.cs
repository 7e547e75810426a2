using System.Runtime.InteropServices.ComTypes;
using Microsoft.Office.Interop.Publisher;

namespace SelnoRix.Tests;

/// <summary>
/// The interop library's job: handlers added through the provider are advised as sinks on
/// Publisher's ApplicationEvents connection point and run when Publisher calls the sink.
/// </summary>
public sealed class InteropEventProviderTests
{
    [Fact]
    public void HandlersRunThroughTheirSinksRemovingOneUnadvisesOnlyItAndDisposingUnadvisesTheRest()
    {
        var container = new FakeConnectionPointContainer();
        var provider = new ApplicationEvents_EventProvider(container);
        var opened = new List<object>();
        ApplicationEvents_DocumentOpenEventHandler onOpen = doc => opened.Add(doc);
        ApplicationEvents_DocumentBeforeCloseEventHandler onClose = (object doc, ref bool cancel) => cancel = true;

        provider.add_DocumentOpen(onOpen);
        provider.add_DocumentBeforeClose(onClose);

        Assert.Equal(new Guid("00021240-0000-0000-C000-000000000046"), container.RequestedInterface);
        Assert.Equal(2, container.Point.Sinks.Count);

        // Publisher calls every event on every sink; only the sink holding that event's handler
        // runs it.
        var document = new object();
        bool cancelClose = false;
        foreach (ApplicationEvents sink in container.Point.Sinks.Values)
        {
            sink.DocumentOpen(document);
            sink.DocumentBeforeClose(document, ref cancelClose);
        }

        Assert.Same(document, Assert.Single(opened));
        Assert.True(cancelClose);

        provider.remove_DocumentOpen(onOpen);

        ApplicationEvents remaining = (ApplicationEvents)Assert.Single(container.Point.Sinks.Values);
        cancelClose = false;
        remaining.DocumentOpen(document);
        remaining.DocumentBeforeClose(document, ref cancelClose);
        Assert.Single(opened);
        Assert.True(cancelClose);

        // Disposing with a handler still added unadvises its sink as well. The connection point is
        // released after that with ReleaseComObject, which fails on this fake outside real COM.
        _ = Record.Exception(provider.Dispose);
        Assert.Empty(container.Point.Sinks);
    }

    private sealed class FakeConnectionPointContainer : IConnectionPointContainer
    {
        public FakeConnectionPoint Point { get; } = new();
        public Guid? RequestedInterface { get; private set; }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw new NotSupportedException();

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            RequestedInterface = riid;
            ppCP = Point;
        }
    }

    private sealed class FakeConnectionPoint : IConnectionPoint
    {
        private int _nextCookie = 1;

        public Dictionary<int, object> Sinks { get; } = [];

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = _nextCookie++;
            Sinks.Add(pdwCookie, pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            Assert.True(Sinks.Remove(dwCookie));
        }

        public void EnumConnections(out IEnumConnections ppEnum) => throw new NotSupportedException();

        public void GetConnectionInterface(out Guid pIID) => throw new NotSupportedException();

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => throw new NotSupportedException();
    }
}
