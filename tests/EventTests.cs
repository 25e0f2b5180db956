/*
 * Drives each of the five _Event providers against NativeEventSource. A test attaches handlers,
 * raises events by DispId, compares the strings its handlers recorded, then detaches and checks
 * that no sinks or references are left. Later tests cover two handlers on one event, removing
 * handlers never added, a container lacking the needed connection point, and a source that is no
 * container at all. Each test builds its own source.
 */
namespace SolviRo.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using SolviRo.Stubs;
    using Xunit;

    public class EventTests
    {
        /// <summary>
        /// Handlers append one string per call in arrival order. xUnit makes a new EventTests
        /// instance for each Fact, so the list starts empty every time.
        /// </summary>
        private readonly List<string> calls = new List<string>();

        /// <summary>
        /// Zero sinks means every advised cookie was unadvised. References counts AddRef minus
        /// Release on the connection point object, so zero means every reference taken through COM
        /// interop was released.
        /// </summary>
        private static void AssertDetached(NativeEventSource source, Type sourceInterface)
        {
            Assert.Equal(0, source.Sinks(sourceInterface));
            Assert.Equal(0, source.References(sourceInterface));
        }

        [Fact]
        public void HPDeviceEnumeratorEvents()
        {
            Type type = typeof(_IHPDeviceEnumeratorEvents);
            NativeEventSource source = new NativeEventSource(type);
            _IHPDeviceEnumeratorEvents_Event events = NativeEventSource.GetEventInterface<_IHPDeviceEnumeratorEvents_Event>(source);
            _IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler progress = p => this.calls.Add("progress " + p);
            _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler completed = () => this.calls.Add("completed");
            events.OnEnumProgress += progress;
            events.OnEnumCompleted += completed;
            // DispId 1 calls OnEnumProgress with 40, and the handler records "progress 40". DispId
            // 2 takes no arguments.
            source.Raise(type, 1, 40);
            source.Raise(type, 2);
            Assert.Equal(new[] { "progress 40", "completed" }, this.calls);
            events.OnEnumProgress -= progress;
            events.OnEnumCompleted -= completed;
            AssertDetached(source, type);
        }

        [Fact]
        public void PrinterInstallationCoreEvents()
        {
            Type type = typeof(_IPrinterInstallationCoreEvents);
            NativeEventSource source = new NativeEventSource(type);
            _IPrinterInstallationCoreEvents_Event events = NativeEventSource.GetEventInterface<_IPrinterInstallationCoreEvents_Event>(source);
            _IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler progress = p => this.calls.Add("progress " + p);
            _IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler completed = () => this.calls.Add("completed");
            events.OnDownloadProgress += progress;
            events.OnDownloadCompleted += completed;
            source.Raise(type, 1, 75);
            source.Raise(type, 2);
            Assert.Equal(new[] { "progress 75", "completed" }, this.calls);
            events.OnDownloadProgress -= progress;
            events.OnDownloadCompleted -= completed;
            AssertDetached(source, type);
        }

        [Fact]
        public void DeviceEnumeratorEvents()
        {
            Type type = typeof(_IDeviceEnumeratorEvents);
            NativeEventSource source = new NativeEventSource(type);
            _IDeviceEnumeratorEvents_Event events = NativeEventSource.GetEventInterface<_IDeviceEnumeratorEvents_Event>(source);
            _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler progress = p => this.calls.Add("progress " + p);
            _IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler completed = () => this.calls.Add("completed");
            events.OnEnumerationProgress += progress;
            events.OnEnumerationCompleted += completed;
            source.Raise(type, 1, 10);
            source.Raise(type, 2);
            Assert.Equal(new[] { "progress 10", "completed" }, this.calls);
            events.OnEnumerationProgress -= progress;
            events.OnEnumerationCompleted -= completed;
            AssertDetached(source, type);
        }

        [Fact]
        public void NetworkInfoEvents()
        {
            Type type = typeof(_INetworkInfoEvents);
            NativeEventSource source = new NativeEventSource(type);
            _INetworkInfoEvents_Event events = NativeEventSource.GetEventInterface<_INetworkInfoEvents_Event>(source);
            _INetworkInfoEvents_OnNetworkChangedEventHandler network = s => this.calls.Add("network " + s);
            _INetworkInfoEvents_OnInternetConnChangedEventHandler internet = s => this.calls.Add("internet " + s);
            events.OnNetworkChanged += network;
            events.OnInternetConnChanged += internet;
            source.Raise(type, 1, NETWORK_CONN_TYPE.WIRELESS);
            source.Raise(type, 2, INTERNET_CONNECT.CONNECTED);
            Assert.Equal(new[] { "network WIRELESS", "internet CONNECTED" }, this.calls);
            events.OnNetworkChanged -= network;
            events.OnInternetConnChanged -= internet;
            AssertDetached(source, type);
        }

        [Fact]
        public void HardwareDiagnosticCoreEvents()
        {
            Type type = typeof(_IHardwareDiagnosticCoreEvents);
            NativeEventSource source = new NativeEventSource(type);
            _IHardwareDiagnosticCoreEvents_Event events = NativeEventSource.GetEventInterface<_IHardwareDiagnosticCoreEvents_Event>(source);
            _IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler completed = r => this.calls.Add("completed " + r);
            events.OnActionCompleted += completed;
            // This interface's only event sits at DispId 1, and 3 arrives unchanged as the result.
            source.Raise(type, 1, 3);
            Assert.Equal(new[] { "completed 3" }, this.calls);
            events.OnActionCompleted -= completed;
            AssertDetached(source, type);
        }

        [Fact]
        public void TwoHandlersOnOneEventEachGetTheCallUntilRemoved()
        {
            Type type = typeof(_IDeviceEnumeratorEvents);
            NativeEventSource source = new NativeEventSource(type);
            _IDeviceEnumeratorEvents_Event events = NativeEventSource.GetEventInterface<_IDeviceEnumeratorEvents_Event>(source);
            _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler first = p => this.calls.Add("first " + p);
            _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler second = p => this.calls.Add("second " + p);
            events.OnEnumerationProgress += first;
            events.OnEnumerationProgress += second;
            // Both handlers get 1 in the order they were added. Raise walks sinks by cookie, and
            // each Advise takes a higher cookie.
            source.Raise(type, 1, 1);
            events.OnEnumerationProgress -= first;
            // One sink is left for second, and the connection point is still referenced while an
            // event keeps a handler.
            Assert.Equal(1, source.Sinks(type));
            Assert.NotEqual(0, source.References(type));
            source.Raise(type, 1, 2);
            events.OnEnumerationProgress -= second;
            AssertDetached(source, type);

            // After the last removal the next add finds the connection point again.
            events.OnEnumerationProgress += first;
            // Only first is attached now, so only it records 3.
            source.Raise(type, 1, 3);
            Assert.Equal(new[] { "first 1", "second 1", "second 2", "first 3" }, this.calls);
        }

        [Fact]
        public void RemovingAHandlerNeverAddedChangesNothing()
        {
            Type type = typeof(_INetworkInfoEvents);
            NativeEventSource source = new NativeEventSource(type);
            _INetworkInfoEvents_Event events = NativeEventSource.GetEventInterface<_INetworkInfoEvents_Event>(source);
            _INetworkInfoEvents_OnNetworkChangedEventHandler network = s => this.calls.Add("network " + s);
            _INetworkInfoEvents_OnNetworkChangedEventHandler other = s => this.calls.Add("other " + s);
            _INetworkInfoEvents_OnInternetConnChangedEventHandler internet = s => this.calls.Add("internet " + s);
            // Removing from an event with nothing attached leaves the source untouched.
            events.OnNetworkChanged -= network;
            AssertDetached(source, type);
            events.OnNetworkChanged += network;
            // Neither a delegate never added here nor one on the other event disturbs network's
            // sink.
            events.OnNetworkChanged -= other;
            events.OnInternetConnChanged -= internet;
            source.Raise(type, 1, NETWORK_CONN_TYPE.WIRED);
            Assert.Equal(new[] { "network WIRED" }, this.calls);
            Assert.Equal(1, source.Sinks(type));
        }

        [Fact]
        public void ASourceWithoutTheConnectionPointOrNoContainerFails()
        {
            NativeEventSource source = new NativeEventSource(typeof(_IDeviceEnumeratorEvents));
            _IHPDeviceEnumeratorEvents_Event events = NativeEventSource.GetEventInterface<_IHPDeviceEnumeratorEvents_Event>(source);
            _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler completed = () => this.calls.Add("completed");
            // The container has no connection point for this interface. FindConnectionPoint's
            // COMException, with CONNECT_E_NOCONNECTION, reaches the caller of +=.
            COMException error = Assert.Throws<COMException>(() => events.OnEnumCompleted += completed);
            Assert.Equal(unchecked((int) 0x80040200), error.ErrorCode);
            // After the failed add, removal does not throw and nothing was advised.
            events.OnEnumCompleted -= completed;
            Assert.Equal(0, source.Sinks(typeof(_IDeviceEnumeratorEvents)));

            // A plain object is no connection point container. Activator.CreateInstance wraps the
            // constructor's exception, and the test expects an InvalidCastException inside.
            TargetInvocationException created = Assert.Throws<TargetInvocationException>(() => NativeEventSource.GetEventInterface<_IHardwareDiagnosticCoreEvents_Event>(new object()));
            Assert.IsType<InvalidCastException>(created.InnerException);
        }
    }
}
