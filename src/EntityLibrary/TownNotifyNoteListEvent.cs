/*
 * Sends a list of notes, each a byte question number and a string, as a notify event: a ushort
 * count comes first, then each entry's two fields, and Deserialize reads the same layout back.
 */
using System;
using System.Collections;
using Peldevio;

namespace EntityLibrary
{
	public class TownNotifyNoteListEvent : EntityEvent
	{
		public TownNotifyNoteListEvent()
		{
		}

		~TownNotifyNoteListEvent()
		{
			
		}

		public ArrayList m_NoteList = new ArrayList();

		public override void Serialize( StreamEncoder Encoder )
		{
			// The count is cast to ushort, so the list must hold at most 65535 entries for the
			// decoded count to match the entries that follow.
			Encoder.EncodeUShort( (ushort)(m_NoteList.Count) );
			foreach( SNoteData data in m_NoteList )
			{
				Encoder.EncodeByte( data.QuestionNumber );
				Encoder.EncodeString( data.Question );
			}
		}

		public override void Deserialize( StreamDecoder Decoder )
		{
			// Cleared first, so decoding into a reused instance replaces the old entries instead
			// of appending to them.
			m_NoteList.Clear();
			ushort NoteCount = Decoder.DecodeUShort();
			for ( ushort i = 0; i < NoteCount; i++ )
			{
				SNoteData data = new SNoteData();
				data.QuestionNumber = Decoder.DecodeByte();
				data.Question = Decoder.DecodeString();
				m_NoteList.Add( data );
			}
		}

		public static int GetStaticClassID()
		{
			return (int)ECustomEventID.EEEID_TOWN_NOTIFY_NOTE_LIST_EVENT;
		}

		public override int GetClassID()
		{
			return GetStaticClassID();
		}

		
	}
}
