/*
 * Exception types for a module that fails to load. ModuleLoadExceptionHandlerException keeps a
 * second, nested exception next to the primary inner one. It saves and restores that exception
 * through serialization and prints both in labelled sections from ToString.
 */
using System;
using System.Runtime.Serialization;
using System.Security;

namespace b;

[Serializable]
internal class ModuleLoadException : Exception, ISerializable
{
    /// <summary>
    /// Message text for the case where handling the primary load failure raised another exception.
    /// </summary>
    public const string Nested = "A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n";

    protected ModuleLoadException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public ModuleLoadException(string message) : base(message)
    {
    }
}
[Serializable]
internal class ModuleLoadExceptionHandlerException : ModuleLoadException
{
    private const string formatString = "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

    private Exception nested;

    public Exception NestedException
    {
        get
        {
            return nested;
        }
        set
        {
            nested = value;
        }
    }

    protected ModuleLoadExceptionHandlerException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
        // Reads the same "NestedException" key that GetObjectData writes, so renaming either side
        // breaks the round trip. KeepAlive keeps the object reachable up to this point.
        NestedException = (Exception)info.GetValue("NestedException", typeof(Exception));
        GC.KeepAlive(this);
    }

    public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException)
    {
        // The inner exception stays the primary cause, and the nested one is held separately.
        NestedException = nestedException;
    }

    [SecurityCritical]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        info.AddValue("NestedException", NestedException, typeof(Exception));
        GC.KeepAlive(this);
    }

    public override string ToString()
    {
        object[] array = new object[4];
        var type = GetType();
        array[0] = type;
        object message = Message;
        // A null message, inner exception or nested exception each becomes an empty string, so the
        // frame always prints; with no inner exception, the primary section is just blank.
        if (message == null)
        {
            message = string.Empty;
        }

        array[1] = message;
        object obj;
        if (InnerException != null)
        {
            obj = InnerException.ToString();
        }
        else
        {
            obj = string.Empty;
        }

        array[2] = obj;
        object obj2;
        if (NestedException != null)
        {
            obj2 = NestedException.ToString();
        }
        else
        {
            obj2 = string.Empty;
        }

        array[3] = obj2;
        // Placeholders: {0} is the exception type, {1} the message, {2} the inner (primary)
        // exception and {3} the nested one.
        var result = string.Format("\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n", array);
        GC.KeepAlive(this);
        return result;
    }
}
