using System.Reflection;
using Welletec.Polynom.Api.Service.Internal.EventLog;
using Welletec.Polynom.Wrapper.EventLogRecords.Extensions.Model;
using Welletec.Polynom.Wrapper.Properties.Extensions.Model;
using Xunit;

namespace Welletec.Polynom.Api.Service.Tests;

using IDocument = Welletec.Polynom.Wrapper.Properties.Extensions.Model.Documents.IDocument;

public class DocumentLoggerTests
{
    /// <summary>Any interface: its members return further stand-ins, zeros or nulls.</summary>
    public class Stub : DispatchProxy
    {
        public static T Of<T>() => (T)Of(typeof(T));
        private static object Of(Type type) => DispatchProxy.Create(type, typeof(Stub));
        protected override object? Invoke(MethodInfo? method, object?[]? args) =>
            method!.ReturnType is { IsInterface: true } type ? Of(type)
            : method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }

    [Fact]
    public void A_failed_move_reaches_the_caller()
    {
        var logger = new DocumentLogger(new EventLogger(Stub.Of<IEventLogRecordsModelRegistry>(), Stub.Of<IPropertiesModelRegistry>()), null);
        Assert.Throws<InvalidOperationException>(() =>
            logger.LogMoving(() => throw new InvalidOperationException(), Stub.Of<IDocument>(), "Old", "New"));
    }
}
