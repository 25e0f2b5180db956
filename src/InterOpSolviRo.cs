/*
 * Declares the contract through which a COM component reports events to managed code:
 * IDispatch-only source interfaces, one delegate type per event method, two value enums, and
 * _Event interfaces that expose each source as .NET events. The COM object raises an event by
 * calling Invoke on a sink with a DispId. The provider named for that source forwards the call to
 * handlers whose delegate signature matches the method. The GUIDs, DispIds and enum values must
 * agree with what the COM side uses, or calls stop reaching handlers. Warning 1591 (missing XML
 * docs) is off for the block.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.CustomMarshalers;
using System.Runtime.InteropServices.ComTypes;
using System.Security;

#pragma warning disable 1591

namespace SolviRo
{
    /// <summary>
    /// Because the interface is IDispatch-only, calls are matched by DispId rather than by method
    /// order, so reordering methods is harmless but renumbering a DispId disconnects that event.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("AAF2EB7F-DD77-43D3-A09F-F43B07E12FD1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _INetworkInfoEvents
    {
        /// <summary>
        /// The state argument arrives as an integer and is read as NETWORK_CONN_TYPE with no range
        /// check.
        /// </summary>
        [DispId(1)]
        void OnNetworkChanged([In] NETWORK_CONN_TYPE state);

        [DispId(2)]
        void OnInternetConnChanged([In] INTERNET_CONNECT state);
    }

    /// <summary>
    /// The parameter list mirrors OnNetworkChanged exactly so a call can be forwarded unchanged;
    /// ComVisible(false) keeps the delegate out of the COM view of the assembly.
    /// </summary>
    [ComVisible(false)]
    public delegate void _INetworkInfoEvents_OnNetworkChangedEventHandler([In] NETWORK_CONN_TYPE state);

    [ComVisible(false)]
    public delegate void _INetworkInfoEvents_OnInternetConnChangedEventHandler([In] INTERNET_CONNECT state);

    [ComImport]
    [Guid("CF40FBC4-31B5-4EAF-9DF9-1E29449134EB")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface _IPrinterInstallationCoreEvents
    {
        /// <summary>
        /// lProgress is passed through as sent; nothing here bounds it to a percentage.
        /// </summary>
        [DispId(1)]
        void OnDownloadProgress([In] int lProgress);

        [DispId(2)]
        void OnDownloadCompleted();
    }

    [ComVisible(false)]
    public delegate void _IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler([In] int lProgress);

    [ComVisible(false)]
    public delegate void _IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler();

    /// <summary>
    /// Attribute order has no effect; only their values matter.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("A73E159C-C7CB-4FB1-A282-85A7D9A94F8F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface _IScanDiagnosticCoreEvents
    {
        [DispId(1)]
        void OnProgress([In] int progress);
    }

    [ComVisible(false)]
    public delegate void _IScanDiagnosticCoreEvents_OnProgressEventHandler([In] int progress);

    /// <summary>
    /// Both enumerator sources have the same shape, but their GUIDs and method names differ, so a
    /// handler for one cannot be attached to the other.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3CCF242D-CA49-41AE-868A-8B2BB5EBFFA0")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IHPDeviceEnumeratorEvents
    {
        [DispId(1)]
        void OnEnumProgress([In] int progress);

        [DispId(2)]
        void OnEnumCompleted();
    }

    [ComVisible(false)]
    public delegate void _IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler([In] int progress);

    [ComVisible(false)]
    public delegate void _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler();

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("DAD79027-D2AC-4F4F-8BC5-C52D2D7557F4")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IDeviceEnumeratorEvents
    {
        [DispId(1)]
        void OnEnumerationProgress([In] int progress);

        [DispId(2)]
        void OnEnumerationCompleted();
    }

    [ComVisible(false)]
    public delegate void _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler([In] int progress);

    [ComVisible(false)]
    public delegate void _IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler();

    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("A11C0191-7962-4188-BD53-847CF9429F99")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IHardwareDiagnosticCoreEvents
    {
        /// <summary>
        /// The meaning of result comes from the COM component; it is delivered as a plain int.
        /// </summary>
        [DispId(1)]
        void OnActionCompleted([In] int result);
    }

    [ComVisible(false)]
    public delegate void _IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler([In] int result);

    /// <summary>
    /// Members must hold the numbers the COM side sends: a value of 2 reads as WIRELESS, while 3
    /// still arrives as a NETWORK_CONN_TYPE with no named member, since the cast does not validate.
    /// </summary>
    public enum NETWORK_CONN_TYPE
    {
        NONE = 0,
        WIRED = 1,
        WIRELESS = 2
    }

    /// <summary>
    /// Only 0 and 1 are named; any other integer passes through unnamed.
    /// </summary>
    public enum INTERNET_CONNECT
    {
        NOT_CONNECTED = 0,
        CONNECTED = 1
    }

    /// <summary>
    /// The .NET events of each source interface. ComEventInterface names the provider that the
    /// runtime creates over the COM object when a handler is first attached.
    /// </summary>
    [ComEventInterface(typeof(_IHPDeviceEnumeratorEvents), typeof(_IHPDeviceEnumeratorEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IHPDeviceEnumeratorEvents_Event
    {
        /// <summary>
        /// Each handler type matches the source method with the same DispId, so OnEnumProgress
        /// receives calls made with DispId 1.
        /// </summary>
        event _IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler OnEnumProgress;
        event _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler OnEnumCompleted;
    }

    [ComEventInterface(typeof(_IPrinterInstallationCoreEvents), typeof(_IPrinterInstallationCoreEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IPrinterInstallationCoreEvents_Event
    {
        event _IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler OnDownloadProgress;
        event _IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler OnDownloadCompleted;
    }

    [ComEventInterface(typeof(_IDeviceEnumeratorEvents), typeof(_IDeviceEnumeratorEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IDeviceEnumeratorEvents_Event
    {
        event _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler OnEnumerationProgress;
        event _IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler OnEnumerationCompleted;
    }

    [ComEventInterface(typeof(_INetworkInfoEvents), typeof(_INetworkInfoEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _INetworkInfoEvents_Event
    {
        event _INetworkInfoEvents_OnNetworkChangedEventHandler OnNetworkChanged;
        event _INetworkInfoEvents_OnInternetConnChangedEventHandler OnInternetConnChanged;
    }

    /// <summary>
    /// Only one event exists here, matching the single method of its source interface.
    /// </summary>
    [ComEventInterface(typeof(_IHardwareDiagnosticCoreEvents), typeof(_IHardwareDiagnosticCoreEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IHardwareDiagnosticCoreEvents_Event
    {
        event _IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler OnActionCompleted;
    }
}
#pragma warning restore 1591
