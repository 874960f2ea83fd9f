using System;
namespace Jalranix.ZALRERIO;

// Utility class to perform null-checks on objects, throwing an exception if the object is null.
public static class CheckHelper
{
    /// <summary>
    /// Throws on the first null argument, naming its zero-based position, e.g. "argument 1" for the
    /// second.
    /// </summary>
    public static void notNull(params object[] args)
    {
        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            if (arg == null)
            {
                throw new ArgumentNullException("argument " + i);
            }
        }
    }

    /// <summary>
    /// Returns false for an empty argument list.
    /// </summary>
    public static bool isNull(params object[] args)
    {
        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            if (arg == null)
            {
                return true;
            }
        }

        return false;
    }
}
