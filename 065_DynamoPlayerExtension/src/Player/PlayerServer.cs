using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DynamoPlayer
{
    /// <summary>
    /// The player's HTTP server. It listens on the loopback address only (127.0.0.1), on the
    /// desired port, or on a free one when none is desired (DesiredPort below 1), and hands each
    /// request to its controller. Without RemoteConnectionsAllowed a request from another machine
    /// is refused. One server is stored per process: Store keeps it, Dismiss stops it.
    /// </summary>
    public class PlayerServer
    {
        /// <summary>
        /// Who started the server.
        /// </summary>
        public enum Owner
        {
            None,
            Extension,
            Host
        }

        /// <summary>
        /// Guards only the stored server; Start and Stop take no lock.
        /// </summary>
        private static readonly object storeLock = new object();
        private static PlayerServer stored;

        private readonly DynamoPlayerLogger logger;
        private readonly DynamoController controller;
        private HttpListener listener;
        private Thread thread;

        public PlayerServer(PlayerHostDynamo playerHost, DynamoPlayerLogger logger, DynamoController controller)
        {
            PlayerHost = playerHost;
            this.logger = logger;
            this.controller = controller;
        }

        public PlayerHostDynamo PlayerHost { get; }
        public int DesiredPort { get; set; } = -1;
        public bool RemoteConnectionsAllowed { get; set; }
        public int Port { get; private set; }
        public Owner StartedBy { get; private set; }
        public bool IsRunning => listener?.IsListening ?? false;

        /// <summary>
        /// The server stored for this process, or null.
        /// </summary>
        public static PlayerServer Stored
        {
            get { lock (storeLock) return stored; }
        }

        public void Start(Owner owner)
        {
            // A second Start while listening keeps the current port and owner.
            if (IsRunning)
            {
                return;
            }

            // For example, DesiredPort 0 or -1 takes a port the system hands out; 8080 is used as
            // given.
            Port = DesiredPort > 0 ? DesiredPort : FreePort();
            listener = new HttpListener();
            listener.Prefixes.Add($"http://{IPAddress.Loopback}:{Port}/");
            listener.Start();
            StartedBy = owner;
            // A background thread does not keep the process alive.
            thread = new Thread(Serve) { IsBackground = true, Name = "Player server" };
            // The listener is passed in, so Serve keeps its own reference after Stop clears the
            // field.
            thread.Start(listener);
            logger.LogInformation($"Player server listening on {IPAddress.Loopback}:{Port}");
        }

        public void Stop()
        {
            HttpListener running = listener;
            // Cleared before Close, so IsRunning is false at once and a second Stop does nothing.
            listener = null;
            if (running != null)
            {
                running.Close();
                StartedBy = Owner.None;
                logger.LogInformation("Player server stopped");
            }
        }

        /// <summary>
        /// Replaces the stored server without stopping the previous one.
        /// </summary>
        public static void Store(PlayerServer server)
        {
            lock (storeLock)
            {
                stored = server;
            }
        }

        /// <summary>
        /// Stops the server and forgets it when it is the stored one.
        /// </summary>
        public static void Dismiss(PlayerServer server)
        {
            if (server == null)
            {
                return;
            }
            server.Stop();
            lock (storeLock)
            {
                // Only forgets the server if it is the stored one; a server stored later stays.
                if (stored == server)
                {
                    stored = null;
                }
            }
        }

        private void Serve(object state)
        {
            var running = (HttpListener)state;
            while (running.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // After Close, GetContext throws and the loop ends.
                    context = running.GetContext();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    break;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    // A failing request is logged and the loop goes on with the next one.
                    logger.LogError("Request failed: " + e.Message);
                }
            }
        }

        private void Answer(HttpListenerContext context)
        {
            (int status, string body) answer = !RemoteConnectionsAllowed && !IPAddress.IsLoopback(context.Request.RemoteEndPoint.Address)
                ? (403, "{\"error\":\"remote connections are not allowed\"}")
                : controller.Handle(context.Request.HttpMethod, context.Request.Url.AbsolutePath);

            byte[] bytes = Encoding.UTF8.GetBytes(answer.body);
            context.Response.StatusCode = answer.status;
            context.Response.ContentType = "application/json";
            // The length is set before the body is written.
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static int FreePort()
        {
            // Port 0 lets the system pick a free port. It is read and released, and the listener
            // binds it afterwards.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
