/*
 * Payload-free request event triggered by MatchComponent.PlayPVCGame; its EResult enum supplies
 * the byte codes carried by MatchNotifyPVCGameResultEvent, with ER_SUCCESS as 0.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MatchRequestPVCGameEvent : EntityEvent
    {
        public enum EResult
        {
            ER_SUCCESS,
            ER_INVALID_STATE,
            ER_GAME_NOT_READY,
        }

        public MatchRequestPVCGameEvent()
        {
        }

        ~MatchRequestPVCGameEvent()
        {

        }

        public override void Serialize(StreamEncoder Encoder)
        {
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MATCH_REQUEST_P_V_C_GAME_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
