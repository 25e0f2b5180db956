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
    /// Dispatch-only source interface: the native side raises these events through
    /// IDispatch::Invoke by DispId, so the DispId values, not method order or names, must match the
    /// native type library.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("AAF2EB7F-DD77-43D3-A09F-F43B07E12FD1")]
    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _INetworkInfoEvents
    {
        /// <summary>
        /// DispId 1 and 2 are fixed by the native component; renumbering silently stops delivery of
        /// that event.
        /// </summary>
        [DispId(1)]
        void OnNetworkChanged([In] NETWORK_CONN_TYPE state);

        [DispId(2)]
        void OnInternetConnChanged([In] INTERNET_CONNECT state);
    }

    /// <summary>
    /// Not exposed to COM; managed subscribers attach handlers of this shape.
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
        /// lProgress arrives as a 32-bit int; no range is enforced here.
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

    [TypeLibType(TypeLibTypeFlags.FDispatchable)]
    [Guid("A73E159C-C7CB-4FB1-A282-85A7D9A94F8F")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComImport]
    public interface _IScanDiagnosticCoreEvents
    {
        /// <summary>
        /// Only event on this interface, so DispId 1 must stay as is.
        /// </summary>
        [DispId(1)]
        void OnProgress([In] int progress);
    }

    [ComVisible(false)]
    public delegate void _IScanDiagnosticCoreEvents_OnProgressEventHandler([In] int progress);
}
#pragma warning restore 1591
