using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;

namespace Revit.PrintHarness.PHUtility
{
    /// <summary>
    /// The named pipe between the controller (server) and the core (client), by handle: one
    /// message a write, read whole by the other end. A message goes as its UTF-8 length (4 bytes)
    /// and bytes, so it is read whole also where pipes carry bytes only (message mode is Windows-only).
    /// </summary>
    public static class PipeHelper
    {
        private const string PipePrefix = @"\\.\pipe\";

        private static readonly Dictionary<IntPtr, PipeStream> s_pipes = new Dictionary<IntPtr, PipeStream>();
        private static int s_lastHandle;

        /// <summary>Creates the server end; ServerConnect waits for a client on it.</summary>
        public static IntPtr CreatePipe(string pipeName)
        {
            NamedPipeServerStream server = new NamedPipeServerStream(ShortName(pipeName), PipeDirection.InOut, 1,
                PipeTransmissionMode.Byte, PipeOptions.None, (int)PHPipeInfo.PipeBufferSize, (int)PHPipeInfo.PipeBufferSize);
            return Add(server);
        }

        public static void ServerConnect(IntPtr handle)
        {
            ((NamedPipeServerStream)Get(handle)).WaitForConnection();
        }

        /// <summary>Connects to the server end; throws when no server answers.</summary>
        public static IntPtr ClientConnect(string pipeName)
        {
            NamedPipeClientStream client = new NamedPipeClientStream(".", ShortName(pipeName), PipeDirection.InOut);
            client.Connect(5000);
            return Add(client);
        }

        public static void WriteData(IntPtr handle, string data)
        {
            PipeStream pipe = Get(handle);
            byte[] bytes = Encoding.UTF8.GetBytes(data ?? string.Empty);
            byte[] frame = new byte[4 + bytes.Length];
            BitConverter.GetBytes(bytes.Length).CopyTo(frame, 0);
            bytes.CopyTo(frame, 4);
            pipe.Write(frame, 0, frame.Length);
            pipe.Flush();
        }

        public static string ReadData(IntPtr handle)
        {
            PipeStream pipe = Get(handle);
            int length = BitConverter.ToInt32(ReadExactly(pipe, 4), 0);
            return Encoding.UTF8.GetString(ReadExactly(pipe, length));
        }

        /// <summary>Ends the current connection: the server waits for the next client, a client is done.</summary>
        public static void Disconnect(IntPtr handle)
        {
            PipeStream pipe = Get(handle);
            if (pipe is NamedPipeServerStream server && server.IsConnected)
            {
                server.Disconnect();
            }
        }

        public static void CloseServer(IntPtr handle)
        {
            Close(handle);
        }

        public static void CloseClient(IntPtr handle)
        {
            Close(handle);
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int read = 0;
            while (read < count)
            {
                int n = stream.Read(buffer, read, count - read);
                if (n <= 0)
                {
                    throw new IOException("The pipe was closed before the message was read.");
                }
                read += n;
            }
            return buffer;
        }

        private static string ShortName(string pipeName)
        {
            return pipeName.StartsWith(PipePrefix) ? pipeName.Substring(PipePrefix.Length) : pipeName;
        }

        private static IntPtr Add(PipeStream pipe)
        {
            lock (s_pipes)
            {
                IntPtr handle = new IntPtr(++s_lastHandle);
                s_pipes[handle] = pipe;
                return handle;
            }
        }

        private static PipeStream Get(IntPtr handle)
        {
            lock (s_pipes)
            {
                if (!s_pipes.TryGetValue(handle, out PipeStream pipe))
                {
                    throw new ObjectDisposedException("pipe");
                }
                return pipe;
            }
        }

        private static void Close(IntPtr handle)
        {
            PipeStream pipe;
            lock (s_pipes)
            {
                if (!s_pipes.TryGetValue(handle, out pipe))
                {
                    return;
                }
                s_pipes.Remove(handle);
            }
            pipe.Dispose();
        }
    }
}
