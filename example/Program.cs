/*
 * Sets up the stub control from four command-line arguments (host, connect string, user name and a
 * numeric user code) and starts it. It then reaches the control's events through a provider built
 * over it. It fires a click and a key press, uses the three font accessors, runs SetupQUSU and
 * DoQUSU, and finally detaches, disposes the provider and finishes. Each step prints what the
 * control handed back.
 */
namespace F_QusuClt.Example
{
    using System;
    using F_QusuClt.Stubs;

    /// <summary>
    /// Drives the control as a host program does: Example HOST CONNECTSTRING USERNAME USERCODE.
    /// The control here is the stand-in from stubs/.
    /// </summary>
    internal static class Program
    {
        private static void Main(string[] args)
        {
            QusuControl control = new QusuControl();
            IQusuActiveX qusu = control;
            // Fewer than four arguments throws IndexOutOfRangeException here or on the lines
            // below, and a user code that is not an integer makes int.Parse throw FormatException.
            qusu.Host = args[0];
            qusu.ConnectString = args[1];
            qusu.UserName = args[2];
            qusu.UserCode = int.Parse(args[3]);
            ICommon common = qusu;
            Console.WriteLine("Settings: Host={0} ConnectString={1} UserName={2} UserCode={3}", common.Host, common.ConnectString, common.UserName, common.UserCode);
            Console.WriteLine("Start: {0}", qusu.Start());

            // Handlers attach to the provider, not to the control, and each attached handler is
            // served through the control's connection point; the provider is disposed near the
            // end.
            IQusuActiveXEvents_Event events = ComEvents.For(control);
            int clicks = 0;
            // The counter lives in the closure so that the final line can show that a click after
            // detaching reached no handler.
            IQusuActiveXEvents_OnClickEventHandler onClick = () => Console.WriteLine("OnClick received click {0}", ++clicks);
            events.OnClick += onClick;
            // The key comes by ref, so writing it changes what FireKeyPress returns: a user name
            // "bob" fires 'b' and gets 'B' back.
            events.OnKeyPress += (ref short a) =>
            {
                Console.WriteLine("OnKeyPress received '{0}', hands back '{1}'", (char) a, char.ToUpper((char) a));
                a = (short) char.ToUpper((char) a);
            };
            control.FireClick();
            Console.WriteLine("Key back at the control: '{0}'", (char) control.FireKeyPress((short) args[2][0]));

            Console.WriteLine("Font: {0}", qusu.get_Font().Name);
            // let_Font copies the eight properties into the font object the control already holds,
            // so only the name changes here.
            qusu.let_Font(new OleFont { Name = "Courier New", Size = 10m, Weight = 700, Bold = true });
            Console.WriteLine("Font after let_Font: {0}", qusu.get_Font().Name);
            stdole.IFontDisp font = new OleFont { Name = "Arial", Size = 12m, Weight = 400 };
            // set_Font replaces the held object with the caller's, so ReferenceEquals prints True.
            qusu.set_Font(ref font);
            Console.WriteLine("Font after set_Font: {0}, the caller's own object: {1}", qusu.get_Font().Name, object.ReferenceEquals(qusu.get_Font(), font));

            Console.WriteLine("SetupQUSU: {0}", qusu.SetupQUSU());
            // DoQUSU gives the boxed user code only after SetupQUSU succeeded, and that needs
            // Start to have seen a non-empty connect string; otherwise it gives null, printed as
            // "empty".
            object result = qusu.DoQUSU();
            Console.WriteLine("DoQUSU: {0} ({1})", result ?? "empty", result == null ? "no value" : result.GetType().Name);

            events.OnClick -= onClick;
            control.FireClick();
            Console.WriteLine("Clicks received after detaching and clicking again: {0}", clicks);
            ((IDisposable) events).Dispose();
            common.Finish();
        }
    }
}
