/*
 * Request event with no payload: its class ID alone asks for a PK report, and
 * MatchComponent.RequestPKReport triggers it through the local player entity.
 */
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MatchRequestPKReportEvent : EntityEvent
    {
        public MatchRequestPKReportEvent()
        {

        }

        ~MatchRequestPKReportEvent()
        {

        }

        public override void Serialize(StreamEncoder Encoder)
        {
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MATCH_REQUEST_P_K_REPORT_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }
}
