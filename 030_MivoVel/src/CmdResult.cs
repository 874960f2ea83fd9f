/*
 * Outcome of a command: Failed is -1, then Succeeded 0, Cancelled 1.
 */
namespace MivoVel
{
    public enum CmdResult
    {
        Failed = -1,
        Succeeded,
        Cancelled
    }
}
