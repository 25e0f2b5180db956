/*
 * Bridges COM connection-point events to .NET delegates for five event source interfaces. Each
 * interface gets one sink-helper class and one event-provider class. A provider wraps an object
 * that must be a connection-point container and looks up the connection point for the source
 * interface's IID when the first handler is added. Every add then creates a fresh sink helper,
 * advises it to get a cookie, stores the delegate on it and keeps it in a list; when the COM
 * source calls a method on a helper, the helper invokes its stored delegate if one is set.
 * Removing a handler unadvises the first helper holding an equal delegate, and the connection
 * point is released once the list empties or Dispose runs.
 */
namespace SolviRo
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// With ClassInterfaceType.None, COM callers see this object only through the implemented event
    /// interface, not through a generated class interface. FHidden marks the type as hidden in the
    /// type library.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IHPDeviceEnumeratorEvents_SinkHelper : _IHPDeviceEnumeratorEvents
    {
        /// <summary>
        /// Set only by the provider's progress add method; a helper created by the completed add
        /// method leaves this null, so it ignores progress callbacks.
        /// </summary>
        public _IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler m_OnEnumProgressDelegate;
        /// <summary>
        /// Set only by the provider's completed add method; a helper created for progress leaves
        /// this null.
        /// </summary>
        public _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler m_OnEnumCompletedDelegate;
        /// <summary>
        /// Receives the cookie from IConnectionPoint.Advise; the provider later passes this exact
        /// value to Unadvise to detach this one helper.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Called by the COM source through the event interface; the progress value is passed on
        /// unchanged, and the call is dropped when no progress delegate is stored.
        /// </summary>
        public void OnEnumProgress(int progress)
        {
            if (this.m_OnEnumProgressDelegate != null)
            {
                this.m_OnEnumProgressDelegate(progress);
            }
        }

        /// <summary>
        /// The null check makes completion callbacks a no-op on helpers that were registered for
        /// progress only.
        /// </summary>
        public void OnEnumCompleted()
        {
            if (this.m_OnEnumCompletedDelegate != null)
            {
                this.m_OnEnumCompletedDelegate();
            }
        }

        /// <summary>
        /// Internal, so only this assembly's providers create helpers; fields start at a zero
        /// cookie and no delegates until Advise and the add method fill them in.
        /// </summary>
        internal _IHPDeviceEnumeratorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnEnumProgressDelegate = null;
            this.m_OnEnumCompletedDelegate = null;
        }
    }

    /// <summary>
    /// Turns add and remove of the two .NET events into Advise and Unadvise calls on one shared
    /// connection point. Each subscription gets its own helper and cookie, so two adds of the same
    /// delegate produce two helpers and two COM subscriptions.
    /// </summary>
    internal sealed class _IHPDeviceEnumeratorEvents_EventProvider : _IHPDeviceEnumeratorEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and used only by Init to find the connection point; this
        /// class never releases it.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds the advised helpers in subscription order. It is set by Init and cleared together
        /// with m_ConnectionPoint, so both are null before the first add and after the last remove
        /// or Dispose.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null means not connected: the next add calls Init again, and remove or Dispose do
        /// nothing with it.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only from the add methods, under the monitor, when m_ConnectionPoint is null. It
        /// therefore also runs again after a full teardown.
        /// </summary>
        private void Init()
        {
            // The source interface's IID identifies the connection point asked for below.
            Guid guid = typeof(_IHPDeviceEnumeratorEvents).GUID;
            // If the container has no such connection point, the failing HRESULT surfaces as an
            // exception. Then both fields stay null and the add that called Init fails before
            // advising anything.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            // Creating a new list here discards any earlier one, which is already null after a
            // teardown.
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Subscribes a progress handler. Each call advises a separate helper, even for a delegate
        /// already subscribed, and a null value still gets advised as a helper that ignores every
        /// callback.
        /// </summary>
        public void add_OnEnumProgress(_IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                // The ref overload sets lockTaken only once the monitor is held, so the finally
                // block never exits a lock that was not acquired.
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Connecting lazily means no COM subscription exists until someone actually
                // listens.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IHPDeviceEnumeratorEvents_SinkHelper helper = new _IHPDeviceEnumeratorEvents_SinkHelper();
                // If Advise throws, the helper is never added to the list, the exception
                // propagates after the lock is released, and the connection point found by Init
                // stays in place for the next add.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                // The delegate is stored after Advise returns. A callback arriving in between hits
                // the helper's null check and is dropped instead of failing.
                helper.m_OnEnumProgressDelegate = value;
                // Adding to the list only after a successful Advise keeps the list limited to
                // helpers that hold a valid cookie.
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                // Releases the monitor on both the normal path and the exception path.
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Unsubscribes one progress handler. Only the first helper in list order whose progress
        /// delegate equals value is removed; a second identical subscription needs a second remove.
        /// </summary>
        public void remove_OnEnumProgress(_IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // Null when nothing was ever added or everything has been torn down; the call then
                // returns without touching COM.
                if (this.m_aEventSinkHelpers != null)
                {
                    // This count is taken before any removal. It decides both how far the scan
                    // runs and whether the removed helper was the last one.
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            // The list holds only helpers of this type, so the cast does not fail
                            // for entries added by this class.
                            _IHPDeviceEnumeratorEvents_SinkHelper helper = (_IHPDeviceEnumeratorEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            // Delegate equality compares target and method, so a different
                            // delegate instance for the same method on the same object also
                            // matches. Helpers holding only a completed delegate are skipped here
                            // because their progress field is null.
                            if (helper.m_OnEnumProgressDelegate != null && helper.m_OnEnumProgressDelegate.Equals(value))
                            {
                                // The helper leaves the list before Unadvise. If Unadvise throws,
                                // the list no longer holds it, although the COM side may still
                                // hold the subscription.
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                // The cookie stored by Advise tells the connection point which of
                                // its sinks to drop.
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Uses the pre-removal count. For example, with one helper count
                                // is 1, so after removing it the connection point is released and
                                // both fields are nulled; with three helpers count is 3 and the
                                // connection point stays for the other two.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                // Stops after the first match, leaving any later duplicates
                                // subscribed.
                                break;
                            }
                            index++;
                            // Having reached the snapshot count with no match, the loop ends and
                            // the call changes nothing. A delegate that was never added, or a null
                            // value, is ignored quietly.
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same flow as the progress add, but the new helper carries only a completed delegate, so
        /// it reacts only to completion callbacks.
        /// </summary>
        public void add_OnEnumCompleted(_IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IHPDeviceEnumeratorEvents_SinkHelper helper = new _IHPDeviceEnumeratorEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnEnumCompletedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Scans for the first helper whose completed delegate equals value. Progress-only helpers
        /// never match, so removing a completed handler cannot detach a progress subscription.
        /// </summary>
        public void remove_OnEnumCompleted(_IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IHPDeviceEnumeratorEvents_SinkHelper helper = (_IHPDeviceEnumeratorEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnEnumCompletedDelegate != null && helper.m_OnEnumCompletedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // The teardown depends on the total helper count, not the number
                                // of completed handlers. The connection point is released only
                                // when this was the last helper of either kind.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Explicit interface implementation, so += and -= through the _Event interface reach the
        /// locking add and remove methods above.
        /// </summary>
        event _IHPDeviceEnumeratorEvents_OnEnumProgressEventHandler _IHPDeviceEnumeratorEvents_Event.OnEnumProgress
        {
            add { this.add_OnEnumProgress(value); }
            remove { this.remove_OnEnumProgress(value); }
        }

        /// <summary>
        /// Forwards completed subscriptions the same way as the progress event.
        /// </summary>
        event _IHPDeviceEnumeratorEvents_OnEnumCompletedEventHandler _IHPDeviceEnumeratorEvents_Event.OnEnumCompleted
        {
            add { this.add_OnEnumCompleted(value); }
            remove { this.remove_OnEnumCompleted(value); }
        }

        /// <summary>
        /// The cast runs at construction, so an object that does not implement
        /// IConnectionPointContainer fails here. A null container passes the cast and fails only
        /// when the first add runs Init.
        /// </summary>
        public _IHPDeviceEnumeratorEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        /// <summary>
        /// Unadvises every helper still attached and releases the connection point, as the removal
        /// of the last handler does, then suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            // With no live connection point there are no advised helpers to detach. A second
            // Dispose, or a Dispose before any add, skips straight to SuppressFinalize.
            if (this.m_ConnectionPoint != null)
            {
                // Each remaining helper is unadvised by its own cookie; the list itself is dropped
                // afterwards rather than cleared entry by entry.
                foreach (_IHPDeviceEnumeratorEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                // Because both fields are nulled, a later add on a disposed provider runs Init and
                // reconnects.
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Sink for the download events; only one of its two delegates is set per instance, depending
    /// on which provider add method created it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None), TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _IPrinterInstallationCoreEvents_SinkHelper : _IPrinterInstallationCoreEvents
    {
        public _IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler m_OnDownloadProgressDelegate;
        public _IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler m_OnDownloadCompletedDelegate;
        /// <summary>
        /// Filled by Advise and read back for Unadvise when this helper is removed or the provider
        /// is disposed.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Forwards the COM source's progress value unchanged, or does nothing when the helper was
        /// registered for completion only.
        /// </summary>
        public void OnDownloadProgress(int lProgress)
        {
            if (this.m_OnDownloadProgressDelegate != null)
            {
                this.m_OnDownloadProgressDelegate(lProgress);
            }
        }

        public void OnDownloadCompleted()
        {
            if (this.m_OnDownloadCompletedDelegate != null)
            {
                this.m_OnDownloadCompletedDelegate();
            }
        }

        internal _IPrinterInstallationCoreEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDownloadProgressDelegate = null;
            this.m_OnDownloadCompletedDelegate = null;
        }
    }

    /// <summary>
    /// Provider for the download events, with the same lazy-connect, one-helper-per-subscription
    /// and release-on-last-removal rules as the enumerator provider.
    /// </summary>
    internal sealed class _IPrinterInstallationCoreEvents_EventProvider : _IPrinterInstallationCoreEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Only the add methods call this, under the lock, when no connection point is held. A
        /// failing FindConnectionPoint throws and leaves both fields null.
        /// </summary>
        private void Init()
        {
            // Connection point interface ID.
            Guid guid = typeof(_IPrinterInstallationCoreEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Always creates and advises a new helper, so subscribing the same delegate twice yields
        /// two COM subscriptions.
        /// </summary>
        public void add_OnDownloadProgress(_IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IPrinterInstallationCoreEvents_SinkHelper helper = new _IPrinterInstallationCoreEvents_SinkHelper();
                // The cookie is written straight into the helper so remove and Dispose can find it
                // later.
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnDownloadProgressDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes at most one helper: the first whose progress delegate equals value. The
        /// connection point is released when that helper was the only one left of either kind.
        /// </summary>
        public void remove_OnDownloadProgress(_IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IPrinterInstallationCoreEvents_SinkHelper helper = (_IPrinterInstallationCoreEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnDownloadProgressDelegate != null && helper.m_OnDownloadProgressDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // The count was read before RemoveAt, so a value of 1 means the
                                // list is now empty.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Registers a completion handler on its own helper; the helper's progress delegate stays
        /// null.
        /// </summary>
        public void add_OnDownloadCompleted(_IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IPrinterInstallationCoreEvents_SinkHelper helper = new _IPrinterInstallationCoreEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnDownloadCompletedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Ignores helpers that carry only a progress delegate, and returns without change when
        /// nothing matches.
        /// </summary>
        public void remove_OnDownloadCompleted(_IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IPrinterInstallationCoreEvents_SinkHelper helper = (_IPrinterInstallationCoreEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnDownloadCompletedDelegate != null && helper.m_OnDownloadCompletedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Whether download-progress helpers remain decides if the
                                // connection point survives, since the check uses the list's full
                                // size.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// These explicit event accessors are the route by which callers holding the _Event
        /// interface subscribe.
        /// </summary>
        event _IPrinterInstallationCoreEvents_OnDownloadProgressEventHandler _IPrinterInstallationCoreEvents_Event.OnDownloadProgress
        {
            add { this.add_OnDownloadProgress(value); }
            remove { this.remove_OnDownloadProgress(value); }
        }

        event _IPrinterInstallationCoreEvents_OnDownloadCompletedEventHandler _IPrinterInstallationCoreEvents_Event.OnDownloadCompleted
        {
            add { this.add_OnDownloadCompleted(value); }
            remove { this.remove_OnDownloadCompleted(value); }
        }

        /// <summary>
        /// Stores the container only; no COM lookup happens until the first add.
        /// </summary>
        public _IPrinterInstallationCoreEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        /// <summary>
        /// Detaches every helper still listed and releases the connection point, after which a new
        /// add would reconnect through Init.
        /// </summary>
        public void Dispose()
        {
            if (this.m_ConnectionPoint != null)
            {
                foreach (_IPrinterInstallationCoreEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Sink for the enumeration events; the provider creates one per subscription and sets exactly
    /// one of its delegates.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IDeviceEnumeratorEvents_SinkHelper : _IDeviceEnumeratorEvents
    {
        /// <summary>
        /// Null on helpers created for completion handlers, which makes their progress callback a
        /// no-op.
        /// </summary>
        public _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler m_OnEnumerationProgressDelegate;
        public _IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler m_OnEnumerationCompletedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// Invoked by the COM source; the progress argument reaches the delegate as received.
        /// </summary>
        public void OnEnumerationProgress(int progress)
        {
            if (this.m_OnEnumerationProgressDelegate != null)
            {
                this.m_OnEnumerationProgressDelegate(progress);
            }
        }

        /// <summary>
        /// Fires the stored completion delegate if present.
        /// </summary>
        public void OnEnumerationCompleted()
        {
            if (this.m_OnEnumerationCompletedDelegate != null)
            {
                this.m_OnEnumerationCompletedDelegate();
            }
        }

        internal _IDeviceEnumeratorEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnEnumerationProgressDelegate = null;
            this.m_OnEnumerationCompletedDelegate = null;
        }
    }

    /// <summary>
    /// Provider for the enumeration events. Its list and connection point are created together in
    /// Init and dropped together when the last helper goes or Dispose runs.
    /// </summary>
    internal sealed class _IDeviceEnumeratorEvents_EventProvider : _IDeviceEnumeratorEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point whose IID is that of the enumeration event interface.
        /// </summary>
        private void Init()
        {
            // Connection point interface ID.
            Guid guid = typeof(_IDeviceEnumeratorEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Takes the provider monitor, connects if needed, then advises a fresh helper before
        /// storing the delegate on it.
        /// </summary>
        public void add_OnEnumerationProgress(_IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDeviceEnumeratorEvents_SinkHelper helper = new _IDeviceEnumeratorEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnEnumerationProgressDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// The scan compares only the progress delegate of each helper, in list order, and stops at
        /// the first match.
        /// </summary>
        public void remove_OnEnumerationProgress(_IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IDeviceEnumeratorEvents_SinkHelper helper = (_IDeviceEnumeratorEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnEnumerationProgressDelegate != null && helper.m_OnEnumerationProgressDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Example: with a progress helper and a completed helper listed,
                                // count is 2, so removing the progress one keeps the connection
                                // point for the other.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Adds a completion subscription; a null value still creates and advises a helper that
        /// never calls anything.
        /// </summary>
        public void add_OnEnumerationCompleted(_IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IDeviceEnumeratorEvents_SinkHelper helper = new _IDeviceEnumeratorEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnEnumerationCompletedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removing a handler that was never added leaves the list and the COM subscriptions as
        /// they were.
        /// </summary>
        public void remove_OnEnumerationCompleted(_IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IDeviceEnumeratorEvents_SinkHelper helper = (_IDeviceEnumeratorEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnEnumerationCompletedDelegate != null && helper.m_OnEnumerationCompletedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Routes interface-level += and -= for progress to the methods above.
        /// </summary>
        event _IDeviceEnumeratorEvents_OnEnumerationProgressEventHandler _IDeviceEnumeratorEvents_Event.OnEnumerationProgress
        {
            add { this.add_OnEnumerationProgress(value); }
            remove { this.remove_OnEnumerationProgress(value); }
        }

        event _IDeviceEnumeratorEvents_OnEnumerationCompletedEventHandler _IDeviceEnumeratorEvents_Event.OnEnumerationCompleted
        {
            add { this.add_OnEnumerationCompleted(value); }
            remove { this.remove_OnEnumerationCompleted(value); }
        }

        /// <summary>
        /// Keeps the cast container until the first add needs it.
        /// </summary>
        public _IDeviceEnumeratorEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        /// <summary>
        /// Unadvises all listed helpers by cookie, releases the connection point and nulls both
        /// fields.
        /// </summary>
        public void Dispose()
        {
            if (this.m_ConnectionPoint != null)
            {
                foreach (_IDeviceEnumeratorEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Sink for the network events; each instance forwards only the one kind of change its delegate
    /// was set for.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _INetworkInfoEvents_SinkHelper : _INetworkInfoEvents
    {
        /// <summary>
        /// Set by add_OnNetworkChanged only.
        /// </summary>
        public _INetworkInfoEvents_OnNetworkChangedEventHandler m_OnNetworkChangedDelegate;
        /// <summary>
        /// Set by add_OnInternetConnChanged only.
        /// </summary>
        public _INetworkInfoEvents_OnInternetConnChangedEventHandler m_OnInternetConnChangedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// The enum value from the COM source reaches the delegate unchanged.
        /// </summary>
        public void OnNetworkChanged(NETWORK_CONN_TYPE state)
        {
            if (this.m_OnNetworkChangedDelegate != null)
            {
                this.m_OnNetworkChangedDelegate(state);
            }
        }

        /// <summary>
        /// Does nothing if this helper was created for network-change handlers.
        /// </summary>
        public void OnInternetConnChanged(INTERNET_CONNECT state)
        {
            if (this.m_OnInternetConnChangedDelegate != null)
            {
                this.m_OnInternetConnChangedDelegate(state);
            }
        }

        internal _INetworkInfoEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnNetworkChangedDelegate = null;
            this.m_OnInternetConnChangedDelegate = null;
        }
    }

    /// <summary>
    /// Provider for the network events, with the same one-helper-per-subscription scheme and the
    /// same shared lock on the provider object.
    /// </summary>
    internal sealed class _INetworkInfoEvents_EventProvider : _INetworkInfoEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Run lazily from the add methods while the lock is held.
        /// </summary>
        private void Init()
        {
            // Connection point interface ID.
            Guid guid = typeof(_INetworkInfoEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call adds a COM subscription, including repeats of the same delegate.
        /// </summary>
        public void add_OnNetworkChanged(_INetworkInfoEvents_OnNetworkChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _INetworkInfoEvents_SinkHelper helper = new _INetworkInfoEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnNetworkChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Compares only network-change delegates and removes the first matching helper.
        /// </summary>
        public void remove_OnNetworkChanged(_INetworkInfoEvents_OnNetworkChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _INetworkInfoEvents_SinkHelper helper = (_INetworkInfoEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnNetworkChangedDelegate != null && helper.m_OnNetworkChangedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // True only when the removed helper was the last of either kind,
                                // so internet-connection handlers keep the connection alive.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Creates a helper carrying only the internet-connection delegate.
        /// </summary>
        public void add_OnInternetConnChanged(_INetworkInfoEvents_OnInternetConnChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _INetworkInfoEvents_SinkHelper helper = new _INetworkInfoEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnInternetConnChangedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Leaves network-change helpers alone even if they wrap the same target object.
        /// </summary>
        public void remove_OnInternetConnChanged(_INetworkInfoEvents_OnInternetConnChangedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _INetworkInfoEvents_SinkHelper helper = (_INetworkInfoEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnInternetConnChangedDelegate != null && helper.m_OnInternetConnChangedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Explicit implementations map the _Event interface's events onto the locking add and
        /// remove methods.
        /// </summary>
        event _INetworkInfoEvents_OnNetworkChangedEventHandler _INetworkInfoEvents_Event.OnNetworkChanged
        {
            add { this.add_OnNetworkChanged(value); }
            remove { this.remove_OnNetworkChanged(value); }
        }

        event _INetworkInfoEvents_OnInternetConnChangedEventHandler _INetworkInfoEvents_Event.OnInternetConnChanged
        {
            add { this.add_OnInternetConnChanged(value); }
            remove { this.remove_OnInternetConnChanged(value); }
        }

        /// <summary>
        /// Only casts and stores the container; the cast fails here if the object lacks
        /// IConnectionPointContainer.
        /// </summary>
        public _INetworkInfoEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        /// <summary>
        /// Detaches every remaining subscription of both kinds in one pass.
        /// </summary>
        public void Dispose()
        {
            if (this.m_ConnectionPoint != null)
            {
                foreach (_INetworkInfoEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Sink with a single delegate, so every helper this provider creates reacts to the one
    /// callback.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class _IHardwareDiagnosticCoreEvents_SinkHelper : _IHardwareDiagnosticCoreEvents
    {
        public _IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler m_OnActionCompletedDelegate;
        public int m_dwCookie;

        /// <summary>
        /// The integer result is passed through unchanged to the stored delegate.
        /// </summary>
        public void OnActionCompleted(int result)
        {
            if (this.m_OnActionCompletedDelegate != null)
            {
                this.m_OnActionCompletedDelegate(result);
            }
        }

        internal _IHardwareDiagnosticCoreEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnActionCompletedDelegate = null;
        }
    }

    /// <summary>
    /// Provider for the single action-completed event; here every helper in the list holds this
    /// event's delegate, apart from those added with a null value.
    /// </summary>
    internal sealed class _IHardwareDiagnosticCoreEvents_EventProvider : _IHardwareDiagnosticCoreEvents_Event, IDisposable
    {
        private IConnectionPointContainer m_ConnectionPointContainer;
        private System.Collections.ArrayList m_aEventSinkHelpers;
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Looks up the connection point for the diagnostic event interface the first time a
        /// handler is added, or again after a teardown.
        /// </summary>
        private void Init()
        {
            // Connection point interface ID.
            Guid guid = typeof(_IHardwareDiagnosticCoreEvents).GUID;
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Advises a new helper per call and records it. If Advise throws, the list stays
        /// unchanged.
        /// </summary>
        public void add_OnActionCompleted(_IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _IHardwareDiagnosticCoreEvents_SinkHelper helper = new _IHardwareDiagnosticCoreEvents_SinkHelper();
                this.m_ConnectionPoint.Advise(helper, out helper.m_dwCookie);
                helper.m_OnActionCompletedDelegate = value;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Removes the first helper whose delegate equals value. For example, with the same handler
        /// added twice, count is 2: one helper is removed and one still receives callbacks.
        /// </summary>
        public void remove_OnActionCompleted(_IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler value)
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IHardwareDiagnosticCoreEvents_SinkHelper helper = (_IHardwareDiagnosticCoreEvents_SinkHelper) this.m_aEventSinkHelpers[index];
                            if (helper.m_OnActionCompletedDelegate != null && helper.m_OnActionCompletedDelegate.Equals(value))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(index);
                                this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                                // Once the only remaining helper is gone the connection point is
                                // released, so the next add reconnects.
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                    this.m_ConnectionPoint = null;
                                    this.m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Lets += and -= on the _Event interface reach the locking methods.
        /// </summary>
        event _IHardwareDiagnosticCoreEvents_OnActionCompletedEventHandler _IHardwareDiagnosticCoreEvents_Event.OnActionCompleted
        {
            add { this.add_OnActionCompleted(value); }
            remove { this.remove_OnActionCompleted(value); }
        }

        /// <summary>
        /// Stores the container for Init; a null container only fails when the first add runs.
        /// </summary>
        public _IHardwareDiagnosticCoreEvents_EventProvider(object container)
        {
            this.m_ConnectionPointContainer = (IConnectionPointContainer) container;
        }

        /// <summary>
        /// Unadvises each listed helper, releases the connection point and clears both fields, then
        /// suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            if (this.m_ConnectionPoint != null)
            {
                foreach (_IHardwareDiagnosticCoreEvents_SinkHelper helper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                }
                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
