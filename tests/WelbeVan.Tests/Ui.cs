/*
 * Runs test code on one STA thread that drains a queue of actions, so every window a test creates
 * lives on that thread and pumps messages there. Run queues an action and blocks the caller until
 * it ends, rethrowing its exception. WhenShown is called inside such an action before the step
 * that opens a modal dialog, and it polls for that dialog with a timer. Field and Click reach a
 * window's controls by their field names through reflection.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;

namespace WelbeVan.Tests
{
    /// <summary>
    /// Runs window tests on one user-interface thread, answers the program's modal dialogs, and
    /// reaches the controls of a window by their field names.
    /// </summary>
    internal static class Ui
    {
        private static readonly BlockingCollection<Action> _work = new BlockingCollection<Action>();

        static Ui()
        {
            Thread thread = new Thread(() =>
            {
                foreach (Action action in _work.GetConsumingEnumerable())
                {
                    action();
                }
            });
            // Windows Forms needs a single-threaded apartment, and a background thread does not
            // hold the test process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.IsBackground = true;
            thread.Start();
        }

        public static void Run(Action action)
        {
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                _work.Add(() =>
                {
                    try
                    {
                        action();
                    }
                    catch (Exception exception)
                    {
                        error = exception;
                    }
                    finally
                    {
                        // Set in finally, so the waiting caller is released even when the action
                        // throws.
                        done.Set();
                    }
                });
                if (!done.Wait(TimeSpan.FromMinutes(2)))
                {
                    throw new TimeoutException("The window test did not finish.");
                }
            }

            if (error != null)
            {
                // Rethrows on the caller's thread with the original stack trace kept.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
        }

        /// <summary>
        /// Once a window of type T is shown (a modal dialog the next step opens), act runs on it.
        /// </summary>
        public static void WhenShown<T>(Action<T> act, Func<T, bool> match = null) where T : Form
        {
            // The timer ticks through the message loop of the thread that created it, including a
            // modal dialog's own loop, so it fires while ShowDialog blocks.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                T form = Application.OpenForms.OfType<T>().LastOrDefault(f => f.Visible && (match == null || match(f)));
                if (form != null)
                {
                    // Stopped before act runs, so a dialog that act opens cannot trigger this
                    // timer again.
                    timer.Stop();
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        public static void Click(object owner, string name)
        {
            // Only non-public fields are searched here, and anything that is not a ToolStripItem
            // is cast to Button.
            object item = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
            if (item is ToolStripItem toolStripItem)
            {
                toolStripItem.PerformClick();
            }
            else
            {
                ((Button)item).PerformClick();
            }
        }

        public static void DoEvents()
        {
            // Five rounds of pumping with 20 ms pauses give queued messages and 50 ms timer ticks
            // about 100 ms to run.
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }
    }
}
