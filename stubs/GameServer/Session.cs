// Stand-in for the game's server (login, lobby, gateway and the servers behind the client components),
// which is not part of this repository: one client connection, its login and its player entities.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using ClientComponents;
using EntityLibrary;
using Peldevio;

namespace GameServer
{
	public class Session
	{
		const byte GAME_ID = 1;
		const byte ENTITY_CREATE = 0;
		const byte ENTITY_UPDATE = 1;
		const byte ENTITY_EVENT = 3;

		public delegate void EventAnswerHandler(Session Sess, Entity Ent, EntityEvent Evt);

		/// <summary>
		/// Answers to the client's request events, by event class id. Ent is this client's entity the
		/// event was sent on (null if unknown); Evt is the shared proxy, only valid during the call.
		/// </summary>
		public static Dictionary<int, EventAnswerHandler> s_EventAnswers = new Dictionary<int, EventAnswerHandler>();
		static readonly bool s_FightAnswers = FightAnswers.Register();

		static Session()
		{
			TownAnswers.Register();
		}

		Socket m_Socket;
		int m_Number;
		string m_Account;
		/// <summary>The entities made for this client, by channel, then by entity id.</summary>
		Dictionary<ushort, Dictionary<ulong, Entity>> m_Entities = new Dictionary<ushort, Dictionary<ulong, Entity>>();

		public Session(Socket ClientSocket, int Number)
		{
			m_Socket = ClientSocket;
			m_Number = Number;
		}

		public string Account { get { return m_Account; } }

		public void Log(string Text)
		{
			Console.WriteLine("#" + m_Number + " " + Text);
		}

		public void Run()
		{
			Log("connected from " + m_Socket.RemoteEndPoint);
			try
			{
				BinaryReader Reader = new BinaryReader(new NetworkStream(m_Socket));
				byte[] Body;
				while ((Body = ReadFrame(Reader)) != null)
				{
					lock (Program.s_Lock)
					{
						HandleMessage(new StreamDecoder(new BinaryReader(new MemoryStream(Body))), Body.Length);
					}
				}
				Log("disconnected");
			}
			catch (IOException e)
			{
				Log("disconnected: " + e.Message);
			}
			catch (Exception e)
			{
				Log("dropped after an error: " + e);
			}
			lock (Program.s_Lock)
			{
				TownAnswers.OnLogOut(this);
			}
			m_Socket.Close();
		}

		/// <summary>One message body after its u32 little-endian length; null once the client has gone.</summary>
		static byte[] ReadFrame(BinaryReader Reader)
		{
			byte[] Length = Reader.ReadBytes(4);
			if (Length.Length < 4)
				return null;
			uint Size = BitConverter.ToUInt32(Length, 0);
			byte[] Body = Reader.ReadBytes((int)Size);
			return Body.Length == Size ? Body : null;
		}

		/// <summary>Sends one message: its u32 length, then what Write encodes. A connection already gone is left to its own
		/// thread, which logs the player out; another player's request that told it something goes on.</summary>
		public void Send(Action<StreamEncoder> Write)
		{
			MemoryStream Stream = new MemoryStream();
			BinaryWriter Writer = new BinaryWriter(Stream);
			Writer.Write((uint)0);
			Write(new StreamEncoder(Writer));
			Writer.Seek(0, SeekOrigin.Begin);
			Writer.Write((uint)(Stream.Length - 4));
			try
			{
				m_Socket.Send(Stream.ToArray());
			}
			catch (SocketException e)
			{
				Log("not sent: " + e.Message);
			}
		}

		void SendResult(EProtocolType Space, EGatewayProtocolType Type, byte Result)
		{
			Send(E => { E.EncodeByte((byte)Space); E.EncodeByte((byte)Type); E.EncodeByte(Result); });
		}

		void HandleMessage(StreamDecoder D, int Size)
		{
			EProtocolType Space = (EProtocolType)D.DecodeByte();
			byte Type = D.DecodeByte();

			if (Space == EProtocolType.EPT_LOGIN && Type == (byte)EGatewayProtocolType.EGMT_VERSION)
				OnVersion(D);
			else if (Space == EProtocolType.EPT_LOGIN && Type == (byte)EGatewayProtocolType.EGMT_CREATE_ACCOUNT)
				OnCreateAccount(D);
			else if (Space == EProtocolType.EPT_LOGIN && Type == (byte)EGatewayProtocolType.EGMT_LOGIN)
				OnLogin(D);
			else if (Space == EProtocolType.EPT_LOGIN && Type == (byte)EGatewayProtocolType.EGMT_LOGIN_TOKEN)
				OnLoginToken(D);
			else if (Space == EProtocolType.EPT_LOBBY && Type == (byte)EGatewayProtocolType.EGMT_SELECT_CHARACTER)
				OnSelectCharacter();
			else if (Space == EProtocolType.EPT_LOBBY && Type == (byte)EGatewayProtocolType.EGMT_CREATE_CHARACTER)
				OnCreateCharacter(D);
			else if (Space == EProtocolType.EPT_GATEWAY && Type == (byte)EGatewayProtocolType.EGMT_PING)
				OnPing(D);
			else if (Space == EProtocolType.EPT_GATEWAY && Type == (byte)EGatewayProtocolType.EGMT_FORWARD)
				OnEntityMessage(D);
			else
				Log("unhandled message " + (int)Space + "/" + Type + ", " + Size + " bytes");
		}

		void OnVersion(StreamDecoder D)
		{
			string Version = D.DecodeString();
			Log("version " + Version);
			Send(E =>
			{
				E.EncodeByte((byte)EProtocolType.EPT_LOGIN);
				E.EncodeByte((byte)EGatewayProtocolType.EGMT_RANDOMKEY);
				E.EncodeByte(1);
				E.EncodeString(Guid.NewGuid().ToString("N"));
				E.EncodeUInt64((ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
			});
		}

		void OnCreateAccount(StreamDecoder D)
		{
			byte CreateType = D.DecodeByte();
			string Account = D.DecodeString();
			string Password = D.DecodeString();
			bool Created = !Program.s_Accounts.ContainsKey(Account);
			if (Created)
				Program.s_Accounts[Account] = Password;
			Log("create account " + Account + " (type " + CreateType + "): " + (Created ? "created" : "exists"));
			SendResult(EProtocolType.EPT_LOGIN, EGatewayProtocolType.EGMT_CREATE_ACCOUNT_RESULT, (byte)(Created ? 1 : 0));
		}

		void OnLogin(StreamDecoder D)
		{
			string Account = D.DecodeString();
			string Password = D.DecodeString();
			string Stored;
			bool Success = Program.s_Accounts.TryGetValue(Account, out Stored) && Stored == Password;
			Log("login " + Account + ": " + (Success ? "success" : "failure"));
			AnswerLogin(Success ? Account : null);
		}

		/// <summary>Token (3), Facebook (2) and AlviRo (4, "isAndroid,memberId,token") logins.</summary>
		void OnLoginToken(StreamDecoder D)
		{
			EAccountType Kind = (EAccountType)D.DecodeByte();
			string Data = D.DecodeString();
			string Account = null;
			if (Kind == EAccountType.EAT_OPEN_ID || Kind == EAccountType.EAT_FACEBOOK)
				Account = Data;
			else if (Kind == EAccountType.EAT_ALVIRO)
				Account = Data.Split(',')[1];
			if (Account != null && !Program.s_Accounts.ContainsKey(Account))
				Program.s_Accounts[Account] = null;
			Log("login " + Kind + " " + Data + ": " + (Account != null ? "success as " + Account : "failure"));
			AnswerLogin(Account);
		}

		void AnswerLogin(string Account)
		{
			if (Account != null)
				m_Account = Account;
			Peldevio.Client.EAuthenticationResult Result = Account != null ? Peldevio.Client.EAuthenticationResult.EAR_AVAILABLE : Peldevio.Client.EAuthenticationResult.EAR_FAIL;
			SendResult(EProtocolType.EPT_LOGIN, EGatewayProtocolType.EGMT_AUTHENTICATION, (byte)Result);
		}

		void OnSelectCharacter()
		{
			if (m_Account == null)
			{
				Log("select character before login: ignored");
				return;
			}
			Character Char;
			if (Program.s_Characters.TryGetValue(m_Account, out Char))
			{
				Log("select character " + m_Account + ": " + Char.m_Name);
				LogIn(Char);
				return;
			}
			Log("select character " + m_Account + ": none, go to character creation");
			Send(E => { E.EncodeByte((byte)EProtocolType.EPT_LOBBY); E.EncodeByte((byte)EGatewayProtocolType.EGMT_CREATE_CHARACTER); });
		}

		void OnCreateCharacter(StreamDecoder D)
		{
			string Name = D.DecodeString();
			ushort Hair = D.DecodeUShort();
			ushort Face = D.DecodeUShort();
			ushort Head = D.DecodeUShort();
			ushort Body = D.DecodeUShort();
			ushort Weapon = D.DecodeUShort();
			Log("create character " + m_Account + ": " + Name + " hair " + Hair + " face " + Face + " head " + Head + " body " + Body + " weapon " + Weapon);
			Character Char = Program.NewCharacter(Name, Hair, Face, Head, Body, Weapon);
			Program.s_Characters[m_Account] = Char;
			LogIn(Char);
		}

		/// <summary>The logged-in message, then the player entity of each client component.</summary>
		void LogIn(Character Char)
		{
			CommonCharacterDetailInfoNetMsg Msg = new CommonCharacterDetailInfoNetMsg();
			Msg.m_Account = m_Account;
			Msg.m_PlayerName = Char.m_Name;
			Msg.m_PlayerID = Char.m_PlayerID;
			Msg.m_byGameID = GAME_ID;
			// Hair, face, head, body, weapon: the order PKFightingStage reads a rival's CharacterInfo in.
			Msg.m_CharacterInfo = Char.m_Hair + "," + Char.m_Face + "," + Char.m_Head + "," + Char.m_Body + "," + Char.m_Weapon;
			Send(Msg.Serialize);

			ushort HP = Program.BaseHP();
			object[] Battle = {
				"PlayerName", Char.m_Name, "Level", Char.m_Level, "MaxHP", HP, "HP", HP, "Attack", Program.BaseAttack(),
				"CriticalRate", 0, "Exp", Char.m_Exp, "Weapon", Char.m_Weapon, "Head", Char.m_Head, "Body", Char.m_Body,
				"Face", Char.m_Face, "Hair", Char.m_Hair, "FunctionItem1", Char.m_FunctionItem[0], "FunctionItem2", Char.m_FunctionItem[1],
				"FunctionItem3", Char.m_FunctionItem[2], "FunctionItemAmount1", Char.m_FunctionItemAmount[0],
				"FunctionItemAmount2", Char.m_FunctionItemAmount[1], "FunctionItemAmount3", Char.m_FunctionItemAmount[2] };
			object[] Town = {
				"GameID", GAME_ID, "MaxNoteCount", Program.NoteCount(), "Energy", Char.m_Energy,
				"MaxEnergy", Program.MaxEnergy(Char.m_Level), "Money", Char.m_Money, "Gem", Char.m_Gem, "AccountName", m_Account };
			ulong ID = Char.m_PlayerID;
			// The town player first: GameComponent takes as its player the entity with the town player's id.
			CreateEntity(EGatewayChannelID.EGCID_TOWN, TownPlayerEntity.GetStaticClassID(), ID, Battle.Concat(Town).ToArray());
			CreateEntity(EGatewayChannelID.EGCID_GAME, GamePlayerEntity.GetStaticClassID(), ID, Battle);
			CreateEntity(EGatewayChannelID.EGCID_CHAT, ChatEntity.GetStaticClassID(), ID, "GameID", GAME_ID, "PlayerName", Char.m_Name);
			CreateEntity(EGatewayChannelID.EGCID_MAIL, MailPlayerEntity.GetStaticClassID(), ID);
			CreateEntity(EGatewayChannelID.EGCID_SOCIETY, SocietyPlayerEntity.GetStaticClassID(), ID,
				"Name", Char.m_Name, "Level", Char.m_Level, "AccountName", m_Account);
			CreateEntity(EGatewayChannelID.EGCID_RANK, RankPlayerEntity.GetStaticClassID(), ID, "GameID", GAME_ID,
				"ScoreRank", TownAnswers.Place(Char, 0), "PKScoreRank", TownAnswers.Place(Char, 1));
			CreateEntity(EGatewayChannelID.EGCID_MATCH, MatchPlayerEntity.GetStaticClassID(), ID);
			TownAnswers.OnLogIn(this, Char);
		}

		/// <summary>This client's entity of that id on the channel; null if none.</summary>
		public Entity GetEntity(EGatewayChannelID Channel, ulong ID)
		{
			Entity Ent;
			GetChannel((ushort)Channel).TryGetValue(ID, out Ent);
			return Ent;
		}

		public Dictionary<ulong, Entity> GetChannel(ushort Channel)
		{
			Dictionary<ulong, Entity> Entities;
			if (!m_Entities.TryGetValue(Channel, out Entities))
			{
				Entities = new Dictionary<ulong, Entity>();
				m_Entities.Add(Channel, Entities);
			}
			return Entities;
		}

		/// <summary>
		/// Makes the entity here and on the client: [132][u16 channel][133][0][u64 id][u16 class][u8 0][u8 n]
		/// then n {u8 property index, value}. Values are name, value pairs; the index is the name's in the
		/// class's property list and the value is encoded by the property's type.
		/// </summary>
		public Entity CreateEntity(EGatewayChannelID Channel, int ClassID, ulong ID, params object[] Values)
		{
			Entity Ent = ClassLibrary<Entity>.Create(ClassID);
			Ent.ID = new EntityID(ID);
			TownAnswers.Set(Ent, Values);
			Send(E =>
			{
				Header(E, Channel, ENTITY_CREATE, ID);
				E.EncodeUShort((ushort)ClassID);
				E.EncodeByte(0);
				WriteValues(E, Ent, Values);
			});
			GetChannel((ushort)Channel)[ID] = Ent;
			Log("created " + Ent.GetType().Name + " " + ID + " on " + Channel);
			return Ent;
		}

		/// <summary>
		/// Sends the named values as the entity holds them: [132][u16 channel][133][1][u64 id][u8 0][u8 n] then n
		/// {u8 property index, value}. Values are name, value pairs, already set; the ones written come back as name=value.
		/// </summary>
		public List<string> SendUpdate(EGatewayChannelID Channel, Entity Ent, object[] Values)
		{
			List<string> Written = null;
			Send(E =>
			{
				Header(E, Channel, ENTITY_UPDATE, Ent.ID.GetID());
				E.EncodeByte(0);
				Written = WriteValues(E, Ent, Values);
			});
			return Written;
		}

		/// <summary>[u8 n] then n {u8 property index, value} of the named values as the entity holds them, each as name=value.</summary>
		static List<string> WriteValues(StreamEncoder E, Entity Ent, object[] Values)
		{
			PropertyList Properties = Ent.GetPropertyList();
			List<string> Written = new List<string>();
			E.EncodeByte((byte)(Values.Length / 2));
			for (int i = 0; i < Values.Length; i += 2)
			{
				int Index = Properties.GetPropertyIndex((string)Values[i]);
				PropertyDetail Detail = Properties.GetPropertyDetail(Index);
				E.EncodeByte((byte)Index);
				EncodeValue(E, Detail.TypeID, Detail.Info.GetValue(Ent, null));
				Written.Add(Detail.Name + "=" + Detail.GetValueAsString(Ent));
			}
			return Written;
		}

		/// <summary>The event to an entity of this client: [132][u16 channel][133][3][u64 id][u16 class] then the event (or what Write writes).</summary>
		public void SendEvent(EGatewayChannelID Channel, ulong ID, EntityEvent Evt, Action<StreamEncoder> Write = null)
		{
			Send(E =>
			{
				Header(E, Channel, ENTITY_EVENT, ID);
				E.EncodeUShort((ushort)Evt.GetClassID());
				(Write ?? Evt.Serialize)(E);
			});
		}

		/// <summary>[132][u16 channel][133][kind][u64 id], the start of every entity message.</summary>
		public static void Header(StreamEncoder E, EGatewayChannelID Channel, byte Kind, ulong ID)
		{
			E.EncodeByte((byte)EProtocolType.EPT_GATEWAY);
			E.EncodeUShort((ushort)Channel);
			E.EncodeByte((byte)EProtocolType.EPT_ENTITY);
			E.EncodeByte(Kind);
			E.EncodeUInt64(ID);
		}

		public static void EncodeValue(StreamEncoder E, EDefaultProperty Type, object Value)
		{
			switch (Type)
			{
				case EDefaultProperty.EPT_BOOL: E.EncodeBool((bool)Value); break;
				case EDefaultProperty.EPT_BYTE: E.EncodeByte((byte)Value); break;
				case EDefaultProperty.EPT_USHORT: E.EncodeUShort((ushort)Value); break;
				case EDefaultProperty.EPT_SHORT: E.EncodeShort((short)Value); break;
				case EDefaultProperty.EPT_UINT: E.EncodeUInt((uint)Value); break;
				case EDefaultProperty.EPT_INT: E.EncodeInt((int)Value); break;
				case EDefaultProperty.EPT_UINT64: E.EncodeUInt64((ulong)Value); break;
				case EDefaultProperty.EPT_INT64: E.EncodeInt64((long)Value); break;
				case EDefaultProperty.EPT_FLOAT: E.EncodeFloat((float)Value); break;
				case EDefaultProperty.EPT_STDSTRING: E.EncodeString((string)Value); break;
				default: throw new NotSupportedException("property type " + Type);
			}
		}

		void OnPing(StreamDecoder D)
		{
			long Ticks = D.DecodeInt64();
			Log("ping " + Ticks);
			Send(E =>
			{
				E.EncodeByte((byte)EProtocolType.EPT_GATEWAY);
				E.EncodeUShort((ushort)EGatewayProtocolType.EGMT_PING);
				E.EncodeInt64(Ticks);
			});
		}

		/// <summary>[132][20][i32 0][u16 channel][133] then an update or an event.</summary>
		void OnEntityMessage(StreamDecoder D)
		{
			D.DecodeInt();
			ushort Channel = D.DecodeUShort();
			string Where = "on " + (EGatewayChannelID)Channel;
			byte Magic = D.DecodeByte();
			byte Kind = D.DecodeByte();
			ulong ID = D.DecodeUInt64();
			Entity Ent;
			GetChannel(Channel).TryGetValue(ID, out Ent);

			if (Magic == (byte)EProtocolType.EPT_ENTITY && Kind == ENTITY_UPDATE)
			{
				// [u8 strategy][u8 n] then n {u8 property index, value}, as Entity.BuildUpdateMessage writes.
				D.DecodeByte();
				if (Ent == null)
				{
					Log("update of unknown entity " + ID + " " + Where);
					return;
				}
				Ent.ParseUpdateMessage(D);
				List<string> Written = new List<string>();
				PropertyList Properties = Ent.GetPropertyList();
				for (int i = 0; i < Properties.GetPropertyCount(); ++i)
				{
					if (Ent.IsWritten(i))
						Written.Add(Properties.GetPropertyDetail(i).Name + "=" + Properties.GetPropertyDetail(i).GetValueAsString(Ent));
				}
				Ent._ClearWrittenBitArray();
				Log("update " + Ent.GetType().Name + " " + ID + " " + Where + ": " + string.Join(", ", Written));
			}
			else if (Magic == (byte)EProtocolType.EPT_ENTITY && Kind == ENTITY_EVENT)
			{
				ushort ClassID = D.DecodeUShort();
				EntityEvent Evt = ClassLibrary<EntityEvent>.GetProxyObject(ClassID);
				if (Evt == null)
				{
					Log("event of unknown class " + ClassID + " to entity " + ID + " " + Where);
					return;
				}
				Evt.Deserialize(D);
				Log("event " + Describe(Evt) + " to entity " + ID + " " + Where);
				EventAnswerHandler Answer;
				if (s_EventAnswers.TryGetValue(ClassID, out Answer))
					Answer(this, Ent, Evt);
			}
			else
				Log("unhandled entity message " + Magic + "/" + Kind + " " + Where);
		}

		/// <summary>Type name and public fields and properties, e.g. TownRequestBuyItemEvent { ItemID=3, Number=1 }.</summary>
		public static string Describe(object Obj)
		{
			List<string> Members = new List<string>();
			foreach (FieldInfo Field in Obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				Members.Add(Field.Name + "=" + Format(Field.GetValue(Obj)));
			foreach (PropertyInfo Property in Obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (Property.CanRead && Property.GetIndexParameters().Length == 0)
					Members.Add(Property.Name + "=" + Format(Property.GetValue(Obj, null)));
			}
			return Obj.GetType().Name + " { " + string.Join(", ", Members) + " }";
		}

		static string Format(object Value)
		{
			if (Value == null)
				return "null";
			if (Value is string)
				return "\"" + Value + "\"";
			if (Value is IEnumerable)
				return "[" + string.Join(", ", ((IEnumerable)Value).Cast<object>().Select(Format)) + "]";
			// The project's own structs and classes are opened up; anything else prints itself.
			string Namespace = Value.GetType().Namespace;
			if (!Value.GetType().IsEnum && (Namespace == "EntityLibrary" || Namespace == "Peldevio"))
				return Describe(Value);
			return Value.ToString();
		}
	}
}
