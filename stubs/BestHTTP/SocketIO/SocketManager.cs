// Stand-in for BestHTTP's BestHTTP.SocketIO.SocketManager, handing on to the SocketIOClient package
// (Socket.IO protocol over Engine.IO 4). The Uri is BestHTTP's: the server address with the
// Socket.IO path, e.g. http://127.0.0.1:8080/socket.io/ (a bare address uses /socket.io). Reconnects
// as BestHTTP does, until closed. Whatever the client reports on its own threads is queued and
// handed to the Socket's callbacks from a hidden object's Update, on the game's frame loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Transports;
using SocketIOClient;
using SocketIOClient.Transport;

namespace BestHTTP.SocketIO
{
    public sealed class SocketManager
    {
        private readonly SocketIOClient.SocketIO client;
        private readonly SocketOptions options;
        private volatile bool isClosed;
        private bool isOpenCalled;
        // Set when the connection is lost (not closed): the next connect is BestHTTP's "reconnect".
        private bool isReconnecting;

        public SocketManager(Uri uri, SocketOptions options)
        {
            this.options = options ?? new SocketOptions();
            Socket = new Socket(this);

            string path = uri.AbsolutePath.TrimEnd('/');
            // Reconnection is always switched on here, whatever the options hold, unlike BestHTTP,
            // where setting SocketOptions.Reconnection to false stops the manager from
            // reconnecting after a lost connection.
            var clientOptions = new SocketIOOptions
            {
                Path = path.Length == 0 ? "/socket.io" : path,
                Transport = this.options.ConnectWith == TransportTypes.WebSocket ? TransportProtocol.WebSocket : TransportProtocol.Polling,
                AutoUpgrade = this.options.ConnectWith == TransportTypes.Polling,
                Reconnection = true
            };
            // The client reads its namespace from the Uri's path, so it gets the bare server address.
            client = new SocketIOClient.SocketIO(new Uri(uri.GetLeftPart(UriPartial.Authority)), clientOptions);
            client.OnConnected += (sender, e) => SocketIODispatcher.Enqueue(OnConnected);
            client.OnDisconnected += (sender, reason) => SocketIODispatcher.Enqueue(() => { UnityEngine.Debug.Log("Socket.IO disconnected: " + reason); OnDisconnected(); });
            client.OnReconnected += (sender, attempt) => SocketIODispatcher.Enqueue(OnReconnected);
            client.OnError += (sender, error) => SocketIODispatcher.Enqueue(() => UnityEngine.Debug.LogWarning("Socket.IO error: " + error));
            client.OnAny((eventName, response) =>
            {
                var values = new List<JsonElement>();
                for (int i = 0; i < response.Count; i++)
                {
                    values.Add(response.GetValue(i).Clone());
                }
                SocketIODispatcher.Enqueue(() => OnEvent(eventName, values));
            });

            SocketIODispatcher.EnsureCreated();
            if (this.options.AutoConnect)
            {
                Open();
            }
        }

        /// <summary>The root namespace's socket.</summary>
        public Socket Socket { get; }

        public void Open()
        {
            if (isClosed || isOpenCalled)
            {
                return;
            }
            isOpenCalled = true;
            SocketIODispatcher.EnsureCreated();
            client.ConnectAsync().ContinueWith(task =>
            {
                if (task.IsFaulted && !isClosed)
                {
                    SocketIODispatcher.Enqueue(() => UnityEngine.Debug.LogWarning("Socket.IO could not connect: " + task.Exception.GetBaseException().Message));
                }
            });
        }

        /// <summary>Disconnects the socket (raising its "disconnect") and closes the connection for good.</summary>
        public void Close()
        {
            if (isClosed)
            {
                return;
            }
            isClosed = true;
            if (Socket.IsOpen)
            {
                Socket.IsOpen = false;
                Socket.Raise("disconnect", MakePacket("disconnect", null), new object[0]);
            }
            Socket.ClearCallbacks();
            Task.Run(async () =>
            {
                try
                {
                    await client.DisconnectAsync();
                }
                catch (Exception)
                {
                    // Closing a connection that never opened.
                }
                client.Dispose();
            });
        }

        internal void Emit(string eventName, object[] args)
        {
            if (isClosed)
            {
                return;
            }
            client.EmitAsync(eventName, args).ContinueWith(task =>
            {
                if (task.IsFaulted)
                {
                    SocketIODispatcher.Enqueue(() => UnityEngine.Debug.LogWarning("Socket.IO could not send \"" + eventName + "\": " + task.Exception.GetBaseException().Message));
                }
            });
        }

        private void OnConnected()
        {
            if (isClosed)
            {
                return;
            }
            Socket.IsOpen = true;
            Socket.Raise("connect", MakePacket("connect", null), new object[0]);
            OnReconnected();
        }

        private void OnDisconnected()
        {
            if (isClosed || !Socket.IsOpen)
            {
                return;
            }
            Socket.IsOpen = false;
            isReconnecting = true;
            Socket.Raise("disconnect", MakePacket("disconnect", null), new object[0]);
        }

        private void OnReconnected()
        {
            if (isClosed || !isReconnecting || !Socket.IsOpen)
            {
                return;
            }
            isReconnecting = false;
            Socket.Raise("reconnect", MakePacket("reconnect", null), new object[0]);
        }

        private void OnEvent(string eventName, List<JsonElement> values)
        {
            if (isClosed)
            {
                return;
            }
            var args = new object[values.Count];
            for (int i = 0; i < values.Count; i++)
            {
                args[i] = Decode(values[i]);
            }
            Socket.Raise(eventName, MakePacket(eventName, values), args);
        }

        private static Packet MakePacket(string eventName, List<JsonElement> values)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    writer.WriteStartArray();
                    writer.WriteStringValue(eventName);
                    if (values != null)
                    {
                        foreach (var value in values)
                        {
                            value.WriteTo(writer);
                        }
                    }
                    writer.WriteEndArray();
                }
                return new Packet(System.Text.Encoding.UTF8.GetString(stream.ToArray()));
            }
        }

        private static object Decode(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject())
                    {
                        dict[property.Name] = Decode(property.Value);
                    }
                    return dict;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray())
                    {
                        list.Add(Decode(item));
                    }
                    return list;
                default:
                    return null;
            }
        }
    }
}
