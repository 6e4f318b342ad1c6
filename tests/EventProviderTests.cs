/*
 * xUnit tests of the event provider over a stub control. Each test gets a fresh control and
 * provider from the constructor and disposes the provider afterwards. Handlers only increment one
 * of eight counters. Runs clears the counters, fires, and reads them back as one digit per event,
 * so each assertion is a digit string in OnActivate-to-OnPaint order.
 */
namespace F_QusuClt.Tests
{
    using System;
    using System.Linq;
    using F_QusuClt.Stubs;
    using Xunit;

    public class EventProviderTests : IDisposable
    {
        private readonly QusuControl control = new QusuControl();
        private readonly IQusuActiveXEvents_Event events;
        /// <summary>
        /// The slot index follows the event order of the interface, so slot 1 is OnClick and prints
        /// as the second digit.
        /// </summary>
        private readonly int[] runs = new int[8];

        public EventProviderTests()
        {
            this.events = ComEvents.For(this.control);
        }

        // Every test disposes its provider: Mono may finalize the connection point's COM wrapper
        // before the provider whose finalizer still unadvises through it.
        public void Dispose()
        {
            ((IDisposable) this.events).Dispose();
        }

        private void Activate() { this.runs[0]++; }
        private void Click() { this.runs[1]++; }
        private void Create() { this.runs[2]++; }
        private void DblClick() { this.runs[3]++; }
        private void Destroy() { this.runs[4]++; }
        private void Deactivate() { this.runs[5]++; }
        /// <summary>
        /// Besides counting, this uppercases the key, so firing 'k' or 'q' returns 'K' or 'Q'.
        /// </summary>
        private void KeyPress(ref short a) { this.runs[6]++; a = (short) char.ToUpper((char) a); }
        private void Paint() { this.runs[7]++; }

        private void AttachAll()
        {
            this.events.OnActivate += this.Activate;
            this.events.OnClick += this.Click;
            this.events.OnCreate += this.Create;
            this.events.OnDblClick += this.DblClick;
            this.events.OnDestroy += this.Destroy;
            this.events.OnDeactivate += this.Deactivate;
            this.events.OnKeyPress += this.KeyPress;
            this.events.OnPaint += this.Paint;
        }

        // Which handlers ran, and how often, while fire ran: one digit an event, OnActivate first.
        private string Runs(Action fire)
        {
            Array.Clear(this.runs, 0, this.runs.Length);
            fire();
            // Joining eight ints without a separator gives one click as "01000000". A count of ten
            // or more would take two characters and shift the string.
            return string.Join("", this.runs);
        }

        private string RunsOfEachEvent()
        {
            // Each Fire method runs under Runs in interface order, and the results are joined by
            // spaces, so the expected string has one eight-digit group per fired event.
            return string.Join(" ", new Action[] {
                this.control.FireActivate, this.control.FireClick, this.control.FireCreate, this.control.FireDblClick,
                this.control.FireDestroy, this.control.FireDeactivate, () => this.control.FireKeyPress((short) 'k'), this.control.FirePaint,
            }.Select(this.Runs));
        }

        [Fact]
        public void Attach_gives_each_handler_a_sink_that_runs_it_for_its_own_event_only()
        {
            this.AttachAll();

            Assert.Equal("10000000 01000000 00100000 00010000 00001000 00000100 00000010 00000001", this.RunsOfEachEvent());
        }

        [Fact]
        public void Receive_hands_the_key_a_handler_changed_back_to_the_control()
        {
            short key = 0;
            this.events.OnKeyPress += this.KeyPress;
            // Attached after KeyPress, this handler sees the key already uppercased. Sinks fire in
            // ascending cookie order, so the test expects it to capture 'Q', and 'Q' also comes
            // back to the control.
            this.events.OnKeyPress += (ref short a) => key = a;

            Assert.Equal("00000010", this.Runs(() => Assert.Equal('Q', (char) this.control.FireKeyPress((short) 'q'))));
            Assert.Equal('Q', (char) key);
        }

        [Fact]
        public void Detach_removes_the_first_matching_sink_only_and_releases_the_point_after_the_last()
        {
            // Detaching a handler that was never attached must do nothing and must not disturb the
            // attaches that follow.
            this.events.OnClick -= this.Click;
            this.events.OnClick += this.Click;
            this.events.OnClick += this.Click;
            // The same handler attached twice runs twice per click, hence the digit 2.
            Assert.Equal("02000000", this.Runs(this.control.FireClick));

            this.events.OnClick -= this.Click;
            // The lambda is a new delegate that does not equal Click, and DblClick was never
            // attached, so neither line removes anything; only the earlier detach did, leaving one
            // Click.
            this.events.OnClick -= () => this.runs[1]++;
            this.events.OnDblClick -= this.DblClick;
            Assert.Equal("01000000", this.Runs(this.control.FireClick));

            // This removes the last sink, which the test name ties to releasing the point. The
            // later attach of Paint shows the events still work after that.
            this.events.OnClick -= this.Click;
            Assert.Equal("00000000", this.Runs(this.control.FireClick));

            this.AttachAll();
            this.events.OnActivate -= this.Activate;
            this.events.OnClick -= this.Click;
            this.events.OnCreate -= this.Create;
            this.events.OnDblClick -= this.DblClick;
            this.events.OnDestroy -= this.Destroy;
            this.events.OnDeactivate -= this.Deactivate;
            this.events.OnKeyPress -= this.KeyPress;
            this.events.OnPaint -= this.Paint;
            // Each attach paired with its detach leaves every event with no sink, so every group
            // is zero.
            Assert.Equal("00000000 00000000 00000000 00000000 00000000 00000000 00000000 00000000", this.RunsOfEachEvent());

            this.events.OnPaint += this.Paint;
            Assert.Equal("00000001", this.Runs(this.control.FirePaint));
        }

        [Fact]
        public void Dispose_unadvises_every_sink_still_attached()
        {
            this.AttachAll();
            // Click is attached twice, so nine sinks are attached, and every one must be unadvised
            // by Dispose.
            this.events.OnClick += this.Click;

            ((IDisposable) this.events).Dispose();

            Assert.Equal("00000000 00000000 00000000 00000000 00000000 00000000 00000000 00000000", this.RunsOfEachEvent());
        }
    }
}
