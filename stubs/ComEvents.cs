// Stand-in for the runtime's part: what the .NET runtime does for a COM control's events, which
// this machine, having no COM, does not do. It creates the provider that IQusuActiveXEvents_Event's
// ComEventInterface attribute names over the control.
namespace F_QusuClt.Stubs
{
    using System;
    using System.Runtime.InteropServices;

    public static class ComEvents
    {
        public static IQusuActiveXEvents_Event For(object control)
        {
            ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute) Attribute.GetCustomAttribute(typeof(IQusuActiveXEvents_Event), typeof(ComEventInterfaceAttribute));
            return (IQusuActiveXEvents_Event) Activator.CreateInstance(attribute.EventProvider, control);
        }
    }
}
