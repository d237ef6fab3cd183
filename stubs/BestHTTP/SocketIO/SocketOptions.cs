// Stand-in for BestHTTP's BestHTTP.SocketIO.SocketOptions, with the two options src sets.
// ConnectWith Polling starts on HTTP long-polling and upgrades to WebSocket when it can; WebSocket
// connects with WebSocket straight away. With AutoConnect the SocketManager opens as soon as it is
// made; without it, SocketManager.Open() opens it.
using BestHTTP.SocketIO.Transports;

namespace BestHTTP.SocketIO
{
    public sealed class SocketOptions
    {
        public TransportTypes ConnectWith { get; set; } = TransportTypes.Polling;
        public bool AutoConnect { get; set; } = true;
    }
}
