// Stand-in for the Windows window manager (user32) as the batch-print tool uses it across
// processes: top-level windows with their process, class, style and text, child controls with
// their ids, and each window's message queue. The table is a folder of small files shared by the
// processes of this user (HOST_WINDOWS_DIR, else host-windows-<user> in the temp folder); a
// window of a process that has ended is no longer listed.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace WindowsStandIn
{
    public struct WindowMessage
    {
        public int Message;
        public IntPtr WParam;
        public IntPtr LParam;
    }

    public static class Windows
    {
        private static int s_lastWindow;

        private static string Folder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("HOST_WINDOWS_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "host-windows-" + Environment.UserName);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        private static string RecordOf(IntPtr hwnd) => Path.Combine(Folder, hwnd.ToInt64().ToString(CultureInfo.InvariantCulture) + ".window");
        private static string QueueOf(IntPtr hwnd) => Path.Combine(Folder, hwnd.ToInt64().ToString(CultureInfo.InvariantCulture) + ".queue");

        /// <summary>Creates a window of this process (a child control when parent is given).</summary>
        public static IntPtr Create(string className, string text, uint style, IntPtr parent = default(IntPtr), int controlId = 0)
        {
            int pid = Process.GetCurrentProcess().Id;
            var hwnd = new IntPtr(((long)pid << 16) + Interlocked.Increment(ref s_lastWindow));
            Write(hwnd, new Record { Process = pid, Class = className, Style = style, Text = text ?? string.Empty, Parent = parent.ToInt64(), ControlId = controlId });
            return hwnd;
        }

        /// <summary>
        /// Unlike DestroyWindow, no WM_DESTROY or other message is queued to the window or its
        /// children; their records and queues are only deleted.
        /// </summary>
        public static void Destroy(IntPtr hwnd)
        {
            foreach (IntPtr child in ChildrenOf(hwnd).ToList())
                Destroy(child);
            File.Delete(RecordOf(hwnd));
            File.Delete(QueueOf(hwnd));
        }

        /// <summary>The top-level windows of the running processes.</summary>
        public static IEnumerable<IntPtr> TopLevel() => All().Where(w => w.Value.Parent == 0).Select(w => w.Key).ToList();

        public static IEnumerable<IntPtr> ChildrenOf(IntPtr parent) => All().Where(w => w.Value.Parent == parent.ToInt64()).Select(w => w.Key).ToList();

        public static int ProcessOf(IntPtr hwnd) => Read(hwnd)?.Process ?? 0;
        public static string ClassOf(IntPtr hwnd) => Read(hwnd)?.Class ?? string.Empty;
        public static string TextOf(IntPtr hwnd) => Read(hwnd)?.Text ?? string.Empty;
        public static uint StyleOf(IntPtr hwnd) => Read(hwnd)?.Style ?? 0;
        public static int ControlIdOf(IntPtr hwnd) => Read(hwnd)?.ControlId ?? 0;
        /// <summary>Top-level windows here have no owner.</summary>
        public static IntPtr OwnerOf(IntPtr hwnd) => IntPtr.Zero;

        /// <summary>
        /// Unlike SetWindowText, no WM_SETTEXT message is sent; only the stored record changes.
        /// </summary>
        public static bool SetText(IntPtr hwnd, string text) => Change(hwnd, r => r.Text = text ?? string.Empty);
        public static bool SetStyle(IntPtr hwnd, uint style) => Change(hwnd, r => r.Style = style);

        /// <summary>Appends the message to the window's queue; false when there is no such window.</summary>
        public static bool Post(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam)
        {
            // A zero handle gives false here, unlike PostMessage, which then posts to the calling
            // thread's queue.
            if (Read(hwnd) == null)
                return false;
            lock (typeof(Windows))
                File.AppendAllText(QueueOf(hwnd), string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}\n", message, wParam.ToInt64(), lParam.ToInt64()));
            return true;
        }

        /// <summary>Takes the messages queued to the window, oldest first.</summary>
        public static List<WindowMessage> Take(IntPtr hwnd)
        {
            var messages = new List<WindowMessage>();
            string queue = QueueOf(hwnd), taken = queue + ".taken";
            try
            {
                File.Move(queue, taken);
            }
            catch (IOException)
            {
                return messages;
            }
            foreach (string line in File.ReadAllLines(taken))
            {
                string[] f = line.Split(' ');
                if (f.Length == 3)
                    messages.Add(new WindowMessage { Message = int.Parse(f[0], CultureInfo.InvariantCulture), WParam = new IntPtr(long.Parse(f[1], CultureInfo.InvariantCulture)), LParam = new IntPtr(long.Parse(f[2], CultureInfo.InvariantCulture)) });
            }
            File.Delete(taken);
            return messages;
        }

        private class Record
        {
            public int Process;
            public string Class;
            public uint Style;
            public string Text;
            public long Parent;
            public int ControlId;
        }

        private static IEnumerable<KeyValuePair<IntPtr, Record>> All()
        {
            foreach (string file in Directory.GetFiles(Folder, "*.window"))
            {
                var hwnd = new IntPtr(long.Parse(Path.GetFileNameWithoutExtension(file), CultureInfo.InvariantCulture));
                Record record = Read(hwnd);
                if (record != null)
                    yield return new KeyValuePair<IntPtr, Record>(hwnd, record);
            }
        }

        private static Record Read(IntPtr hwnd)
        {
            string[] lines;
            try
            {
                lines = File.ReadAllLines(RecordOf(hwnd));
            }
            catch (IOException)
            {
                return null;
            }
            if (lines.Length < 6)
                return null;
            var record = new Record
            {
                Process = int.Parse(lines[0], CultureInfo.InvariantCulture),
                Class = lines[1],
                Style = uint.Parse(lines[2], CultureInfo.InvariantCulture),
                Text = lines[3],
                Parent = long.Parse(lines[4], CultureInfo.InvariantCulture),
                ControlId = int.Parse(lines[5], CultureInfo.InvariantCulture)
            };
            return IsRunning(record.Process) ? record : null;
        }

        private static void Write(IntPtr hwnd, Record r)
        {
            string file = RecordOf(hwnd), temp = file + "." + Guid.NewGuid().ToString("N");
            File.WriteAllLines(temp, new[] { r.Process.ToString(CultureInfo.InvariantCulture), r.Class, r.Style.ToString(CultureInfo.InvariantCulture), r.Text, r.Parent.ToString(CultureInfo.InvariantCulture), r.ControlId.ToString(CultureInfo.InvariantCulture) });
            if (File.Exists(file))
                File.Delete(file);
            File.Move(temp, file);
        }

        private static bool Change(IntPtr hwnd, Action<Record> change)
        {
            Record record = Read(hwnd);
            if (record == null)
                return false;
            change(record);
            Write(hwnd, record);
            return true;
        }

        private static bool IsRunning(int pid)
        {
            try
            {
                return !Process.GetProcessById(pid).HasExited;
            }
            catch (ArgumentException)
            {
                return false;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }
    }
}
