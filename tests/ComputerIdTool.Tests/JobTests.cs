//// TaltaDex — Computer ID helper (C#) : one test per job ////
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace TaltaDex.ComputerIdTool.Tests
{
    public class JobTests
    {
        [Fact]
        public void PrintWritesTheIdToTheConsole()
        {
            // Console.Out is restored in the finally block, so later tests write to the real
            // console even if the entry point throws.
            var saved = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            object exitCode;
            try
            {
                // The entry point is invoked through reflection with "/PRINT" as its only
                // argument. The string array is wrapped in an object array so that it arrives as
                // one parameter rather than being spread into several.
                exitCode = typeof(ComputerId).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "/PRINT" } });
            }
            finally
            {
                Console.SetOut(saved);
            }
            Assert.Equal(0, exitCode);
            // The expected output is the display string plus exactly one newline, so any extra
            // console output fails this test.
            Assert.Equal(ComputerId.GetDisplay() + Environment.NewLine, output.ToString());
        }

        [Fact]
        public void IdFollowsItsRules()
        {
            // Vectors computed outside this code from SHA-256 of "TALTADEX:<serial X8>:<NAME>".
            Assert.Equal(0xA5363061u, ComputerId.Compute(255, " bench-pc "));
            // Shows that the name is trimmed and upper-cased before hashing: a padded lower-case
            // name gives the same id as "BENCH-PC".
            Assert.Equal(ComputerId.Compute(255, "BENCH-PC"), ComputerId.Compute(255, " bench-pc "));
            // A serial of zero and a null name still produce an id, so a null name does not throw.
            Assert.Equal(0x01FC51A9u, ComputerId.Compute(0, null));
            // The id's high 16 bits 0x01FC and low 16 bits 0x51A9 become two four-digit hex groups
            // after the "BENCH" prefix.
            Assert.Equal("BENCH-01FC-51A9", ComputerId.Display(0x01FC51A9));
        }

        [Fact]
        public void CopyPutsTheIdOnTheClipboardAndResetsTheButton()
        {
            RunOnSta(() =>
            {
                using (var form = new MainForm("BENCH-1234-ABCD"))
                {
                    form.Show();
                    // Single throws if no button, or more than one, carries this text, so renaming
                    // the button breaks the test.
                    Button copy = form.Controls.OfType<Button>().Single(b => b.Text == "Copy");
                    copy.PerformClick();
                    Assert.Equal("BENCH-1234-ABCD", Clipboard.GetText());
                    Assert.Equal("Copied", copy.Text);
                    Assert.Contains(form.Controls.OfType<Label>(), l => l.Text == "Copied to clipboard");
                    // The label reset arrives through the message loop, so the test pumps messages
                    // for two seconds rather than sleeping.
                    Pump(2000);
                    Assert.Equal("Copy", copy.Text);
                }
            });
        }

        [Fact]
        public void EmailShowsTheMessageWhenNoMailAppOpens()
        {
            RunOnSta(() =>
            {
                using (var form = new MainForm("BENCH-1234-ABCD"))
                {
                    form.Show();
                    Button email = form.Controls.OfType<Button>().Single(b => b.Text == "Email to support@");
                    string caption = null;
                    // The message box is modal, so a timer started before the click closes it.
                    var closer = new System.Windows.Forms.Timer { Interval = 300 };
                    closer.Tick += delegate
                    {
                        // Any open form other than the main one is taken to be the message box;
                        // until it appears, the tick does nothing.
                        Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != form);
                        if (box == null) return;
                        // The timer is stopped before closing the box so that a later tick cannot
                        // close another form.
                        closer.Stop();
                        caption = box.Text;
                        box.Close();
                    };
                    closer.Start();
                    // PerformClick returns only after the modal box closes, and the timer ticks
                    // inside that modal loop.
                    email.PerformClick();
                    closer.Dispose();
                    Assert.Equal("TaltaDex", caption);
                    Assert.False(form.IsDisposed);
                    Assert.True(form.Visible);
                }
            });
        }

        private static void Pump(int milliseconds)
        {
            var watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < milliseconds)
            {
                // DoEvents handles pending messages, and the short sleep keeps the loop from
                // spinning the CPU.
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        // Windows Forms and the clipboard need an STA thread, as Main's [STAThread] gives them.
        private static void RunOnSta(Action body)
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                // An exception on this worker thread would not fail the test by itself, so it is
                // captured here and rethrown after Join.
                try { body(); } catch (Exception ex) { failure = ex; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null) throw new Xunit.Sdk.XunitException("Failed on the STA thread: " + failure);
        }
    }
}
