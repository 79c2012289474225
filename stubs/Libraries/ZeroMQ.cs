// Stand-in for ZeroMQ's C# binding clrzmq4 (no registry here serves it): the members Parietal
// calls, handed on to NetMQ.
using System;
using System.Linq;
using System.Text;
using NetMQ;
using NetMQ.Sockets;

namespace ZeroMQ
{
    public enum ZSocketType { PUSH, PULL, DEALER, ROUTER }

    public enum ZSocketFlags { None, DontWait }

    /// <summary>
    /// Unlike clrzmq4, whose ZError values carry a number, a name and a text, these three are bare
    /// markers that callers can only compare by reference.
    /// </summary>
    public class ZError
    {
        public static readonly ZError None = new ZError(), EAGAIN = new ZError(), ETERM = new ZError();
    }

    public class ZContext
    {
        internal bool terminated;

        public void Terminate()
        {
            terminated = true;
            NetMQConfig.Cleanup(false);
        }
    }

    public class ZFrame
    {
        readonly byte[] bytes;
        int position;

        public ZFrame() : this(new byte[0], 0, 0) { }
        public ZFrame(byte[] buffer, int offset, int count) { bytes = buffer.Skip(offset).Take(count).ToArray(); }

        /// <summary>Reads what is left of the frame from its current position.</summary>
        public byte[] Read()
        {
            var rest = bytes.Skip(position).ToArray();
            position = bytes.Length;
            return rest;
        }

        public long Position { get => position; set => position = (int)value; }

        internal byte[] Bytes => bytes;
    }

    public class ZSocket
    {
        readonly ZContext context;
        readonly NetMQSocket socket;
        bool closed;

        public ZSocket(ZContext context, ZSocketType type)
        {
            this.context = context;
            socket = type == ZSocketType.PUSH ? new PushSocket() : type == ZSocketType.PULL ? new PullSocket()
                : type == ZSocketType.DEALER ? new DealerSocket() : (NetMQSocket)new RouterSocket();
        }

        /// <summary>
        /// This property is write-only here, while clrzmq4 also lets the identity be read back.
        /// </summary>
        public string IdentityString { set => socket.Options.Identity = Encoding.ASCII.GetBytes(value); }

        public void Connect(string endpoint) => socket.Connect(endpoint);

        public void Send(ZFrame frame) => socket.SendFrame(frame.Bytes);

        public ZFrame ReceiveFrame(ZSocketFlags flags, out ZError error)
        {
            error = ZError.ETERM;
            if (closed || context.terminated) return null;
            if (flags == ZSocketFlags.DontWait ? socket.TryReceiveFrameBytes(out var bytes) : (bytes = socket.ReceiveFrameBytes()) != null)
            {
                error = ZError.None;
                return new ZFrame(bytes, 0, bytes.Length);
            }
            error = ZError.EAGAIN;
            return null;
        }

        public void Close()
        {
            closed = true;
            socket.Options.Linger = TimeSpan.Zero;
            socket.Dispose();
        }
    }
}
