// Stand-in for the native component that raises the SolviRo events, which is a Windows COM server
// and can't be had here. It is a connection point container for the source interfaces it is given,
// and its connection points are COM objects made by hand (an IConnectionPoint vtable of delegates),
// so that the providers' Advise, Unadvise and Marshal.ReleaseComObject go through COM interop as
// with the native component. Raise calls a source interface method, found by DispId, on every
// advised sink. GetEventInterface plays the runtime's part of creating an _Event interface's
// provider. Compiled into the tests and the example, not into the library.
namespace SolviRo.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public sealed class NativeEventSource : IConnectionPointContainer
    {
        private const int S_OK = 0;
        private const int E_NOTIMPL = unchecked((int) 0x80004001);
        private const int E_NOINTERFACE = unchecked((int) 0x80004002);
        private const int CONNECT_E_NOCONNECTION = unchecked((int) 0x80040200);
        private static readonly Guid IID_IUnknown = new Guid("00000000-0000-0000-C000-000000000046");

        private delegate int QueryInterfaceMethod(IntPtr self, ref Guid iid, out IntPtr ppv);
        private delegate int ReferenceMethod(IntPtr self);
        private delegate int NotImplementedMethod(IntPtr self, IntPtr argument);
        private delegate int AdviseMethod(IntPtr self, IntPtr sink, out int cookie);
        private delegate int UnadviseMethod(IntPtr self, int cookie);

        // The vtable slots in IConnectionPoint's order; the delegates stay referenced here for as
        // long as the process runs, so their function pointers stay valid.
        private static readonly Delegate[] Methods =
        {
            new QueryInterfaceMethod(QueryInterface), new ReferenceMethod(AddRef), new ReferenceMethod(Release),
            new NotImplementedMethod(NotImplemented), new NotImplementedMethod(NotImplemented),
            new AdviseMethod(Advise), new UnadviseMethod(Unadvise), new NotImplementedMethod(NotImplemented),
        };
        private static readonly IntPtr VTable = MakeVTable();
        private static readonly Dictionary<IntPtr, ConnectionPoint> PointsByObject = new Dictionary<IntPtr, ConnectionPoint>();

        private readonly Dictionary<Guid, ConnectionPoint> points = new Dictionary<Guid, ConnectionPoint>();

        public NativeEventSource(params Type[] sourceInterfaces)
        {
            foreach (Type source in sourceInterfaces)
            {
                ConnectionPoint point = new ConnectionPoint { Object = Marshal.AllocHGlobal(IntPtr.Size) };
                Marshal.WriteIntPtr(point.Object, VTable);
                lock (PointsByObject)
                {
                    PointsByObject.Add(point.Object, point);
                }
                this.points.Add(source.GUID, point);
            }
        }

        /// <summary>
        /// Creates, as the runtime does for a COM object, the provider that the _Event interface's
        /// ComEventInterfaceAttribute names, over source.
        /// </summary>
        public static T GetEventInterface<T>(object source)
        {
            Type provider = typeof(T).GetCustomAttribute<ComEventInterfaceAttribute>().EventProvider;
            return (T) Activator.CreateInstance(provider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { source }, null);
        }

        /// <summary>
        /// Calls the source interface's method with this DispId on every advised sink, in the order
        /// they were advised.
        /// </summary>
        public void Raise(Type source, int dispId, params object[] arguments)
        {
            MethodInfo method = source.GetMethods().Single(m => m.GetCustomAttribute<DispIdAttribute>().Value == dispId);
            foreach (object sink in this.points[source.GUID].Sinks.Values.ToList())
            {
                method.Invoke(sink, arguments);
            }
        }

        public int Sinks(Type source)
        {
            return this.points[source.GUID].Sinks.Count;
        }

        /// <summary>
        /// The references held on the source's connection point object: 0 once it was released.
        /// </summary>
        public int References(Type source)
        {
            return this.points[source.GUID].References;
        }

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            ConnectionPoint point;
            if (!this.points.TryGetValue(riid, out point))
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            ppCP = (IConnectionPoint) Marshal.GetObjectForIUnknown(point.Object);
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            throw new NotSupportedException();
        }

        private static IntPtr MakeVTable()
        {
            IntPtr table = Marshal.AllocHGlobal(IntPtr.Size * Methods.Length);
            for (int i = 0; i < Methods.Length; i++)
            {
                Marshal.WriteIntPtr(table, i * IntPtr.Size, Marshal.GetFunctionPointerForDelegate(Methods[i]));
            }
            return table;
        }

        private static ConnectionPoint Find(IntPtr self)
        {
            lock (PointsByObject)
            {
                return PointsByObject[self];
            }
        }

        private static int QueryInterface(IntPtr self, ref Guid iid, out IntPtr ppv)
        {
            if (iid == IID_IUnknown || iid == typeof(IConnectionPoint).GUID)
            {
                ppv = self;
                AddRef(self);
                return S_OK;
            }
            ppv = IntPtr.Zero;
            return E_NOINTERFACE;
        }

        private static int AddRef(IntPtr self)
        {
            return ++Find(self).References;
        }

        private static int Release(IntPtr self)
        {
            return --Find(self).References;
        }

        private static int NotImplemented(IntPtr self, IntPtr argument)
        {
            return E_NOTIMPL;
        }

        private static int Advise(IntPtr self, IntPtr sink, out int cookie)
        {
            ConnectionPoint point = Find(self);
            cookie = ++point.LastCookie;
            point.Sinks.Add(cookie, Marshal.GetObjectForIUnknown(sink));
            return S_OK;
        }

        private static int Unadvise(IntPtr self, int cookie)
        {
            return Find(self).Sinks.Remove(cookie) ? S_OK : CONNECT_E_NOCONNECTION;
        }

        private sealed class ConnectionPoint
        {
            public IntPtr Object;
            public int References;
            public int LastCookie;
            public readonly SortedDictionary<int, object> Sinks = new SortedDictionary<int, object>();
        }
    }
}
