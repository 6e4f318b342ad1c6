namespace F_QusuClt
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// The control's event dispinterface. Its IID is the one whose bytes the provider's Init hands
    /// to FindConnectionPoint, and the methods stand in the order of IQusuActiveXEvents_SinkHelper.
    /// </summary>
    [ComImport, Guid("91903BD5-AB9C-4D9F-B125-0BCB3543C025"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface IQusuActiveXEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnActivate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnClick();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnCreate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnDblClick();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnDestroy();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnDeactivate();
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnKeyPress([In, Out] ref short key);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void OnPaint();
    }

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnActivateEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnClickEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnCreateEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnDblClickEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnDestroyEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnDeactivateEventHandler();

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnKeyPressEventHandler(ref short key);

    [ComVisible(false)]
    public delegate void IQusuActiveXEvents_OnPaintEventHandler();

    /// <summary>
    /// The events that callers attach to. ComEventInterface names the provider that the runtime
    /// creates over the control to serve them.
    /// </summary>
    [ComEventInterface(typeof(IQusuActiveXEvents), typeof(IQusuActiveXEvents_EventProvider)), ComVisible(false), TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface IQusuActiveXEvents_Event
    {
        event IQusuActiveXEvents_OnActivateEventHandler OnActivate;
        event IQusuActiveXEvents_OnClickEventHandler OnClick;
        event IQusuActiveXEvents_OnCreateEventHandler OnCreate;
        event IQusuActiveXEvents_OnDblClickEventHandler OnDblClick;
        event IQusuActiveXEvents_OnDestroyEventHandler OnDestroy;
        event IQusuActiveXEvents_OnDeactivateEventHandler OnDeactivate;
        event IQusuActiveXEvents_OnKeyPressEventHandler OnKeyPress;
        event IQusuActiveXEvents_OnPaintEventHandler OnPaint;
    }

    internal sealed partial class IQusuActiveXEvents_EventProvider
    {
        // C# reserves the accessor names, so each event hands on to the add_ and remove_ methods.
        event IQusuActiveXEvents_OnActivateEventHandler IQusuActiveXEvents_Event.OnActivate { add { this.add_OnActivate(value); } remove { this.remove_OnActivate(value); } }
        event IQusuActiveXEvents_OnClickEventHandler IQusuActiveXEvents_Event.OnClick { add { this.add_OnClick(value); } remove { this.remove_OnClick(value); } }
        event IQusuActiveXEvents_OnCreateEventHandler IQusuActiveXEvents_Event.OnCreate { add { this.add_OnCreate(value); } remove { this.remove_OnCreate(value); } }
        event IQusuActiveXEvents_OnDblClickEventHandler IQusuActiveXEvents_Event.OnDblClick { add { this.add_OnDblClick(value); } remove { this.remove_OnDblClick(value); } }
        event IQusuActiveXEvents_OnDestroyEventHandler IQusuActiveXEvents_Event.OnDestroy { add { this.add_OnDestroy(value); } remove { this.remove_OnDestroy(value); } }
        event IQusuActiveXEvents_OnDeactivateEventHandler IQusuActiveXEvents_Event.OnDeactivate { add { this.add_OnDeactivate(value); } remove { this.remove_OnDeactivate(value); } }
        event IQusuActiveXEvents_OnKeyPressEventHandler IQusuActiveXEvents_Event.OnKeyPress { add { this.add_OnKeyPress(value); } remove { this.remove_OnKeyPress(value); } }
        event IQusuActiveXEvents_OnPaintEventHandler IQusuActiveXEvents_Event.OnPaint { add { this.add_OnPaint(value); } remove { this.remove_OnPaint(value); } }

        /// <summary>
        /// Runs from Dispose, or from the garbage collector. Under the same lock as add_ and
        /// remove_, every sink still attached is unadvised by its cookie and the connection point
        /// is released. Both fields are then null, as whenever no handler is attached.
        /// </summary>
        ~IQusuActiveXEvents_EventProvider()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
