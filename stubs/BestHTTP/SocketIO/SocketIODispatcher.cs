// Part of the BestHTTP Socket.IO stand-in: the hidden object that hands what the network threads
// queued to the game on its frame loop (BestHTTP does the same from its own hidden updater). It
// lives through scene loads; if it is gone, the next SocketManager makes a new one.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BestHTTP.SocketIO
{
    internal sealed class SocketIODispatcher : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        private static SocketIODispatcher instance;

        internal static void Enqueue(Action action)
        {
            queue.Enqueue(action);
        }

        /// <summary>Call on the game's thread.</summary>
        internal static void EnsureCreated()
        {
            if (instance != null)
            {
                return;
            }
            var go = new GameObject("BestHTTP.SocketIO.Dispatcher");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            instance = go.AddComponent<SocketIODispatcher>();
        }

        private void Update()
        {
            Action action;
            while (queue.TryDequeue(out action))
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
