// Stand-in for BestHTTP's BestHTTP.SocketIO.Transports.TransportTypes: the transport a SocketManager
// connects with (see SocketOptions.ConnectWith).
namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
