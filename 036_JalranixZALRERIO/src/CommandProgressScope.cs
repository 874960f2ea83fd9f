using System;
using System.Threading;
using System.Windows.Threading;

using Jalranix.ZALRERIO.UserInterface;

namespace Jalranix.ZALRERIO {
    // Class to integrate Command Progress Dialog with Progress System methods in Command
    // Singleton since only one window is needed for one command at a time
    public class CommandProgressScope {
        /// <summary>
        /// All state is static, so only one progress window can exist at a time.
        /// </summary>
        private const string _threadName = "CommandProgressScopeThread";
        private static CommandProgressWindow _commandProgressWindow;
        private static Thread _thread;
        private static bool _aborted = false;

        /// <summary>
        /// The dispatcher of the window's thread; null while no window thread runs (Mono's
        /// Dispatcher.FromThread does not take a null thread).
        /// </summary>
        private static Dispatcher ProgressDispatcher => _thread == null ? null : Dispatcher.FromThread(_thread);

        private static void CreateProgressWindow(string command, int maxValue) {
            _commandProgressWindow = new CommandProgressWindow();
            _commandProgressWindow?.Initialise(command, maxValue);

            if (!_commandProgressWindow.isNull()) {
                _commandProgressWindow.Aborted += OnCommandAborted;
            }
        }

        private static void OnCommandAborted(object sender, EventArgs e) {
            _aborted = true;
        }

        public static void Start(string command, int maxValue = 100) {
            // Any window left open by an earlier command is closed before a new thread is made.
            Finish();

            using (System.Threading.ManualResetEvent windowShown = new ManualResetEvent(false)) {
                // The window and its dispatcher live on this thread; all later calls are
                // marshalled to it through Dispatcher.FromThread.
                _thread = new Thread(() => {
                    // must be created on the same thread that is invoked later via INVOKE
                    CreateProgressWindow(command, maxValue);
                    // Creates this thread's dispatcher so Dispatcher.FromThread finds it.
                    Dispatcher dispatcher = Dispatcher.CurrentDispatcher;
                    // The event fires once the window and dispatcher exist, so Start returns only then.
                    windowShown.Set();

                    // Runs the message loop until Finish calls InvokeShutdown.
                    Dispatcher.Run();
                });

                _thread.Name = _threadName;
                _thread.IsBackground = true;
                // The window needs a single-threaded apartment.
                _thread.SetApartmentState(ApartmentState.STA);
                _thread.Start();

                // Blocks the caller until the thread has built the window and its dispatcher.
                windowShown.WaitOne();
            }
        }

        public static void SetMaximum(int maxValue) {
            ProgressDispatcher?.BeginInvoke(new Action(() => {
                _commandProgressWindow?.SetMaximum(maxValue);
            }));
        }

        public static void NotifyProgress(bool stepProgress = true, string taskName = "", int stepsToJump = 1) {
            // Cancelling in the window surfaces here, on the command's thread, as
            // OperationCanceledException at the next progress step.
            if (_aborted) {
                throw new OperationCanceledException();
            }

            ProgressDispatcher?.BeginInvoke(new Action(() => {
                // The window is shown lazily on the first progress step.
                if (!_commandProgressWindow.Visible) {
                    _commandProgressWindow.Show();
                }

                _commandProgressWindow?.Step(stepProgress, taskName, stepsToJump);
            }));
        }

        public static void Finish() {
            // Close is run synchronously at top priority so it completes before the dispatcher is
            // shut down.
            ProgressDispatcher?.Invoke(DispatcherPriority.Send, new ThreadStart(() => {
                _commandProgressWindow?.Close();
            }));
            ProgressDispatcher?.InvokeShutdown();

            _commandProgressWindow = null;
            _thread = null;
            // Clears the abort flag so the next command is not cancelled at once.
            _aborted = false;
        }

        public static int GetMaximum() {
            int? result = 0;
            // Invoke is synchronous, so the result is set before it is returned; with no thread it
            // stays 0.
            ProgressDispatcher?.Invoke(new Action(() => {
                result = _commandProgressWindow?.GetMaximum();
            }));
            return result.GetValueOrDefault();
        }

        public static int GetCurrentValue() {
            int? result = 0;
            ProgressDispatcher?.Invoke(new Action(() => {
                result = _commandProgressWindow?.GetCurrentValue();
            }));
            return result.GetValueOrDefault();
        }
    }
}
