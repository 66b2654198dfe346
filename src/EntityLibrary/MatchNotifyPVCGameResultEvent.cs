/*
 * Notification event carrying a single result byte, to be read as a
 * MatchRequestPVCGameEvent.EResult value.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MatchNotifyPVCGameResultEvent : EntityEvent
    {
        public MatchNotifyPVCGameResultEvent()
        {
            // ER_SUCCESS is the first member of EResult, so the default byte is 0.
            Result = (byte)MatchRequestPVCGameEvent.EResult.ER_SUCCESS;
        }

        ~MatchNotifyPVCGameResultEvent()
        {

        }

        public byte Result { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeByte(Result);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            Result = Decoder.DecodeByte();
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MATCH_NOTIFY_P_V_C_GAME_RESULT_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
