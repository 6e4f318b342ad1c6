/*
 * Lets managed code subscribe to events raised by the component through the COM connection-point
 * protocol. The event provider wraps the object's IConnectionPointContainer and, on the first
 * subscription, asks it for the connection point of the event interface. Each add_ method creates
 * a fresh sink helper holding one delegate, advises it to that connection point and keeps it with
 * its cookie in one shared list. Each remove_ method unadvises the first sink whose delegate
 * equals the handler and, when that was the last sink, releases the connection point. The
 * component calls the sink's On methods, which forward to the stored delegate when it is set.
 * Every add and remove locks the provider instance, so the list and connection point change one
 * call at a time.
 */
namespace F_QusuClt
{
    using System;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Threading;

    /// <summary>
    /// Sink object handed to the connection point; the component calls its On methods when events
    /// fire. ClassInterface None means COM sees only the IQusuActiveXEvents interface it
    /// implements, with no generated class interface.
    /// </summary>
    [StructLayout(LayoutKind.Sequential), TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed class IQusuActiveXEvents_SinkHelper : IQusuActiveXEvents
    {
        /// <summary>
        /// There is one delegate field per event. The provider sets only one of them on each helper
        /// it creates, so a helper forwards a single event and the others find a null field.
        /// </summary>
        public IQusuActiveXEvents_OnActivateEventHandler m_OnActivateDelegate;
        public IQusuActiveXEvents_OnClickEventHandler m_OnClickDelegate;
        public IQusuActiveXEvents_OnCreateEventHandler m_OnCreateDelegate;
        public IQusuActiveXEvents_OnDblClickEventHandler m_OnDblClickDelegate;
        public IQusuActiveXEvents_OnDestroyEventHandler m_OnDestroyDelegate;
        public IQusuActiveXEvents_OnDeactivateEventHandler m_OnDeactivateDelegate;
        public IQusuActiveXEvents_OnKeyPressEventHandler m_OnKeyPressDelegate;
        public IQusuActiveXEvents_OnPaintEventHandler m_OnPaintDelegate;
        /// <summary>
        /// Cookie returned by Advise for this sink. It is zero until Advise succeeds, and remove_
        /// passes it to Unadvise so that only this sink is detached.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Each On method tests its delegate for null first. An event the helper was not made for
        /// is dropped without error, and so is one that arrives before the provider has stored the
        /// delegate.
        /// </summary>
        public void OnActivate()
        {
            if (this.m_OnActivateDelegate != null)
            {
                this.m_OnActivateDelegate();
            }
        }

        public void OnClick()
        {
            if (this.m_OnClickDelegate != null)
            {
                this.m_OnClickDelegate();
            }
        }

        public void OnCreate()
        {
            if (this.m_OnCreateDelegate != null)
            {
                this.m_OnCreateDelegate();
            }
        }

        public void OnDblClick()
        {
            if (this.m_OnDblClickDelegate != null)
            {
                this.m_OnDblClickDelegate();
            }
        }

        public void OnDestroy()
        {
            if (this.m_OnDestroyDelegate != null)
            {
                this.m_OnDestroyDelegate();
            }
        }

        public void OnDeactivate()
        {
            if (this.m_OnDeactivateDelegate != null)
            {
                this.m_OnDeactivateDelegate();
            }
        }

        /// <summary>
        /// key is passed by reference, so a handler can change the key code and the changed value
        /// goes back to the caller.
        /// </summary>
        public void OnKeyPress(ref short key)
        {
            if (this.m_OnKeyPressDelegate != null)
            {
                this.m_OnKeyPressDelegate(ref key);
            }
        }

        public void OnPaint()
        {
            if (this.m_OnPaintDelegate != null)
            {
                this.m_OnPaintDelegate();
            }
        }

        /// <summary>
        /// Only code in this assembly can create sinks. Each starts with cookie 0 and every
        /// delegate null until the provider fills in the cookie and one delegate.
        /// </summary>
        internal IQusuActiveXEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnActivateDelegate = null;
            this.m_OnClickDelegate = null;
            this.m_OnCreateDelegate = null;
            this.m_OnDblClickDelegate = null;
            this.m_OnDestroyDelegate = null;
            this.m_OnDeactivateDelegate = null;
            this.m_OnKeyPressDelegate = null;
            this.m_OnPaintDelegate = null;
        }
    }

    internal sealed partial class IQusuActiveXEvents_EventProvider : IQusuActiveXEvents_Event, IDisposable
    {
        /// <summary>
        /// Container cast from the control in the constructor and kept for the provider's whole
        /// lifetime. Init asks it again each time the connection point has to be fetched anew.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Advised sinks for every event kind together, in the order they were added, so its count
        /// covers all subscriptions at once. It is null before the first add and after the last
        /// remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// A null value means the connection point has not been fetched yet or was released by the
        /// last remove; each add_ method tests this to decide whether to call Init.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Fetches the connection point and starts an empty sink list. It is called only from add_
        /// methods, with the lock held, while m_ConnectionPoint is null, so it never replaces a
        /// live connection point or drops advised sinks.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint point;
            // Interface id of the outgoing event interface, built from 16 raw bytes;
            // FindConnectionPoint looks up the connection point by this id.
            Guid guid = new Guid(new byte[] { 0xd5, 0x3b, 0x90, 0x91, 0x9c, 0xab, 0x9f, 0x4d, 0xb1, 0x25, 0x0b, 0xcb, 
                0x35, 0x43, 0xc0, 0x25 });
            // If the container has no connection point for this id, the call throws and both
            // fields stay unset. The exception leaves the calling add_ method after its finally
            // has released the lock.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out point);
            this.m_ConnectionPoint = point;
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call makes a new sink and a new advise, even for a handler already added, so a
        /// handler added twice runs twice per event and needs two removes. For example, after add
        /// A, add A, one remove_OnActivate(A) leaves one sink, and A still runs once per event.
        /// </summary>
        public void add_OnActivate(IQusuActiveXEvents_OnActivateEventHandler handler)
        {
            // The lock is taken on the provider instance itself; the finally below releases it
            // even when Init or Advise throws.
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                // Advise runs before the delegate is stored, so an event arriving in between
                // reaches a sink whose delegate is still null and is ignored. If Advise throws,
                // the helper is never added to the list.
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnActivateDelegate = handler;
                // The helper is appended only after Advise succeeded, so every stored helper
                // carries a cookie that Unadvise can use.
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only the first sink whose activate delegate equals handler is removed. Nothing happens
        /// when the list is null or no sink matches, including for a handler that was never added.
        /// </summary>
        public void remove_OnActivate(IQusuActiveXEvents_OnActivateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    // count is read once. The loop breaks right after RemoveAt, so the shortened
                    // list is never indexed with the old count.
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        // Delegate Equals compares type, target and method, so a delegate built
                        // anew from the same method on the same instance still matches. Sinks made
                        // for other events have a null activate delegate and are skipped.
                        if ((helper.m_OnActivateDelegate != null) && helper.m_OnActivateDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // count is read before removal, so count <= 1 means the removed sink
                            // was the last one. The connection point is released and both fields
                            // are nulled, so the next add runs Init again.
                            if (count <= 1)
                            {
                                // The list is shared by all events, so the release waits for every
                                // subscription. With one OnActivate and one OnPaint handler,
                                // removing OnActivate reads count 2 and keeps the connection
                                // point; removing OnPaint afterwards reads count 1 and releases
                                // it.
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_OnActivate, with the handler stored in the click field; the sink joins
        /// the same list and uses the one connection point.
        /// </summary>
        public void add_OnClick(IQusuActiveXEvents_OnClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnClickDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only sinks whose click field is set can match here, so sinks for other events are passed
        /// over even when their delegates wrap the same method.
        /// </summary>
        public void remove_OnClick(IQusuActiveXEvents_OnClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnClickDelegate != null) && helper.m_OnClickDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            // Here count <= 1 means this click sink was the last subscription of
                            // any event kind, not merely the last click handler.
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in the create field of a
        /// new sink.
        /// </summary>
        public void add_OnCreate(IQusuActiveXEvents_OnCreateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnCreateDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one matching create sink per call; a handler added twice needs two calls
        /// before its second sink is detached.
        /// </summary>
        public void remove_OnCreate(IQusuActiveXEvents_OnCreateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnCreateDelegate != null) && helper.m_OnCreateDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in the double-click field
        /// of a new sink.
        /// </summary>
        public void add_OnDblClick(IQusuActiveXEvents_OnDblClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnDblClickDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnActivate but compares the double-click field, so only double-click
        /// sinks can match.
        /// </summary>
        public void remove_OnDblClick(IQusuActiveXEvents_OnDblClickEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnDblClickDelegate != null) && helper.m_OnDblClickDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in the destroy field of a
        /// new sink.
        /// </summary>
        public void add_OnDestroy(IQusuActiveXEvents_OnDestroyEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnDestroyDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnActivate but compares the destroy field; once this removes the last
        /// sink, a later add fetches the connection point again through Init.
        /// </summary>
        public void remove_OnDestroy(IQusuActiveXEvents_OnDestroyEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnDestroyDelegate != null) && helper.m_OnDestroyDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in the deactivate field of
        /// a new sink.
        /// </summary>
        public void add_OnDeactivate(IQusuActiveXEvents_OnDeactivateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnDeactivateDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnActivate but compares the deactivate field, so only deactivate sinks
        /// can match.
        /// </summary>
        public void remove_OnDeactivate(IQusuActiveXEvents_OnDeactivateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnDeactivateDelegate != null) && helper.m_OnDeactivateDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods; the key-press handler is the only one here that
        /// receives an argument from the component.
        /// </summary>
        public void add_OnKeyPress(IQusuActiveXEvents_OnKeyPressEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnKeyPressDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnActivate but compares the key-press field; one call detaches at most
        /// one sink.
        /// </summary>
        public void remove_OnKeyPress(IQusuActiveXEvents_OnKeyPressEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnKeyPressDelegate != null) && helper.m_OnKeyPressDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as the other add_ methods, with the handler stored in the paint field of a
        /// new sink.
        /// </summary>
        public void add_OnPaint(IQusuActiveXEvents_OnPaintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                IQusuActiveXEvents_SinkHelper helper = new IQusuActiveXEvents_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_OnPaintDelegate = handler;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Mirrors remove_OnActivate but compares the paint field; when this removes the only sink
        /// left, the connection point is released and both fields return to null.
        /// </summary>
        public void remove_OnPaint(IQusuActiveXEvents_OnPaintEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_aEventSinkHelpers != null)
                {
                    int count = this.m_aEventSinkHelpers.Count;
                    for (int i = 0; i < count; i++)
                    {
                        IQusuActiveXEvents_SinkHelper helper = (IQusuActiveXEvents_SinkHelper) this.m_aEventSinkHelpers[i];
                        if ((helper.m_OnPaintDelegate != null) && helper.m_OnPaintDelegate.Equals(handler))
                        {
                            this.m_aEventSinkHelpers.RemoveAt(i);
                            this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                            if (count <= 1)
                            {
                                Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Only stores the container. No connection point is requested until the first handler is
        /// added. The cast throws InvalidCastException if control does not expose
        /// IConnectionPointContainer.
        /// </summary>
        public IQusuActiveXEvents_EventProvider(object control)
        {
            this.m_ConnectionPointContainer = (System.Runtime.InteropServices.ComTypes.IConnectionPointContainer) control;
        }

        public void Dispose()
        {
            // Invokes Finalize on this instance through reflection. The reflected call dispatches
            // virtually, so it runs the most derived Finalize of this object. GC.SuppressFinalize
            // then keeps the runtime from finalizing the provider again.
            typeof(object).GetMethod("Finalize", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null);
            GC.SuppressFinalize(this);
        }
    }
}
