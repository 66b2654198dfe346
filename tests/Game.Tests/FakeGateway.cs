/*
 * Plays the server side of one loopback client connection. The listener starts on a free port at
 * construction, the test points the client at Port, and Accept takes the pending connection.
 * ReadFrame, SendEntityMessage and SendRaw then work on that socket. Pump drives the client's
 * Update loop, and Dispose closes the socket and the listener.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Peldevio;

namespace Game.Tests
{
    /// <summary>
    /// The server end of one loopback connection: reads the client's frames and writes its own.
    /// </summary>
    public sealed class FakeGateway : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system choose a free port, which Port reads back.
        /// </summary>
        readonly TcpListener m_Listener = new TcpListener(IPAddress.Loopback, 0);
        Socket m_Socket;

        public FakeGateway() { m_Listener.Start(); }

        public int Port { get { return ((IPEndPoint)m_Listener.LocalEndpoint).Port; } }

        public void Accept()
        {
            m_Socket = m_Listener.AcceptSocket();
            // A five-second timeout makes a missing frame throw instead of hanging the test.
            m_Socket.ReceiveTimeout = 5000;
        }

        /// <summary>One message body, its u32 length prefix read first.</summary>
        public byte[] ReadFrame()
        {
            byte[] Length = ReadExactly(4);
            return ReadExactly((int)BitConverter.ToUInt32(Length, 0));
        }

        byte[] ReadExactly(int Count)
        {
            byte[] Data = new byte[Count];
            for (int Read = 0; Read < Count; )
            {
                int n = m_Socket.Receive(Data, Read, Count - Read, SocketFlags.None);
                // Receive returns 0 only once the peer has closed, so a short read becomes an
                // error.
                if (n == 0) throw new IOException("closed");
                Read += n;
            }
            return Data;
        }

        /// <summary>An entity message on a component's channel: XGATEWAY, channel, 133, then the body.</summary>
        public void SendEntityMessage(ushort Channel, Action<StreamEncoder> Body)
        {
            MemoryStream Stream = new MemoryStream();
            BinaryWriter Writer = new BinaryWriter(Stream);
            StreamEncoder Encoder = new StreamEncoder(Writer);
            // A zero length is written first and replaced once the body size is known. That size
            // excludes these four bytes.
            Writer.Write((uint)0);
            Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_XGATEWAY);
            Encoder.EncodeUShort(Channel);
            Encoder.EncodeByte(133);
            Body(Encoder);
            Writer.Seek(0, SeekOrigin.Begin);
            Writer.Write((uint)(Stream.Length - 4));
            m_Socket.Send(Stream.ToArray());
        }

        /// <summary>Bytes as they are, framed or not.</summary>
        public void SendRaw(byte[] Data) { m_Socket.Send(Data); }

        public static void Pump(Peldevio.Client Cnt, Func<bool> Done)
        {
            // Runs at most 500 updates 10 ms apart, about five seconds. If Done never holds, the
            // method returns without error.
            for (int i = 0; i < 500 && !Done(); i++)
            {
                Cnt.Update();
                Thread.Sleep(10);
            }
        }

        public void Dispose()
        {
            if (m_Socket != null) m_Socket.Close();
            m_Listener.Stop();
        }
    }
}
