/*
 * Network event carrying a list of game room IDs. Serialize writes the count as a ushort, then
 * each ID as a uint. Deserialize reads the same layout back into m_GameRoomIDList, and
 * GameComponent logs the IDs when the event arrives.
 */
namespace EntityLibrary {
    using System.Collections;
    using Peldevio;
    using Peldevio.IoC;

    public class GameNotifyRoomListEvent : EntityEvent {
    /////////////////////////////////////////////////////////////////////
    // Public
    // Functions
        public GameNotifyRoomListEvent()
        {
        }

        ~GameNotifyRoomListEvent()
        {
        }


        public override void Serialize(StreamEncoder Encoder)
        {
            // The count field is 16 bits wide, so this layout carries at most 65535 IDs.
            Encoder.EncodeUShort((ushort)m_GameRoomIDList.Count);
            foreach (uint _ID in m_GameRoomIDList) {
                Encoder.EncodeUInt(_ID);
            }
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            // Cleared first so that decoding into a reused event replaces the earlier IDs instead
            // of appending to them.
            m_GameRoomIDList.Clear();
            ushort _Count = Decoder.DecodeUShort();
            for (ushort i = 0; i < _Count; ++i) {
                uint _Result = Decoder.DecodeUInt();
                m_GameRoomIDList.Add(_Result);
            }
        }

        public static int GetStaticClassID()
        {
            return (int)ECustomEventID.EEEID_GAME_NOTIFY_ROOM_LIST_EVENT;
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }
    /// Public
    /////////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////////////////////////
    // Public
    // Data Members
        public ArrayList m_GameRoomIDList = new ArrayList();
    /// Public
    /////////////////////////////////////////////////////////////////////
    }
}
