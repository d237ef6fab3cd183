// Stand-in for BestHTTP's BestHTTP.SocketIO.Packet, as src reads it: ToString() gives the packet's
// JSON payload, the array ["eventName", arg1, arg2, ...].
namespace BestHTTP.SocketIO
{
    public sealed class Packet
    {
        private readonly string payload;

        internal Packet(string payload)
        {
            this.payload = payload;
        }

        public override string ToString()
        {
            return payload;
        }
    }
}
