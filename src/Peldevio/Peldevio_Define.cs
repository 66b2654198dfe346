/*
 * Defines the low-level numeric codes of the networking layer: log levels, built-in property
 * kinds, protocol types, gateway message types, entity class ids and account kinds. Several enums
 * start from an explicit base and count up, so member order fixes their values.
 */
namespace Peldevio
{
    public enum ELogLevel
    {
        ELL_DETAIL = 0,
        ELL_LOG,
        ELL_WARNING,
        ELL_ERROR,
        ELL_FATAL,
    }

    /// <summary>
    /// Built-in kinds run 0 to 13 and EPT_CUSTOM_START is 14. Values from 14 up to EPT_MAX at 255
    /// lie past the built-in kinds.
    /// </summary>
    public enum EDefaultProperty
    {
        EPT_BOOL,
        EPT_BYTE,
        EPT_USHORT,
        EPT_SHORT,
        EPT_UINT,
        EPT_INT,
        EPT_UINT64,
        EPT_INT64,
        EPT_FLOAT,
        EPT_STDSTRING,
        EPT_VECTOR3,
        EPT_QUATERNION,
        EPT_VECTOR2,
        EPT_COLORREF,
        EPT_CUSTOM_START,
        EPT_MAX = 255,
    }

    /// <summary>
    /// Counts up from 129: EPT_LOGIN is 130 and EPT_GATEWAY_AGGREGATE_COMPRESSED_PACKET is 136.
    /// EPT_CUSTOM_END is set to 0xFF outside that run.
    /// </summary>
    public enum EProtocolType
    {
        EPT_CUSTOM_BEGINE = 129,
        EPT_LOGIN,
        EPT_LOBBY,
        EPT_GATEWAY,
        EPT_ENTITY,
        EPT_UNIFIED_NETWORK,


        EPT_GATEWAY_AGGREGATE_PACKET,
        EPT_GATEWAY_AGGREGATE_COMPRESSED_PACKET,

        EPT_CUSTOM_END = 0xff
    };

    public enum EGatewayProtocolType
    {
        EGMT_ASKHANDLE = 0,
        EGMT_REPLYHANDLE,
        EGMT_ADDRESSNOTEXISTS,

        EGMT_AUTHENTICATION,
        EGMT_RANDOMKEY,
        EGMT_PUBLICKEY,
        EGMT_CREATE_ACCOUNT_RESULT,

        EGMT_REGISTER_GATEWAY,

        EGMT_SUBSCRIBE,
        EGMT_SUBSCRIBE_OK,
        EGMT_SUBSCRIBE_FAIL,

        EGMT_UNSUBSCRIBE,
        EGMT_UNSUBSCRIBE_OK,
        EGMT_UNSUBSCRIBE_FAIL,
        

        EGMT_SENDMESSAGE,
        EGMT_BROADCAST,
        EGMT_LOGOUTCLIENT,
        EGMT_STRESS_TEST,
        EGMT_VERSION,

        EGMT_REQUEST_PUBLICKEY,
        EGMT_FORWARD,
        EGMT_CONNECTIONLOST,
        
        EGMT_LOGIN,
        EGMT_LOGIN_TOKEN,
        EGMT_CREATE_ACCOUNT,
        EGMT_SERVER_LIST,
        EGMT_CHAR_LIST,
        EGMT_INSTANCE_LIST,
        EGMT_INSTANCE_CROWDED,
        EGMT_SELECT_CHARACTER,
        EGMT_SELECT_INSTANCE,
        EGMT_CREATE_CHARACTER,
        
        EGMT_DELETE_CHARACTER,
        EGMT_RECOVER_CHARACTER,

        EGMT_GET_AVATAR_INFO,
        EGMT_CHARACTER_AVATAR_INFO, // 캐릭터 생성 화면에서 보여지는 정보(아바타, 이름) 및 위치 정보 포함

        EGMT_LOADMAP,

        EGMT_MAX,

        /// <summary>
        /// Ping echo in the gateway space: the same id as the ping request the client sends.
        /// </summary>
        EGMT_PING = 17

    }

    public enum EEntityCLID
    {
        EECLID_ENTITY = 0x0001,
        EECLID_ACTOR_ENTITY = 0x0002,
        EECLID_KYNAPSE_ACTOR_ENTITY = 0x0003, 


        EECLID_CUSTOM_START = 0x000A,
        EECLID_CUSTOM_SERVER_ENTITY_START = 0xF000

    }

    public enum EAccountType
    {
        EAT_NONE = 0,
        EAT_NORMAL,
        EAT_FACEBOOK,
        EAT_OPEN_ID,
        EAT_ALVIRO,
        EAT_MAX,
    }

    
}
