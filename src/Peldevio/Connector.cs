/*
 * Keeps one TCP connection to a server and turns its byte stream into separate messages, each
 * framed as a 4-byte length followed by that many payload bytes. Connect opens the socket on a
 * background thread and reports through OnConnect. The owner then calls Update repeatedly: it
 * polls the socket for bytes (or relies on the DoRead callback when m_Async is set), stores them
 * in pooled 1024-byte PacketBuffers, cuts complete messages out with ReadPacket and hands each one
 * to OnMessage. SendNetMessage and SendMemoryStream write the same framing. Most disconnect paths
 * go through Close and NotifyDisconnect, where m_DisconnectCallbacked keeps OnDisconnect from
 * being raised twice.
 */
using System.Collections;
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Collections.Generic;


namespace Peldevio
{
    // a connector
    public class Connector
    {
        public class ConnectionResult
        {
            public enum EResult
            {
                ER_SUCCESS = 0,
                ER_FAIL = 1
            }

            // success 0 fail 1
            public EResult Result
            {
                get;
                set;
            }

            public string Reason
            {
                get;
                set;
            }
        }

        #region Events

        public delegate void OnConnectHandler(ConnectionResult Result);

        public delegate void OnDisconnectHandler();

        public delegate void OnMessageHandler(StreamDecoder Stream);

        public event OnConnectHandler OnConnect;

        public event OnDisconnectHandler OnDisconnect;

        public event OnMessageHandler OnMessage;
        
        #endregion

        ~Connector()
        {
        }

        /// <summary>
        /// Runs on m_HandleConnectThread, so OnConnect is raised on that thread and not on the
        /// thread that called Connect or Update.
        /// </summary>
        private void HandleConnect()
        {
            IsConnecting = true;

            ConnectionResult Result = new ConnectionResult();
            // 建立客户端连接
            m_TcpClient = new TcpClient();
            IAsyncResult ICA = m_TcpClient.BeginConnect(m_NetIP, m_Port, null, null);
            // Checks every 100 ms until the connect attempt completes. Success or failure is
            // decided only afterwards, from m_TcpClient.Connected.
            while (!ICA.IsCompleted)
            {
                System.Threading.Thread.Sleep(100);
                continue;
            }
            if (!m_TcpClient.Connected)
            {
                m_TcpClient.Close();
                Result.Reason = "TimeOut.";
                Result.Result = ConnectionResult.EResult.ER_FAIL;
                IsConnected = false;
            }
            else
            {
                IsConnected = true;
                Result.Reason = "Success.";
                Result.Result = ConnectionResult.EResult.ER_SUCCESS;
                if (m_Async)
                {
                    // 开始读取
                    m_TcpClient.Client.BeginReceive(m_ReadBuffer, 0, READ_BUFFER_SIZE, 0, DoRead, null);
                }
            }
            // 回调
            if (OnConnect != null)
            {
                OnConnect(Result);
            }
            IsConnecting = false;
            // Both outcomes leave the disconnect notification disarmed. Within this class only
            // Close(false) sets the flag back to false, so after a connect attempt
            // NotifyDisconnect raises OnDisconnect only once such a Close has run.
            m_DisconnectCallbacked = true;
        }
        // connect
        public void Connect(string NetIP, int Port)
        {
            m_NetIP = NetIP;
            m_Port = Port;

            // A call made while an attempt is still running stores the new address and port but
            // starts no second thread.
            if (!IsConnecting)
            {
                m_HandleConnectThread = new Thread(HandleConnect);
                m_HandleConnectThread.Start();
            }
        }

        public void Close()
        {
            Close(false);
        }

        /// <summary>
        /// Does nothing unless a client exists and IsConnected is set. SkipCallback is copied into
        /// m_DisconnectCallbacked: false arms OnDisconnect for the next NotifyDisconnect, and true
        /// suppresses it.
        /// </summary>
        public void Close(bool SkipCallback)
        {
            if (m_TcpClient != null && IsConnected)
            {
                IsConnected = false;
                
                m_DisconnectCallbacked = SkipCallback;
                if (m_TcpClient.Client.Connected)
                {
                    m_TcpClient.Client.Shutdown(SocketShutdown.Both);
                }
                m_TcpClient.Close();
                m_TcpClient = null;
                m_PacketBufferList.Clear();
                m_RecieveMessageQueue.Clear();
            }
        }

        /// <summary>
        /// Raises OnDisconnect at most once per arming. The flag is set before the event is
        /// invoked, so a handler that leads back into NotifyDisconnect does not raise the event
        /// again.
        /// </summary>
        private void NotifyDisconnect()
        {
            if (m_DisconnectCallbacked == false)
            {
                PeldevioDebug.Log("Connector", "NotifyDisconnect");
                m_PacketBufferFreeList.Clear();
                m_PacketBufferList.Clear();

                m_DisconnectCallbacked = true;
                if (OnDisconnect != null)
                    OnDisconnect();
            }
        }

        /// <summary>
        /// Checks whether the connection is alive without consuming data. After notifying, it
        /// returns false when the client is missing, the peer has closed or a socket error occurs;
        /// otherwise it returns the socket's Connected state.
        /// </summary>
        private bool TestSocketConnected()
        {
            if (m_TcpClient == null)
            {
                NotifyDisconnect();
                return false;
            }
            try
            {
                // Poll with a zero timeout returns at once, and in read mode it is true when data
                // is waiting or the connection has closed. Peeking one byte tells the two cases
                // apart: zero bytes means the peer closed.
                if (m_TcpClient.Client.Connected && m_TcpClient.Client.Poll(0, SelectMode.SelectRead))
                {
                    if (m_TcpClient.Client.Receive(mTestByte, 0, 1, SocketFlags.Peek) == 0)
                    {
                        // Close runs before NotifyDisconnect so that, when it acts, it resets
                        // m_DisconnectCallbacked to false and the notification is actually raised.
                        Close();
                        NotifyDisconnect();
                        return false;
                    }
                    return true;
                }
            }
            catch (SocketException e)
            {
                PeldevioDebug.Error("Connector", e.ToString());
                Close();
                NotifyDisconnect();
                return false;
            }

            return m_TcpClient.Client.Connected;
        }

        private void UpdateSyncRecieve()
        {
            if (m_Async || IsConnecting || !IsConnected || m_TcpClient == null)
            {
                return;
            }

            if (!TestSocketConnected())
            {
                return;
            }

            if (m_TcpClient.Connected)
            {
                if (m_TcpClient.Available > 0)
                {
                    PacketBuffer Buffer = m_PacketBufferFreeList.CreateBuffer();
                    Buffer.Pos = 0;
                    // Receive fills up to the buffer's 1024 bytes and returns how many it got.
                    // PacketSize records that count and Pos starts at 0, so Remainer equals the
                    // unread bytes. With 3000 bytes waiting, it takes three Update calls (1024,
                    // 1024, 952) to pull them all in.
                    Buffer.PacketSize = m_TcpClient.Client.Receive(Buffer.Buffer);
                    m_PacketBufferList.Add(Buffer);
                }
            }
            else
            {
                IsConnected = false;
                if (!m_DisconnectCallbacked)
                {
                    NotifyDisconnect();
                }
            }
        }

        /// <summary>
        /// Must be called regularly on the thread that should receive OnMessage. It reads new
        /// bytes, extracts every complete message, then dispatches queued messages in arrival
        /// order.
        /// </summary>
        public void Update()
        {
            UpdateSyncRecieve();

            while (ReadPacket())
            {
            }
            // break the update when this flag is true;
            BreakUpdateLoop = false;
            // A handler can set BreakUpdateLoop to true to stop dispatch for this call; the
            // remaining messages stay queued and are delivered on the next Update.
            while (m_RecieveMessageQueue.Count > 0 && !BreakUpdateLoop)
            {
                byte[] MessageBuffer = m_RecieveMessageQueue.Dequeue();
                // Each message overwrites the start of the shared 32 KB decode stream, so the
                // StreamDecoder passed to OnMessage is valid only until the next message is
                // written. ReadPacket's length limit keeps this Write inside that fixed-size
                // buffer.
                m_DecodeStream.Seek(0, SeekOrigin.Begin);
                m_DecodeStream.Write(MessageBuffer, 0, MessageBuffer.Length);
                m_DecodeStream.Seek(0, SeekOrigin.Begin);

                StreamDecoder Stream = new StreamDecoder(new BinaryReader(m_DecodeStream));
                if (OnMessage != null)
                {
                    OnMessage(Stream);
                }
            }
        }

        /// <summary>
        /// Tries to cut one complete message from the front of m_PacketBufferList and queue it,
        /// returning true on success. It returns false when the data so far is incomplete or the
        /// length is invalid, which ends the loop in Update.
        /// </summary>
        private bool ReadPacket()
        {
            if (m_PacketBufferList.Count == 0)
                return false;
            bool bReadMessage = false;
            // 检测是否需要读取包长度
            PacketBuffer Buffer = m_PacketBufferList[0];
            int ExtraLength = 0;
            // Fewer than 4 unread bytes means the length prefix is split between this buffer and
            // the next. If there is no next buffer yet, the method waits for more data.
            if (Buffer.Remainer < 4)
            {
                if (m_PacketBufferList.Count == 1)
                {
                    // Trick！ Decouple the buffer header across two buffer
                    return false;
                }
                byte[] Temp = new byte[4];
                for (int i = 0; i < Buffer.Remainer; ++i)
                {
                    Temp[i] = Buffer.Buffer[Buffer.Pos + i];
                }
                for (int i = 0; i < 4 - Buffer.Remainer; ++i)
                {
                    Temp[Buffer.Remainer + i] = m_PacketBufferList[1].Buffer[i];
                }
                ExtraLength = (int)BitConverter.ToUInt32(Temp, 0);
            }
            else
            {
                ExtraLength = (int)BitConverter.ToUInt32(Buffer.Buffer, Buffer.Pos);
            }
            // A prefix above 2^31-1 turns negative in the int cast, and any length over 32768
            // would not fit the decode buffer. Either case drops the connection.
            if (ExtraLength < 0 || ExtraLength > m_DecodeBuffer.Length)
            {
                PeldevioDebug.Error("Connector", "Invalid message length " + ExtraLength);
                Close();
                NotifyDisconnect();
                return false;
            }
            // Turns the length into the payload bytes still missing beyond this buffer. Example:
            // length 100 with 60 unread bytes gives 100-(60-4)=44. With a split prefix and 2 bytes
            // here, length 10 gives 10-(2-4)=12, which the next buffer must cover, including the 2
            // prefix bytes it holds.
            ExtraLength -= (Buffer.Remainer - 4);

            if (ExtraLength > 0)
            {
                for (int i = 1; i < m_PacketBufferList.Count; ++i)
                {
                    ExtraLength -= m_PacketBufferList[i].Remainer;
                    if (ExtraLength < 0)
                    {
                        break;
                    }
                }
                bReadMessage = ExtraLength > 0 ? false : true;
            }
            else
                bReadMessage = true;

            // Complete packet
            if (bReadMessage)
            {
                bool bExtractFromMultiBuffer = false;
                int TargetMessageLength = 0;
                int StartIndex = 0;
                if (Buffer.Remainer < 4)
                {
                    // Trick! Decouple the buffer header across two buffer
                    if (m_PacketBufferList.Count == 1)
                    {
                        return false;
                    }

                    byte[] Temp = new byte[4];
                    int LeftBytes = Buffer.Remainer;
                    for (int i = 0; i < LeftBytes; ++i)
                    {
                        Temp[i] = Buffer.Buffer[Buffer.Pos + i];
                    }
                    for (int i = 0; i < 4 - LeftBytes; ++i)
                    {
                        Temp[Buffer.Remainer + i] = m_PacketBufferList[1].Buffer[i];
                    }

                    Buffer.Pos += LeftBytes;
                    m_PacketBufferList[1].Pos += 4 - LeftBytes;

                    bExtractFromMultiBuffer = true;
                    TargetMessageLength = (int)BitConverter.ToUInt32(Temp, 0);
                    StartIndex = 1;
                }
                else
                {
                    TargetMessageLength = (int)BitConverter.ToUInt32(Buffer.Buffer, Buffer.Pos);
                    Buffer.Pos += 4;
                }

                int CurrentPos = 0;
                byte[] MessageBuffer = new byte[TargetMessageLength];
                for (int i = StartIndex; i < m_PacketBufferList.Count; ++i)
                {
                    // A buffer holding more than the rest of the message keeps its extra bytes,
                    // which begin the next message, and copying stops here.
                    if (m_PacketBufferList[i].Remainer > TargetMessageLength) // 需要读取的完了
                    {
                        Array.Copy(m_PacketBufferList[i].Buffer, m_PacketBufferList[i].Pos, MessageBuffer, CurrentPos, TargetMessageLength);
                        m_PacketBufferList[i].Pos += TargetMessageLength;
                        break;
                    }
                    else if (m_PacketBufferList[i].Remainer <= TargetMessageLength) // 剩余太多
                    {
                        // A buffer drained fully, including an exact match, is flagged so the
                        // cleanup pass below can recycle it. Example: a 1500-byte payload with
                        // 1000 unread bytes in the first buffer copies those 1000 here and takes
                        // the last 500 from the next buffer.
                        bExtractFromMultiBuffer = true;
                        Array.Copy(m_PacketBufferList[i].Buffer, m_PacketBufferList[i].Pos, MessageBuffer, CurrentPos, m_PacketBufferList[i].Remainer);
                        CurrentPos += (m_PacketBufferList[i].Remainer);
                        TargetMessageLength -= m_PacketBufferList[i].Remainer;
                        m_PacketBufferList[i].Pos += m_PacketBufferList[i].Remainer;
                        if (TargetMessageLength == 0)
                        {
                            break;
                        }
                    }
                }
                if (bExtractFromMultiBuffer)
                {
                    // Walks backwards so that RemoveAt does not shift buffers not yet checked.
                    // Each buffer with no unread bytes goes back to the pool for reuse.
                    for (int i = m_PacketBufferList.Count - 1; i >= 0; --i)
                    {
                        if (m_PacketBufferList[i].Remainer == 0)
                        {
                            m_PacketBufferFreeList.DestroyBuffer(m_PacketBufferList[i]);
                            m_PacketBufferList.RemoveAt(i);
                        }
                    }
                }
                // Returning true makes Update call again, so several messages packed into the same
                // buffers are all extracted in one Update.
                m_RecieveMessageQueue.Enqueue(MessageBuffer);
                return true;
            }
            return false;
        }

        // packet buffer
        class PacketBuffer
        {
            public PacketBuffer()
            {
                Buffer = new byte[READ_BUFFER_SIZE];
            }
            public int PacketSize { get; set; }


            public int Pos { get; set; }

            public byte[] Buffer { get; set; }

            public int Remainer
            {
                get
                {
                    return PacketSize - Pos;
                }
            }
        }

        /// <summary>
        /// Pool of PacketBuffers. CreateBuffer reuses a queued buffer or allocates a new one;
        /// callers must reset Pos and PacketSize because reused buffers keep their old values.
        /// Clear only empties the pool queue.
        /// </summary>
        class PacketBufferFreeList
        {
            Queue<PacketBuffer> m_FreePacketBuffer = new Queue<PacketBuffer>();
            public PacketBufferFreeList() { }
            public void DestroyBuffer(PacketBuffer Buffer)
            {
                m_FreePacketBuffer.Enqueue(Buffer);
            }
            public PacketBuffer CreateBuffer()
            {
                if (m_FreePacketBuffer.Count == 0)
                    return new PacketBuffer();
                return m_FreePacketBuffer.Dequeue();
            }

            public void Clear()
            {
                m_FreePacketBuffer.Clear();
            }
        }
        #region Test
        /// <summary>
        /// Completion callback for asynchronous receives, run on a thread-pool thread rather than
        /// inside Update. A read of zero bytes means the peer closed, so pending data is dropped
        /// and OnDisconnect is invoked directly.
        /// </summary>
        private void DoRead(IAsyncResult Result)
        {
            try
            {
                int ReadedBytes = m_TcpClient.Client.EndReceive(Result);
                if (ReadedBytes < 1)
                {
                    m_PacketBufferFreeList.Clear();
                    m_PacketBufferList.Clear();
                    OnDisconnect();
                    return;
                }
                PacketBuffer Buffer = m_PacketBufferFreeList.CreateBuffer();
                Buffer.Pos = 0;
                Buffer.PacketSize = ReadedBytes;
                m_ReadBuffer.CopyTo(Buffer.Buffer, 0);
                m_PacketBufferList.Add(Buffer);
                m_TcpClient.Client.BeginReceive(m_ReadBuffer, 0, READ_BUFFER_SIZE, 0, DoRead, null);
            }
            catch
            {
                if (OnDisconnect != null)
                    OnDisconnect();
            }
        }
        #endregion
        // Send
        public void SendNetMessage(NetMessage Message)
        {
            if (!TestSocketConnected())
            {
                PeldevioDebug.Warning("Connector", "SendNetMessage fail, Socket is not connected!");
                return;
            }

            m_SendStream.Seek(0, SeekOrigin.Begin);
            m_SendStream.SetLength(0);
            BinaryWriter BW = new BinaryWriter(m_SendStream, System.Text.Encoding.ASCII);
            // A zero placeholder reserves the 4-byte prefix. After serializing, the writer returns
            // to offset 0 and overwrites it with the payload length, excluding the prefix. A
            // message that serializes to 10 bytes gives a 14-byte stream and a prefix of 10.
            BW.Write((UInt32)0);
            Message.Serialize(new StreamEncoder(BW));
            BW.Seek(0, SeekOrigin.Begin);
            BW.Write((UInt32)m_SendStream.Length - 4);
            BW.Flush();
            try
            {
                m_TcpClient.Client.Send(m_SendStream.ToArray(), (int)m_SendStream.Length, SocketFlags.None);
            }
            catch
            {
                Close();
                NotifyDisconnect();
            }
        }

        /// <summary>
        /// Sends only the bytes before the encoder's current Position and uses that Position as the
        /// length prefix. Leftover bytes after it, from earlier and longer messages in a reused
        /// encoder, are not sent.
        /// </summary>
        public void SendMemoryStream(MemoryStreamEncoder Encoder)
        {
            if (!TestSocketConnected())
            {
                PeldevioDebug.Warning("Connector", "SendNetMessage fail, Socket is not connected!");
                return;
            }
            m_SendStream.Seek(0, SeekOrigin.Begin);
            m_SendStream.SetLength(0);
            BinaryWriter BW = new BinaryWriter(m_SendStream, System.Text.Encoding.ASCII);
            BW.Write((UInt32)Encoder.TargetStream.Position);
            BW.Write(Encoder.TargetStream.ToArray(), 0, (int)Encoder.TargetStream.Position);
            BW.Flush();
            try
            {
                m_TcpClient.Client.Send(m_SendStream.ToArray(), (int)m_SendStream.Length, SocketFlags.None);
            }
            catch
            {
                Close();
                NotifyDisconnect();
            }
        }

        private void DoSendData(IAsyncResult AsyncResult)
        {
            Socket S = (Socket)AsyncResult.AsyncState;
            S.EndSend(AsyncResult);
        }

        // client
        private const int READ_BUFFER_SIZE = 1024;
        private byte[] m_ReadBuffer = new byte[READ_BUFFER_SIZE];
        private TcpClient m_TcpClient = null;

        /// <summary>
        /// Backing array for m_DecodeStream; its length is the largest message ReadPacket accepts.
        /// </summary>
        private byte[] m_DecodeBuffer = new byte[32 * 1024];
        private MemoryStream m_DecodeStream;

        private MemoryStream m_SendStream = new MemoryStream();

        private string m_NetIP;
        private int m_Port;
        private bool IsConnected = false;
        private bool IsConnecting = false;

        private Queue<byte[]> m_RecieveMessageQueue = new Queue<byte[]>();

        private PacketBufferFreeList m_PacketBufferFreeList = new PacketBufferFreeList();
        private List<PacketBuffer> m_PacketBufferList = new List<PacketBuffer>();


        public bool BreakUpdateLoop = false;
        /// <summary>
        /// True when no disconnect notification is pending; Close, NotifyDisconnect and
        /// HandleConnect arm or disarm it.
        /// </summary>
        public bool m_DisconnectCallbacked = false;

        Thread m_HandleConnectThread = null;
        /// <summary>
        /// Selects the receive path: false polls the socket inside Update, and true uses
        /// BeginReceive with DoRead.
        /// </summary>
        bool m_Async = false;

        public Connector()
        {
            m_DecodeStream = new MemoryStream(m_DecodeBuffer);
        }
        byte[] mTestByte = new byte[1];
    }
}
