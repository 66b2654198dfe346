namespace ClientComponents
{
    /// <summary>
    /// Index of each client component in Peldevio.Client; GameClient adds them in this order.
    /// </summary>
    public enum EClientComponentID
    {
        ECCID_CHAT = 0,
        ECCID_TOWN = 1,
        ECCID_GAME = 2,
        ECCID_MAIL = 3,
        ECCID_SOCIETY = 4,
        ECCID_RANK = 5,
        ECCID_MATCH = 6,
    }

    /// <summary>
    /// Gateway channel of each component; the server uses the same numbers. None may equal
    /// EGatewayProtocolType.EGMT_PING.
    /// </summary>
    public enum EGatewayChannelID
    {
        EGCID_CHAT = 10,
        EGCID_MAIL = 11,
        EGCID_SOCIETY = 12,
        EGCID_RANK = 13,
        EGCID_TOWN = 14,
        EGCID_GAME = 15,
        EGCID_MATCH = 16,
    }
}
