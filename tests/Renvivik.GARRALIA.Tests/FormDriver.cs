using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Renvivik.GARRALIA.Tests
{
    using Application = System.Windows.Forms.Application;
    using Exception = System.Exception;

    // Drives the app's forms on a thread of their own with the Windows Forms synchronisation context,
    // pumping messages as the app's message loop does
    public static class FormDriver
    {
        // Mono's Windows Forms keeps to the first thread that made a window: every test uses that one thread
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();
        private static readonly List<System.Windows.Forms.Timer> _answerers = new List<System.Windows.Forms.Timer>();

        static FormDriver()
        {
            var thread = new Thread(() =>
            {
                // Awaits in the tests resume on this thread through this context.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                foreach (var work in _work.GetConsumingEnumerable())
                {
                    work();
                }
            });
            // The thread runs in the background so it never keeps the test process alive. It is
            // STA because Windows Forms needs that.
            thread.IsBackground = true;
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
        }

        public static void Run(Action test)
        {
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        test();
                    }
                    catch (Exception ex)
                    {
                        error = ExceptionDispatchInfo.Capture(ex);
                    }
                    // The timers are disposed even when the test threw, so no answerer outlives
                    // its test.
                    _answerers.ForEach(timer => timer.Dispose());
                    _answerers.Clear();
                    done.Set();
                });
                done.Wait();
            }
            // Rethrows on the calling thread with the test's own stack trace.
            error?.Throw();
        }

        public static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!condition())
            {
                if (DateTime.Now > end)
                {
                    throw new TimeoutException("The form did not get there; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.Text + (f.Modal ? " (modal)" : ""))));
                }
                // DoEvents lets timer ticks and async continuations posted to this thread run.
                // Without it, a condition that waits on them could never become true.
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        // A manager call from the forms' thread, whose awaits come back to that thread
        public static T Result<T>(Task<T> task)
        {
            WaitFor(() => task.IsCompleted);
            // GetResult rethrows the task's own exception rather than an AggregateException.
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Searches all descendants. Single throws when the name matches none or several.
        /// </summary>
        public static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        public static T Field<T>(object form, string name) => (T)form.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        public static void Call(object form, string handler, params object[] args) =>
            form.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        // Answers each modal window (message box or dialog) that shows, up to times, by clicking its button with that text;
        // each window is first handed to look, and its caption kept
        public static List<string> Answer(string button, Action<Form> look = null, int times = int.MaxValue)
        {
            var captions = new List<string>();
            // Ticks come only while this thread pumps messages, in WaitFor, in DoEvents or in a
            // modal loop.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            _answerers.Add(timer);
            timer.Tick += (sender, e) =>
            {
                // The windows are copied to a list because a click closes its window and changes
                // OpenForms during the loop.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                {
                    var target = AllControls(form).OfType<Button>()
                        .FirstOrDefault(b => b.Text.Replace("&", "") == button);
                    if (target != null && captions.Count < times)
                    {
                        captions.Add(form.Text);
                        look?.Invoke(form);
                        target.PerformClick();
                    }
                }
            };
            timer.Start();
            // The list fills as windows are answered, so callers poll its Count.
            return captions;
        }

        private static IEnumerable<Control> AllControls(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c)));
    }
}
