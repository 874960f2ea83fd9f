// Stand-in for the native journal command class and its MuteCommand scope (journaling is muted
// while one is alive).
using System.Runtime.CompilerServices;

[NativeCppClass]
internal struct JournalCommand
{
    [NativeCppClass]
    internal struct MuteCommand
    {
        private int m_previous;
    }
}
