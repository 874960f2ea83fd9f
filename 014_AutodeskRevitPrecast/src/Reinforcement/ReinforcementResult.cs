namespace Autodesk.RevitPrecast.Reinforcement;

/// <summary>
/// Defines the result of creating reinforcement.
/// </summary>
public enum ReinforcementResult
{
    /// <summary>
    /// None.
    /// </summary>
    None = 0,

    /// <summary>
    /// The reinforcement creation succeeded.
    /// </summary>
    Ok = 1,

    /// <summary>
    /// The reinforcement creation failed.
    /// </summary>
    Error = 2,

    /// <summary>
    /// The reinforcement creation was skipped.
    /// </summary>
    Skipped = 8,

    /// <summary>
    /// If at least one creation was cancelled during the '-Options-' or '-Place-' processes.
    /// Other creations in process may have succeeded.
    /// </summary>
    Cancel = 4
}
