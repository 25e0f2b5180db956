// Example: a caller of Interop.SolviRo attaches a handler to each event of the five event
// interfaces, receives the calls that the stand-in native source in stubs/ raises, and detaches.
namespace SolviRo.Example
{
    using System;
    using SolviRo.Stubs;

    /// <summary>
    /// Main runs on one thread in three phases: attach, raise, detach. Each handler below writes
    /// one console line per call, so the output follows the order of the Raise calls.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // Each interface passed here gets its own connection point, keyed by its GUID. For an
            // interface left out, attaching to its events would throw a COMException with
            // CONNECT_E_NOCONNECTION, and Raise would throw KeyNotFoundException.
            NativeEventSource source = new NativeEventSource(
                typeof(_IHPDeviceEnumeratorEvents), typeof(_IPrinterInstallationCoreEvents), typeof(_IDeviceEnumeratorEvents),
                typeof(_INetworkInfoEvents), typeof(_IHardwareDiagnosticCoreEvents));
            // On Windows the runtime hands these out when the COM object is cast to them.
            _IHPDeviceEnumeratorEvents_Event hpDevices = NativeEventSource.GetEventInterface<_IHPDeviceEnumeratorEvents_Event>(source);
            // Each call creates a new provider over the same source, using the type named in the
            // _Event interface's ComEventInterfaceAttribute.
            _IPrinterInstallationCoreEvents_Event printer = NativeEventSource.GetEventInterface<_IPrinterInstallationCoreEvents_Event>(source);
            _IDeviceEnumeratorEvents_Event devices = NativeEventSource.GetEventInterface<_IDeviceEnumeratorEvents_Event>(source);
            _INetworkInfoEvents_Event network = NativeEventSource.GetEventInterface<_INetworkInfoEvents_Event>(source);
            _IHardwareDiagnosticCoreEvents_Event diagnostic = NativeEventSource.GetEventInterface<_IHardwareDiagnosticCoreEvents_Event>(source);

            // Adding a handler makes the provider advise a sink on the matching connection point,
            // so a Raise before these lines would reach no handler.
            hpDevices.OnEnumProgress += OnEnumProgress;
            hpDevices.OnEnumCompleted += OnEnumCompleted;
            printer.OnDownloadProgress += OnDownloadProgress;
            printer.OnDownloadCompleted += OnDownloadCompleted;
            devices.OnEnumerationProgress += OnEnumerationProgress;
            devices.OnEnumerationCompleted += OnEnumerationCompleted;
            network.OnNetworkChanged += OnNetworkChanged;
            network.OnInternetConnChanged += OnInternetConnChanged;
            diagnostic.OnActionCompleted += OnActionCompleted;

            // The second argument is the DispId of the source interface method to call, and the
            // rest are that method's arguments. So Raise(type, 1, 50) ends in OnEnumProgress
            // printing 50, and the two calls print 50 then 100.
            source.Raise(typeof(_IHPDeviceEnumeratorEvents), 1, 50);
            source.Raise(typeof(_IHPDeviceEnumeratorEvents), 1, 100);
            source.Raise(typeof(_IHPDeviceEnumeratorEvents), 2);
            source.Raise(typeof(_IPrinterInstallationCoreEvents), 1, 30);
            source.Raise(typeof(_IPrinterInstallationCoreEvents), 2);
            source.Raise(typeof(_IDeviceEnumeratorEvents), 1, 60);
            source.Raise(typeof(_IDeviceEnumeratorEvents), 2);
            // Enum values are passed boxed and printed by name, so this line prints WIRELESS
            // rather than a number.
            source.Raise(typeof(_INetworkInfoEvents), 1, NETWORK_CONN_TYPE.WIRELESS);
            source.Raise(typeof(_INetworkInfoEvents), 2, INTERNET_CONNECT.CONNECTED);
            source.Raise(typeof(_IHardwareDiagnosticCoreEvents), 1, 0);

            // Once the last handler of an interface is removed, its connection point holds no
            // sinks and no references, which is what the tests' detach check asserts.
            hpDevices.OnEnumProgress -= OnEnumProgress;
            hpDevices.OnEnumCompleted -= OnEnumCompleted;
            printer.OnDownloadProgress -= OnDownloadProgress;
            printer.OnDownloadCompleted -= OnDownloadCompleted;
            devices.OnEnumerationProgress -= OnEnumerationProgress;
            devices.OnEnumerationCompleted -= OnEnumerationCompleted;
            network.OnNetworkChanged -= OnNetworkChanged;
            network.OnInternetConnChanged -= OnInternetConnChanged;
            diagnostic.OnActionCompleted -= OnActionCompleted;
        }

        /// <summary>
        /// Each handler's signature must fit its event's delegate type, and the value arrives
        /// exactly as it was passed to Raise.
        /// </summary>
        private static void OnEnumProgress(int progress) => Console.WriteLine("_IHPDeviceEnumeratorEvents.OnEnumProgress: " + progress);

        private static void OnEnumCompleted() => Console.WriteLine("_IHPDeviceEnumeratorEvents.OnEnumCompleted");

        private static void OnDownloadProgress(int progress) => Console.WriteLine("_IPrinterInstallationCoreEvents.OnDownloadProgress: " + progress);

        private static void OnDownloadCompleted() => Console.WriteLine("_IPrinterInstallationCoreEvents.OnDownloadCompleted");

        private static void OnEnumerationProgress(int progress) => Console.WriteLine("_IDeviceEnumeratorEvents.OnEnumerationProgress: " + progress);

        private static void OnEnumerationCompleted() => Console.WriteLine("_IDeviceEnumeratorEvents.OnEnumerationCompleted");

        private static void OnNetworkChanged(NETWORK_CONN_TYPE state) => Console.WriteLine("_INetworkInfoEvents.OnNetworkChanged: " + state);

        private static void OnInternetConnChanged(INTERNET_CONNECT state) => Console.WriteLine("_INetworkInfoEvents.OnInternetConnChanged: " + state);

        private static void OnActionCompleted(int result) => Console.WriteLine("_IHardwareDiagnosticCoreEvents.OnActionCompleted: " + result);
    }
}
