// Stand-in for the QUSU ActiveX control, a native COM server that is not on this machine (and this
// machine has no COM). It holds the settings it is given, answers Start, SetupQUSU and DoQUSU from
// them, and fires the control's events at the sinks attached to its connection point.
namespace F_QusuClt.Stubs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    public class QusuControl : IQusuActiveX, IConnectionPointContainer
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int) 0x80040200);
        private readonly EventConnectionPoint point = new EventConnectionPoint();
        private stdole.IFontDisp font = new OleFont { Name = "MS Sans Serif", Size = 8.25m, Weight = 400 };
        private bool started;
        private bool setUp;

        public string Host { get; set; }
        public string Address { get; set; }
        public string ConnectString { get; set; }
        public string SysConnectString { get; set; }
        public string UserName { get; set; }
        public int UserCode { get; set; }
        public string UserChar { get; set; }
        public string DisplayName { get; set; }
        public string CompanyCode { get; set; }
        public string CompanyName { get; set; }
        public string RepConnectString { get; set; }

        public bool Start()
        {
            this.started = !string.IsNullOrEmpty(this.ConnectString);
            return this.started;
        }

        public void Finish()
        {
            this.started = false;
            this.setUp = false;
        }

        public stdole.IFontDisp get_Font()
        {
            return this.font;
        }

        public void let_Font(stdole.IFontDisp Value)
        {
            this.font.Name = Value.Name;
            this.font.Size = Value.Size;
            this.font.Bold = Value.Bold;
            this.font.Italic = Value.Italic;
            this.font.Underline = Value.Underline;
            this.font.Strikethrough = Value.Strikethrough;
            this.font.Weight = Value.Weight;
            this.font.Charset = Value.Charset;
        }

        public void set_Font(ref stdole.IFontDisp Value)
        {
            this.font = Value;
        }

        public bool SetupQUSU()
        {
            this.setUp = this.started;
            return this.setUp;
        }

        public object DoQUSU()
        {
            return this.setUp ? (object) this.UserCode : null;
        }

        /// <summary>
        /// Hands the point out as a COM object, as a native control does, so that the provider can
        /// release it with Marshal.ReleaseComObject. Each call makes a new wrapper.
        /// </summary>
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(IQusuActiveXEvents).GUID)
            {
                throw new COMException("No connection point for " + riid, CONNECT_E_NOCONNECTION);
            }
            IntPtr unknown = Marshal.GetIUnknownForObject(this.point);
            try
            {
                ppCP = (IConnectionPoint) Marshal.GetTypedObjectForIUnknown(unknown, Type.GetTypeFromCLSID(riid));
            }
            finally
            {
                Marshal.Release(unknown);
            }
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum)
        {
            // A real connection point container hands back an enumerator here; this stub throws
            // NotImplementedException.
            throw new NotImplementedException();
        }

        // What the control does when the user acts on it: each event goes to every attached sink.
        public void FireActivate() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnActivate(); }
        public void FireClick() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnClick(); }
        public void FireCreate() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnCreate(); }
        public void FireDblClick() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnDblClick(); }
        public void FireDestroy() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnDestroy(); }
        public void FireDeactivate() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnDeactivate(); }
        public void FirePaint() { foreach (IQusuActiveXEvents sink in this.point.Sinks()) sink.OnPaint(); }

        public short FireKeyPress(short key)
        {
            foreach (IQusuActiveXEvents sink in this.point.Sinks())
            {
                sink.OnKeyPress(ref key);
            }
            return key;
        }
    }

    public class EventConnectionPoint : IConnectionPoint
    {
        private readonly SortedDictionary<int, IQusuActiveXEvents> sinks = new SortedDictionary<int, IQusuActiveXEvents>();
        private int lastCookie;

        internal IQusuActiveXEvents[] Sinks()
        {
            return this.sinks.Values.ToArray();
        }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            pdwCookie = ++this.lastCookie;
            // A sink that does not implement IQusuActiveXEvents throws InvalidCastException in
            // this stub, where a COM connection point returns CONNECT_E_CANNOTCONNECT.
            this.sinks.Add(pdwCookie, (IQusuActiveXEvents) pUnkSink);
        }

        public void Unadvise(int dwCookie)
        {
            // An unknown cookie is silently ignored in this stub, where a COM connection point
            // returns CONNECT_E_NOCONNECTION.
            this.sinks.Remove(dwCookie);
        }

        public void GetConnectionInterface(out Guid pIID)
        {
            // A COM connection point reports its event IID here; this stub throws
            // NotImplementedException.
            throw new NotImplementedException();
        }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC)
        {
            throw new NotImplementedException();
        }

        public void EnumConnections(out IEnumConnections ppEnum)
        {
            throw new NotImplementedException();
        }
    }
}
