/*
 * Request event with no payload, triggered by GameComponent.RequestGameList to ask for the room
 * list. Serialize and Deserialize write and read nothing, so the class ID alone identifies the
 * request.
 */
namespace EntityLibrary {
    using Peldevio;
    using Peldevio.IoC;

    public class GameRequestRoomListEvent : EntityEvent {
    /////////////////////////////////////////////////////////////////////
    // Public
    // Functions
        public GameRequestRoomListEvent()
        {
        }

        ~GameRequestRoomListEvent()
        {
        }


        public override void Serialize(StreamEncoder Encoder)
        {
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }

        public static int GetStaticClassID()
        {
            return (int)ECustomEventID.EEEID_GAME_REQUEST_ROOM_LIST_EVENT;
        }

        public override int GetClassID()
        {
            return GetStaticClassID();
        }
    /// Public
    /////////////////////////////////////////////////////////////////////
    }
}
