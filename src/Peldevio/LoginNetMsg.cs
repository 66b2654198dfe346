/*
 * Client network messages for login, account and character setup, version reporting and ping. Each
 * Serialize writes a routing byte and a message-type byte, then the payload fields as fixed-size
 * numbers or length-prefixed UTF-8 strings. Deserialize is empty in all but
 * CommonCharacterDetailInfoNetMsg, which reads its payload back and logs it. String fields left
 * null make EncodeString throw, since it passes them to Encoding.UTF8.GetBytes.
 */
using System;
using System.Text;

namespace Peldevio
{
    public class LoginNetMsg : NetMessage
    {
        public LoginNetMsg() { }

        public string Account { get; set; }
        public string Password { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            // Header is ENM_WORLD then EWNM_PLAYER_LOGIN_REQUEST; account and password follow as
            // length-prefixed UTF-8 strings.
            Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
            Encoder.EncodeByte((byte)EWorldNetMsg.EWNM_PLAYER_LOGIN_REQUEST);
            Encoder.EncodeString(Account);
            Encoder.EncodeString(Password);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class LoginTokenNetMsg : NetMessage
    {
        public LoginTokenNetMsg() { }

        public string TokenCode { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            // The three token logins share the ENM_WORLD and EGMT_LOGIN_TOKEN header bytes and
            // differ only in the account-type byte after them, followed by one token string.
            Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
            Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_LOGIN_TOKEN);
            Encoder.EncodeByte((byte)EAccountType.EAT_OPEN_ID);  // use token
            Encoder.EncodeString(TokenCode);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }
    
    public class LoginFacebookNetMsg : NetMessage
    {
        public LoginFacebookNetMsg() { }

        public string InputToken { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
            Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_LOGIN_TOKEN);
            Encoder.EncodeByte((byte)EAccountType.EAT_FACEBOOK);  // fb交易系統指定 :2
            Encoder.EncodeString(InputToken);       // facebook提供的token值
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class LoginAlviroNetMsg : NetMessage
    {
        public LoginAlviroNetMsg() { }
        public bool IsAndroid { get; set; }
        public string MemberID { get; set; }
        public string InputToken { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
            Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_LOGIN_TOKEN);
            Encoder.EncodeByte((byte)EAccountType.EAT_ALVIRO);  // alviro指定 :4
            // Packs the platform flag and both IDs into one comma-separated string: IsAndroid
            // true, MemberID "m7" and InputToken "tk" give "1,m7,tk".
            string strData = (IsAndroid == true? "1":"0");
            strData += "," + MemberID + "," + InputToken;
            Encoder.EncodeString(strData);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class CreateCharacterNetMsg : NetMessage
    {
        public CreateCharacterNetMsg() { }

        public string PlayerName;
        public ushort Hair;
        public ushort Face;
        public ushort Head;
        public ushort Body;
        public ushort Weapon;

        public override void Serialize(StreamEncoder Encoder)
        {
            // Uses the EPST_GATEWAY_LOBBY routing byte rather than ENM_WORLD; the name string is
            // followed by the five ushort fields Hair, Face, Head, Body and Weapon in that fixed
            // order.
            Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_GATEWAY_LOBBY);
            Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_CREATE_CHARACTER);

            Encoder.EncodeString(PlayerName); //改成名字
            Encoder.EncodeUShort(Hair);
            Encoder.EncodeUShort(Face);
            Encoder.EncodeUShort(Head);
            Encoder.EncodeUShort(Body);
            Encoder.EncodeUShort(Weapon);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class SelectCharacterNetMsg : NetMessage
    {
        public SelectCharacterNetMsg() { }
        public override void Serialize(StreamEncoder Encoder)
        {
            // Only the two header bytes are sent; the payload is empty.
            Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_GATEWAY_LOBBY);
            Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_SELECT_CHARACTER);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class CreateAccountNetMsg : NetMessage
    {
        public byte CreateType;
        public string Account;
        public string Password;

        public CreateAccountNetMsg() { }
        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
            // CreateType goes out as one raw byte ahead of the account and password strings.
            Encoder.EncodeByte((byte)EWorldNetMsg.EWNM_CREATE_ACCOUNT_REQUEST);

            Encoder.EncodeByte(CreateType);
            Encoder.EncodeString(Account);
            Encoder.EncodeString(Password);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }
    }

    public class SendVersionNetMsg : NetMessage
	{
		public string Version;

		public SendVersionNetMsg() { }
		public override void Serialize(StreamEncoder Encoder)
		{
			// The version string is the only payload after the EWNM_SEND_VERSION header.
			Encoder.EncodeByte((byte)ENetMsg.ENM_WORLD);
			Encoder.EncodeByte((byte)EWorldNetMsg.EWNM_SEND_VERSION);
			
			Encoder.EncodeString(Version);
		}		
		
		public override void Deserialize(StreamDecoder Decoder)
		{
		}
	}
	
	public class CommonCharacterDetailInfoNetMsg : NetMessage
	{
		public string m_Account;
		public string m_PlayerName;
		public ulong m_PlayerID;
		public byte m_byGameID;
		public string m_CharacterInfo;
		
		public CommonCharacterDetailInfoNetMsg() { }
		public override void Serialize(StreamEncoder Encoder)
		{
			// Writes the same two header bytes as SelectCharacterNetMsg, then the five detail
			// fields.
			Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_GATEWAY_LOBBY);
			Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_SELECT_CHARACTER);
			
			Encoder.EncodeString(m_Account);
			Encoder.EncodeString(m_PlayerName);
			Encoder.EncodeUInt64(m_PlayerID);
			Encoder.EncodeByte(m_byGameID);
			Encoder.EncodeString(m_CharacterInfo);
		}		
		
		public override void Deserialize(StreamDecoder Decoder)
		{
			// Reads the fields in Serialize's order but without the two header bytes, so the
			// decoder must already stand past them; the decoded values, Account included, are then
			// written to the log.
			m_Account = Decoder.DecodeString();
			m_PlayerName = Decoder.DecodeString();
			m_PlayerID = Decoder.DecodeUInt64();
			m_byGameID = Decoder.DecodeByte();
			m_CharacterInfo = Decoder.DecodeString();
			PeldevioDebug.Log("CommonCharacterDetailInfoNetMsg", "Account:"+m_Account+", PlayerName:"+m_PlayerName+", PlayerID:"+m_PlayerID+", GameID:"+m_byGameID+", CharacterInfo:"+m_CharacterInfo);
		}
	}
	
	public class PingNetMsg : NetMessage
	{
		/// <summary>
		/// Filled by the caller before Serialize; nothing in this class sets it.
		/// </summary>
		public long m_Ticks;
		public PingNetMsg() {}
		public override void Serialize(StreamEncoder Encoder)
		{			
			// Ping is routed with EPST_XGATEWAY; m_Ticks goes out as an 8-byte signed integer.
			Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_XGATEWAY);
			Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_PING);
			
			Encoder.EncodeInt64(m_Ticks);
		}		
		
		public override void Deserialize(StreamDecoder Decoder)
		{
		}
	}
}
