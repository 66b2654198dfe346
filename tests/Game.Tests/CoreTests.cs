/*
 * Tests the client core against a FakeGateway socket. Each network test connects a GameClient and
 * reads the version frame it sends first. It then either writes hand-encoded entity and event
 * messages and pumps the client until a component shows them, or triggers a request and checks its
 * bytes on arrival. The static constructor runs once, before any test, and prepares logging and
 * initialization for all of them. The last test builds GenericTable input in memory instead of
 * using the network.
 */
using System.Collections.Generic;
using System.IO;
using ClientComponents;
using EntityLibrary;
using Peldevio;
using Xunit;

namespace Game.Tests
{
    public class CoreTests
    {
        static CoreTests()
        {
            // Log calls made during the tests go to a handler that drops them.
            PeldevioDebug.OnLog += (Level, Scope, Text) => { };
            Initialization.Init();
        }

        static int PropertyIndex(PropertyList List, string Name) { return List.GetPropertyIndex(Name); }

        /// <summary>Player 7's rank entity, created on the rank channel with ScoreRank 3.</summary>
        static void SendRankPlayer(FakeGateway Server)
        {
            // The index is looked up at run time and later written as a single byte, so it must be
            // below 256.
            int ScoreRank = PropertyIndex(RankPlayerEntity.GetClassPropertyList(), "ScoreRank");
            Server.SendEntityMessage(13, E =>
            {
                // The header has the same shape as the mail entities in the first test: a leading
                // 0, the entity id 7, the class id and another 0. The event in the second test
                // uses 3 in the leading place instead.
                E.EncodeByte(0); E.EncodeUInt64(7); E.EncodeUShort((ushort)RankPlayerEntity.GetStaticClassID()); E.EncodeByte(0);
                // The mail entities send 0 here. This sends 1 and then one pair: the property
                // index as a byte and the value 3 as a u32, which both tests read back as
                // ScoreRank.
                E.EncodeByte(1); E.EncodeByte((byte)ScoreRank); E.EncodeUInt(3);
            });
        }

        [Fact]
        public void RequestEventLeavesThroughConnectorInTheWireFraming()
        {
            using (FakeGateway Server = new FakeGateway())
            {
                GameClient Cnt = ClientFactory.CreateGameClient();
                Cnt.Init();
                Cnt.Connect("127.0.0.1", Server.Port);
                Server.Accept();
                // The client's first frame after connecting is its version message. Reading it
                // first means the next ReadFrame sees the request that follows.
                byte[] Version = Server.ReadFrame();
                Assert.Equal((byte)ENetMsg.ENM_WORLD, Version[0]);
                Assert.Equal((byte)EWorldNetMsg.EWNM_SEND_VERSION, Version[1]);

                // The mail player entity, then a gift to claim.
                Server.SendEntityMessage(11, E => { E.EncodeByte(0); E.EncodeUInt64(100); E.EncodeUShort((ushort)MailPlayerEntity.GetStaticClassID()); E.EncodeByte(0); E.EncodeByte(0); });
                Server.SendEntityMessage(11, E => { E.EncodeByte(0); E.EncodeUInt64(200); E.EncodeUShort((ushort)MailGiftEntity.GetStaticClassID()); E.EncodeByte(0); E.EncodeByte(0); });
                // Messages are handled only inside Update, so the client is pumped until gift 200
                // exists. Pump gives up silently, and the asserts below would then fail.
                FakeGateway.Pump(Cnt, () => Cnt.Mail.GetGiftEntity(200) != null);

                Cnt.Mail.GetGiftItem(200);

                BinaryReader Frame = new BinaryReader(new MemoryStream(Server.ReadFrame()));
                Assert.Equal((byte)EProtocolSpaceType.EPST_XGATEWAY, Frame.ReadByte());
                Assert.Equal(20, Frame.ReadByte());
                Assert.Equal(0, Frame.ReadInt32());
                Assert.Equal((ushort)EGatewayChannelID.EGCID_MAIL, Frame.ReadUInt16());
                Assert.Equal(133, Frame.ReadByte());
                Assert.Equal(3, Frame.ReadByte());
                // The request is addressed to the mail player entity 100, not to the gift. It
                // carries the same 133 and 3 markers as the server-to-client event in the next
                // test.
                Assert.Equal(100UL, Frame.ReadUInt64());
                Assert.Equal((ushort)MailRequestGetGiftEvent.GetStaticClassID(), Frame.ReadUInt16());
                Assert.Equal(1, Frame.ReadUInt16());
                // The gift's id 200 travels as the event's payload.
                Assert.Equal(200UL, Frame.ReadUInt64());
                Cnt.Close();
            }
        }

        [Fact]
        public void ServerEntityAndEventReachTheComponent()
        {
            using (FakeGateway Server = new FakeGateway())
            {
                GameClient Cnt = ClientFactory.CreateGameClient();
                Cnt.Init();
                // 255 is a not-yet-notified sentinel, so the wait below ends once any other rank
                // type arrives.
                byte Notified = 255;
                Cnt.Rank.OnRankingListUpdate += RankType => Notified = RankType;
                Cnt.Connect("127.0.0.1", Server.Port);
                Server.Accept();
                Server.ReadFrame();

                SendRankPlayer(Server);
                RankNotifyRankingListEvent Evt = new RankNotifyRankingListEvent();
                Evt.RankType = (byte)ERankType.ERT_PK_SCORE;
                Evt.m_RankList.Add(new SRankInfo { PlayerID = 7, Name = "Ann", Scholarship = 2, Value1 = 90, Value2 = 1, Rank = 1 });
                // The event targets entity 7, created just above. It has 3 in the leading place,
                // and the event's own Serialize output forms the rest of the body.
                Server.SendEntityMessage(13, E => { E.EncodeByte(3); E.EncodeUInt64(7); E.EncodeUShort((ushort)RankNotifyRankingListEvent.GetStaticClassID()); Evt.Serialize(E); });
                // Only the notification is awaited. The entity checks below rely on the entity
                // message, which was sent first, having been handled by then.
                FakeGateway.Pump(Cnt, () => Notified != 255);

                RankPlayerEntity Player = Cnt.Rank.GetPlayerEntity() as RankPlayerEntity;
                Assert.NotNull(Player);
                Assert.Equal(3u, Player.ScoreRank);
                Assert.Equal((byte)ERankType.ERT_PK_SCORE, Notified);
                List<SRankInfo> Rows;
                Assert.True(Cnt.Rank.GetRankingList((byte)ERankType.ERT_PK_SCORE, out Rows));
                Assert.Equal("Ann", Assert.Single(Rows).Name);
                Cnt.Close();
            }
        }

        [Fact]
        public void HalfAFrameFromTheOldConnectionDoesNotSpoilTheNewOne()
        {
            using (FakeGateway Server = new FakeGateway())
            {
                GameClient Cnt = ClientFactory.CreateGameClient();
                Cnt.Init();
                Cnt.Connect("127.0.0.1", Server.Port);
                Server.Accept();
                Server.ReadFrame();
                // The length and first bytes of a 64-byte message; the rest never comes.
                Server.SendRaw(new byte[] { 64, 0, 0, 0, (byte)EProtocolSpaceType.EPST_XGATEWAY, 13, 0 });
                int Frames = 0;
                // Done is checked before each Update, and Frames++ == 10 first holds at the
                // eleventh check. So exactly ten updates run over the partial frame, and nothing
                // is awaited.
                FakeGateway.Pump(Cnt, () => Frames++ == 10);

                Cnt.Reconnect("127.0.0.1", Server.Port);
                Server.Accept();
                Server.ReadFrame();
                SendRankPlayer(Server);
                FakeGateway.Pump(Cnt, () => Cnt.Rank.GetPlayerEntity() != null);

                RankPlayerEntity Player = Cnt.Rank.GetPlayerEntity() as RankPlayerEntity;
                Assert.NotNull(Player);
                Assert.Equal(3u, Player.ScoreRank);
                Cnt.Close();
            }
        }

        /// <summary>
        /// Writes the header words, the row count as an int, and each row as index, key and text.
        /// It then rewinds to 0 so that Load reads from the start.
        /// </summary>
        static MemoryStream Table(string[] Header, params (uint Index, string Key, string Text)[] Rows)
        {
            MemoryStream Stream = new MemoryStream();
            StreamEncoder E = new StreamEncoder(new BinaryWriter(Stream));
            foreach (string Word in Header) E.EncodeString(Word);
            E.EncodeInt(Rows.Length);
            foreach (var Row in Rows) { E.EncodeUInt(Row.Index); E.EncodeString(Row.Key); E.EncodeString(Row.Text); }
            Stream.Position = 0;
            return Stream;
        }

        static readonly string[] StaticStringHeader = { "Index", "NUM", "Key", "STRING", "Text", "STRING" };

        [Fact]
        public void GenericTableLoadsRowsAndRefusesBadHeaderOrDuplicateKey()
        {
            GenericTable<StaticString> Good = new GenericTable<StaticString>();
            Assert.True(Good.Load(Table(StaticStringHeader, (1, "A", "Alpha"), (2, "B", "Beta")), new StaticString()));
            Assert.Equal("Beta", Good.GetData(2).Text);

            string[] Wrong = (string[])StaticStringHeader.Clone();
            // Position 3 is the type word after Key. Turning STRING into NUM makes the header
            // disagree with the rows, and Load returns false.
            Wrong[3] = "NUM";
            Assert.False(new GenericTable<StaticString>().Load(Table(Wrong, (1, "A", "Alpha")), new StaticString()));

            // The only change from the good table is that the second row also uses index 1. Its
            // Key still differs, so the refusal comes from the repeated index.
            Assert.False(new GenericTable<StaticString>().Load(Table(StaticStringHeader, (1, "A", "Alpha"), (1, "B", "Beta")), new StaticString()));
        }
    }
}
