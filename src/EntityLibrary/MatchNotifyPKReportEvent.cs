/*
 * Notification event holding WinnerName and LoserName as two length-prefixed strings;
 * MatchComponent decodes it, logs both names and passes it to its OnPKReportEvent subscribers.
 */
using System;
using System.Text;
using Peldevio;

namespace EntityLibrary
{
    public class MatchNotifyPKReportEvent : EntityEvent
    {
        public MatchNotifyPKReportEvent()
        {
            // Empty defaults keep Serialize from handing null to EncodeString.
            WinnerName = String.Empty;
            LoserName = String.Empty;
        }

        ~MatchNotifyPKReportEvent()
        {

        }

        public string WinnerName { get; set; }
        public string LoserName { get; set; }

        public override void Serialize(StreamEncoder Encoder)
        {
            Encoder.EncodeString(WinnerName);
            Encoder.EncodeString(LoserName);
        }

        public override void Deserialize(StreamDecoder Decoder)
        {
            WinnerName = Decoder.DecodeString();
            LoserName = Decoder.DecodeString();
        }

        public static int GetStaticClassID() { return (int)ECustomEventID.EEEID_MATCH_NOTIFY_P_K_REPORT_EVENT; }
        public override int GetClassID() { return GetStaticClassID(); }
    }

}
