using System.Collections.Generic;
using System.Linq;
using System.Windows.Interop;

namespace AddInJournalEngine
{
    /// <summary>
    /// A WPF content source hosted in a native window of the host, under a name that journal lines
    /// use to find it again (<c>WpfContentInNativeWindow(name)</c>).
    /// </summary>
    public class JournalableHwndSource : HwndSource
    {
        static readonly List<JournalableHwndSource> s_sources = new List<JournalableHwndSource>();

        public JournalableHwndSource(HwndSourceParameters parameters, string name) : base(parameters)
        {
            Name = name;
            s_sources.Add(this);
            Disposed += (s, e) => s_sources.Remove(this);
        }

        public string Name { get; }

        public static JournalableHwndSource Find(string name)
        {
            return s_sources.FirstOrDefault(s => s.Name == name && !s.IsDisposed);
        }
    }
}
