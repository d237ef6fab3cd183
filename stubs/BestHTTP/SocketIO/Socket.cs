// Stand-in for BestHTTP's BestHTTP.SocketIO.Socket (the root namespace "/" socket of a
// SocketManager), handing on to the SocketIOClient package through SocketManager.
// As in BestHTTP, every callback runs on the game's frame loop, never on a network thread. Besides
// the server's events, the socket raises its own "connect", "disconnect" (also when the client
// disconnects or closes it) and "reconnect". Event arguments arrive decoded as BestHTTP's JSON
// decoder gives them: string, double, bool, null, Dictionary<string, object>, List<object>.
using System;
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);

    public sealed class Socket
    {
        private readonly SocketManager manager;
        private readonly Dictionary<string, List<SocketIOCallback>> eventCallbacks = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager)
        {
            this.manager = manager;
        }

        /// <summary>True from the server's connect until a disconnect.</summary>
        public bool IsOpen { get; internal set; }

        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> callbacks;
            if (!eventCallbacks.TryGetValue(eventName, out callbacks))
            {
                callbacks = new List<SocketIOCallback>();
                eventCallbacks.Add(eventName, callbacks);
            }
            callbacks.Add(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            manager.Emit(eventName, args ?? new object[0]);
            return this;
        }

        /// <summary>Leaves the server; for the root socket this closes its manager too.</summary>
        public void Disconnect()
        {
            manager.Close();
        }

        internal void Raise(string eventName, Packet packet, object[] args)
        {
            List<SocketIOCallback> callbacks;
            if (!eventCallbacks.TryGetValue(eventName, out callbacks))
            {
                return;
            }
            // A copy, so a callback may add listeners while the event is raised.
            foreach (var callback in callbacks.ToArray())
            {
                try
                {
                    callback(this, packet, args);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        internal void ClearCallbacks()
        {
            eventCallbacks.Clear();
        }
    }
}
