namespace Peldevio
{
    /// <summary>
    /// The first byte of every message: the protocol space, one of the EProtocolType values.
    /// </summary>
    public enum EProtocolSpaceType
    {
        EPST_GATEWAY_LOGIN = EProtocolType.EPT_LOGIN,
        EPST_GATEWAY_LOBBY = EProtocolType.EPT_LOBBY,
        EPST_XGATEWAY = EProtocolType.EPT_GATEWAY,
    }

    /// <summary>
    /// The space of the login messages the client sends.
    /// </summary>
    public enum ENetMsg
    {
        ENM_WORLD = EProtocolType.EPT_LOGIN,
    }

    /// <summary>
    /// Login messages the client sends; the ids are those of EGatewayProtocolType.
    /// </summary>
    public enum EWorldNetMsg
    {
        EWNM_SEND_VERSION = EGatewayProtocolType.EGMT_VERSION,
        EWNM_PLAYER_LOGIN_REQUEST = EGatewayProtocolType.EGMT_LOGIN,
        EWNM_CREATE_ACCOUNT_REQUEST = EGatewayProtocolType.EGMT_CREATE_ACCOUNT,
    }
}
