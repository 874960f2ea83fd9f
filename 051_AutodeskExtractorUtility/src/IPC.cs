/*
 * Exchanges newline-delimited text messages between two processes over one named pipe, with a
 * shared base for sending, receiving and teardown and separate server and client sides.
 * Constructing a side creates the pipe stream and, outside debug client mode, starts a background
 * task that reads lines and raises OnMessageReceived for each one. The server accepts one client
 * in the background and holds sends until it connects. The client connects in its constructor,
 * fails sends on a closed pipe, and delays reading until a handler subscribes. Writes are
 * serialized through one lock, and Dispose closes the stream and then waits for the reading task.
 */
using Autodesk.ExtractorUtility;
using System;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace Autodesk.ExtractorUtility
{

    /// <summary>
    /// Subclasses assign PipeStream during construction, and outside debug client mode they also
    /// assign PipeWriter and PipeListeningTask; the base class only works through these members.
    /// </summary>
    public abstract class IPC : IDisposable
    {
        /// <summary>
        /// Bounds the client's connect call and how long Dispose waits for the listening task.
        /// </summary>
        protected const int PipeTimeout = 30 * 1000; //30 secs.
        protected const int MaxDebugMessageLength = 1000;
        protected readonly log4net.ILog Log;

        protected PipeStream PipeStream { get; set; }
        protected readonly string PipeName;
        protected Task PipeListeningTask;
        private readonly object pipeWriterLockObject = new object();
        protected StreamWriter PipeWriter;
        /// <summary>
        /// Signalled on each subscription and on Dispose; an AutoResetEvent releases one waiter per
        /// Set, and the client's listening task is that waiter.
        /// </summary>
        protected readonly AutoResetEvent OnMessageReceivedAttached = new AutoResetEvent(false);
        protected EventHandler<string> OnMessageReceivedHandler;

        public event EventHandler<string> OnMessageReceived
        {
            add
            {
                OnMessageReceivedHandler += value;
                OnMessageReceivedAttached.Set();
            }
            remove
            {
                OnMessageReceivedHandler -= value;
            }
        }

        protected IPC(string pipeName)
        {
            if (String.IsNullOrWhiteSpace(pipeName))
            {
                throw new ArgumentNullException("pipeName", "The pipe name must be set");
            }
            Log = log4net.LogManager.GetLogger(GetType());
            PipeName = pipeName;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Set first so that a client listener still waiting for a subscriber is released
                // and its task can end.
                OnMessageReceivedAttached.Set();
                Log.Info($"Disposing (and disconnecting) pipe '{PipeName}'.");

                PipeStream?.Dispose();

                try
                {
                    // Faults from the listening task arrive here as an AggregateException and are
                    // logged instead of being thrown out of Dispose.
                    PipeListeningTask?.Wait(PipeTimeout);
                }
                catch (AggregateException ex)
                {
                    Log.Error($"Failure occured in {nameof(PipeListeningTask)} for pipe '{PipeName}'.", ex);
                }
                finally
                {
                    PipeListeningTask = null;
                    OnMessageReceivedAttached.Dispose();
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void ListenForMessages()
        {
            Log.Info($"Listening for messages coming through pipe '{PipeName}'.");
            // Disposing the reader also disposes PipeStream, because a StreamReader owns its
            // stream by default, so the pipe is closed once this loop exits.
            using (var reader = new StreamReader(PipeStream))
            {
                string message;
                // Ends when the peer disconnects or ReadLine returns null at end of stream; lines
                // read while no handler is attached are dropped.
                while (PipeStream.IsConnected && (message = reader.ReadLine()) != null)
                {
                    OnMessageReceivedHandler?.Invoke(this, message);
                }
            }
            Log.Info($"Connection through pipe '{PipeName}' was closed.");
        }

        public void SendMessageSync(string message)
        {
            SendMessage(message, false);
        }

        public void SendMessage(string message, bool asAsync = true)
        {
            string desc = asAsync ? "Async": "Sync";
            if (String.IsNullOrWhiteSpace(message))
            {
                Log.Warn($"{desc}: Trying to send an empty message. Skipped.");
                return;
            }
            else
            {
                // Status report messages are not logged; other messages are cut to
                // MaxDebugMessageLength, so a 1500-character message logs only its first 1000
                // characters.
                if (!message.Contains("AECDMStatusReportMsg"))
                {
                    Log.InfoFormat("{0}: Sending message through pipe '{1}'. Message: {2}", desc, PipeName, message.Length > MaxDebugMessageLength ? message.Substring(0, MaxDebugMessageLength) : message);
                }
            }
            //if in debug client mode, do not use the pipe.
            if (DebugConfig.DebugClient)
                return;

            // The server blocks here until a client connects, while the client throws at once if
            // the pipe is not connected.
            SendMessageCheckConnected();

            // Keeps concurrent senders from interleaving partial lines on the shared writer.
            lock (pipeWriterLockObject)
            {
                
                PipeWriter.WriteLine(message);
                if (asAsync == false)
                {
                    // A sync send returns only after the peer has read everything written; an
                    // async send returns after the write.
                    PipeStream.WaitForPipeDrain();
                }
            }
        }

        protected abstract void SendMessageCheckConnected();
    }

    public sealed class IPCServer : IPC
    {
        /// <summary>
        /// Set once a client connects and never reset, so only sends made before the first
        /// connection wait on it.
        /// </summary>
        private readonly ManualResetEvent connectedEvent = new ManualResetEvent(false);

        public IPCServer(string pipeName) : base(pipeName)
        {
            CreateServerStream();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                // A send still waiting for a client is released; it finds the pipe closed.
                connectedEvent.Set();
                connectedEvent.Dispose();
            }
        }

        private void CreateServerStream()
        {
            // maxNumberOfServerInstances is 1, so only one client can connect to this pipe name at
            // a time. Messages are lines, so byte mode frames them as well and also runs where
            // message mode is not supported.
            PipeStream = new NamedPipeServerStream(
                PipeName,
                PipeDirection.InOut,
                1,
                PipeTransmissionMode.Byte,
                PipeOptions.Asynchronous);

            //if in debug client mode, do not wait for a client connection.
            if (DebugConfig.DebugClient)
            {
                Log.Debug("Skip connecting, DebugClient is set.");
                return;
            }

            // The writer is created now, but AutoFlush is switched on only after a client
            // connects.
            PipeWriter = new StreamWriter(PipeStream);

            Log.InfoFormat("Created server pipe '{0}' and waiting for connections...", PipeName);
            // One task waits for the client, wakes the senders blocked on connectedEvent, and then
            // reads messages until the client leaves.
            PipeListeningTask = Task.Run(() =>
           {
               ((NamedPipeServerStream)PipeStream).WaitForConnection();
               PipeWriter.AutoFlush = true;
               connectedEvent.Set();
               Log.Info($"Successfully connected to client process through pipe '{PipeName}'.");
               ListenForMessages();
           });
        }

        protected override void SendMessageCheckConnected()
        {
            // Blocks, with no time limit, until a client connects or the server is disposed.
            if (!PipeStream.IsConnected)
            {
                Log.Warn($"Trying to send a message to a client process that is not connected to pipe '{PipeName}', yet. Waiting...");
                connectedEvent.WaitOne();
                // Dispose also sets the event, so a pipe that is still disconnected here means the
                // server was disposed before any client arrived.
                if (!PipeStream.IsConnected)
                {
                    throw new InvalidOperationException($"Pipe '{PipeName}' was closed before a client process connected.");
                }
            }
        }
    }

    public class IPCClient : IPC
    {
        public IPCClient(string pipeName) : base(pipeName)
        {
            Connect();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void Connect()
        {
            PipeStream = new NamedPipeClientStream(
                ".",
                PipeName,
                PipeDirection.InOut,
                PipeOptions.Asynchronous);

            //if in debug client mode, do not connect to the server pipe.
            if (DebugConfig.DebugClient)
            {
                Log.Debug("Skip connecting, DebugClient is set.");
                return;
            }

            ((NamedPipeClientStream)PipeStream).Connect(PipeTimeout);
            PipeWriter = new StreamWriter(PipeStream) { AutoFlush = true };
            Log.Info($"Successfully connected with server process through pipe '{PipeName}'.");

            PipeListeningTask = Task.Run(() =>
           {
               // Reading starts only after the first OnMessageReceived subscription or after
               // Dispose, so messages the server sends early stay in the pipe instead of reaching
               // a null handler.
               OnMessageReceivedAttached.WaitOne();
               ListenForMessages();
           });
        }

        protected override void SendMessageCheckConnected()
        {
            if (!PipeStream.IsConnected)
            {
                throw new InvalidOperationException($"Pipe '{PipeName}' to RevitExtractor must be open.");
            }
        }
    }
}
