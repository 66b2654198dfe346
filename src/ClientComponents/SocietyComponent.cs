/*
 * Keeps a client-side copy of the player's social relations in step with entities the server
 * creates, updates and destroys, and sends social requests back by triggering events on the
 * society player entity. OnInit hooks the same create, update, destroy and event handlers onto
 * this component's framework and onto the TownComponent's framework. The handlers fill the player
 * fields and a map of relation entities keyed by target ID, then raise the public notifications.
 * Request methods do nothing until the society player entity exists. Player IDs are converted
 * between one 64-bit value and four 16-bit sections for display and console input.
 */
using Peldevio;
using Peldevio.Gateway;

using EntityLibrary;

namespace ClientComponents
{
	public class SocietyComponent : IClientComponent
	{
		public SocietyComponent()
		{
			
		}
		
		/// <summary>
		/// Raised by the search reply handler with the server's result list, even when that list is
		/// empty.
		/// </summary>
		public delegate void OnSocietyDataHandler(System.Collections.Generic.List<SSocietyData> SDataList);
		public event OnSocietyDataHandler OnNotifySearchPlayer;

		public delegate void OnSocietyHandler();
		/// <summary>
		/// Raised after a SocietyEntity is created, updated or destroyed; changes to the random
		/// list never raise it.
		/// </summary>
		public event OnSocietyHandler OnNotifySocietyEntityChange;

		public delegate void OnSocietyErrorHandler(ESocietyErrorType eType);
		/// <summary>
		/// Receives the error type cast straight from the server value, so values outside the known
		/// cases are passed on too.
		/// </summary>
		public event OnSocietyErrorHandler OnNotifySocietyError;

		public delegate void OnEventHandler(EntityEvent Evt);
		public event OnEventHandler OnNotifyBindSNSResultEvent;
		
		/// <summary>
		/// The town framework is hooked as well because TownPlayerEntity, whose name, level and
		/// scholarship are copied into the society player, arrives through it. If TownComponent is
		/// missing, an error is logged and only this component's own framework is hooked.
		/// </summary>
		public override void OnInit()
		{
			// 订阅Entity创建、销毁、更新和事件消息
			GetFramework().OnEntityCreate += OnEntityCreate;
			GetFramework().OnEntityDestroy += OnEntityDestroy;
			GetFramework().OnEntityUpdate += OnEntityUpdate;
			GetFramework().OnReceiveEvent += OnReceiveEvent;
			// 获取TownComponent
			TownComponent TwnComp = TargetClient.GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
			if (TwnComp == null)
			{
				PeldevioDebug.Error(LOG_SCOPE, "TownComponent is null");
				return;
			}			
			TwnComp.GetFramework().OnEntityCreate += OnEntityCreate;
			TwnComp.GetFramework().OnEntityDestroy += OnEntityDestroy;
			TwnComp.GetFramework().OnEntityUpdate += OnEntityUpdate;
			TwnComp.GetFramework().OnReceiveEvent += OnReceiveEvent;
		}
		
		/// <summary>
		/// Resets all cached state, so lookups return null and every list is empty until the
		/// entities are created again.
		/// </summary>
		public override void OnRelease()
		{
			m_SocietyPlayerEntity = null;
			m_TownPlayerEntity = null;
			m_SocietyMap.Clear();
			m_RandomSocietyMap.Clear();
		}
		
		public override void OnUpdate()
		{
			
		}
		
		public override ushort GetGatewayChannelID() { return (ushort)EGatewayChannelID.EGCID_SOCIETY; }
		public override int GetComponentID() { return (int)EClientComponentID.ECCID_SOCIETY; }
		
		/// <summary>
		/// Null before the society player entity is created and again after it is destroyed or the
		/// component is released.
		/// </summary>
		public override Entity GetPlayerEntity() { return m_SocietyPlayerEntity; } 
		
		/// <summary>
		/// Console commands take the form "society &lt;verb&gt; ...". Verbs that take an ID need
		/// four section numbers, and respond needs "true" or "false" after them. ushort.Parse and
		/// bool.Parse throw on text they cannot read, and ushort.Parse also throws for numbers
		/// above 65535.
		/// </summary>
		public override void OnCommand(string[] CmdStringArray)
		{
			if (CmdStringArray.Length < 2)
			{
				return;
			}
			if (CmdStringArray[0] != "society")
			{
				return;
			}
			if (CmdStringArray[1] == "playerinfo")
			{
				DumpEntity(m_SocietyPlayerEntity);
			}
			else if (CmdStringArray[1] == "invite")
			{
				if (CmdStringArray.Length < 6)
				{
					return;
				}
				ushort SID1 = ushort.Parse(CmdStringArray[2]);
				ushort SID2 = ushort.Parse(CmdStringArray[3]);
				ushort SID3 = ushort.Parse(CmdStringArray[4]);
				ushort SID4 = ushort.Parse(CmdStringArray[5]);
				InviteFriend(SID1, SID2, SID3, SID4);
			}
			else if (CmdStringArray[1] == "myid")
			{
				if (m_SocietyPlayerEntity == null)
				{
					PeldevioDebug.Log(LOG_SCOPE, "SocietyPlayerEntity is null");
					return;
				}
				// Sections are printed high to low, five digits each, so ID 0x0001000200030004
				// shows as [00001-00002-00003-00004].
				System.Collections.Generic.List<ushort> IDList = GetSectionID(m_SocietyPlayerEntity.ID.GetID());
				PeldevioDebug.Log(LOG_SCOPE, "My ID:[" + IDList[0].ToString("D5") + "-" + IDList[1].ToString("D5") + "-" + IDList[2].ToString("D5") + "-" + IDList[3].ToString("D5") + "].");
			}
			else if (CmdStringArray[1] == "respond")
			{
				if (CmdStringArray.Length < 7)
				{
					return;
				}
				ushort SID1 = ushort.Parse(CmdStringArray[2]);
				ushort SID2 = ushort.Parse(CmdStringArray[3]);
				ushort SID3 = ushort.Parse(CmdStringArray[4]);
				ushort SID4 = ushort.Parse(CmdStringArray[5]);
				bool bAgree = bool.Parse(CmdStringArray[6]);
				RespondFriend(SID1, SID2, SID3, SID4, bAgree);
			}
			else if (CmdStringArray[1] == "remove")
			{
				if (CmdStringArray.Length < 6)
				{
					return;
				}
				ushort SID1 = ushort.Parse(CmdStringArray[2]);
				ushort SID2 = ushort.Parse(CmdStringArray[3]);
				ushort SID3 = ushort.Parse(CmdStringArray[4]);
				ushort SID4 = ushort.Parse(CmdStringArray[5]);
				RemoveFriend(SID1, SID2, SID3, SID4);
			}
			else if (CmdStringArray[1] == "list")
			{
				foreach (SocietyEntity Soc in GetFriendSocietyEntity())
				{
					PeldevioDebug.Log(LOG_SCOPE, "Friend List");
					System.Collections.Generic.List<ushort> IDList = GetSectionID(Soc.TargetID);
					PeldevioDebug.Log(Soc.TargetName, "ID:[" + IDList[0].ToString("D5") + "-" + IDList[1].ToString("D5") + "-" + IDList[2].ToString("D5") + "-" + IDList[3].ToString("D5") + "].");
					PeldevioDebug.Log(Soc.TargetName, "Level:[" + Soc.PlayerLevel + "] School[" + Soc.Scholarship + "] Online[" + Soc.Online + "].");
				}
			}
			else if (CmdStringArray[1] == "giftlist")
			{
				foreach (SocietyEntity Soc in GetCanGiftSocietyEntity())
				{
					PeldevioDebug.Log(LOG_SCOPE, "Gift List");
					System.Collections.Generic.List<ushort> IDList = GetSectionID(Soc.TargetID);
					PeldevioDebug.Log(Soc.TargetName, "ID:[" + IDList[0].ToString("D5") + "-" + IDList[1].ToString("D5") + "-" + IDList[2].ToString("D5") + "-" + IDList[3].ToString("D5") + "].");
					PeldevioDebug.Log(Soc.TargetName, "Level:[" + Soc.PlayerLevel + "] School[" + Soc.Scholarship + "] Online[" + Soc.Online + "].");
				}
			}
			else if (CmdStringArray[1] == "waitlist")
			{
				foreach (SocietyEntity Soc in GetWaitAgreeSocietyEntity())
				{
					PeldevioDebug.Log(LOG_SCOPE, "wait List");
					System.Collections.Generic.List<ushort> IDList = GetSectionID(Soc.TargetID);
					PeldevioDebug.Log(Soc.TargetName, "ID:[" + IDList[0].ToString("D5") + "-" + IDList[1].ToString("D5") + "-" + IDList[2].ToString("D5") + "-" + IDList[3].ToString("D5") + "].");
					PeldevioDebug.Log(Soc.TargetName, "Level:[" + Soc.PlayerLevel + "] School[" + Soc.Scholarship + "] Online[" + Soc.Online + "].");
				}
			}
			else if (CmdStringArray[1] == "search")
			{
				if (CmdStringArray.Length < 6)
				{
					return;
				}
				ushort SID1 = ushort.Parse(CmdStringArray[2]);
				ushort SID2 = ushort.Parse(CmdStringArray[3]);
				ushort SID3 = ushort.Parse(CmdStringArray[4]);
				ushort SID4 = ushort.Parse(CmdStringArray[5]);
				SearchPlayer(SID1, SID2, SID3, SID4);
			}
			else if (CmdStringArray[1] == "bindsns")
			{
				// The request only goes out once the society player entity exists; otherwise
				// BindSNS logs a warning and returns.
				BindSNS("YOUR_SNS_ACCESS_TOKEN");
			}
		}
		
		// 功能函数
		void DumpEntity(Peldevio.Entity Ent)
		{
			if (Ent == null)
			{
				return;
			}
			// A null entity is skipped; otherwise the class and ID are logged, followed by one
			// line per property.
			PeldevioDebug.Log(Ent.GetType().ToString(), "ClassID = " + Ent.GetClassID() + ", EntityID = " + Ent.ID.GetID());
			PropertyList PropList = Ent.GetPropertyList();
			for (int PropIndex = 0; PropIndex < PropList.GetPropertyCount(); PropIndex++)
			{
				PropertyDetail Property = PropList.GetPropertyDetail(PropIndex);
				PeldevioDebug.Log(LOG_SCOPE, "[" + Property.Name + "] = " + Property.GetValueAsString(Ent));
			}
		}
		
		// 消息处理
		void OnEntityCreate(Peldevio.Entity Ent)
		{
			// SocietyPlayerEntity and TownPlayerEntity can arrive in either order; both branches
			// call UpdatePlayerEntity, and it copies only once both are present.
			if (Ent.GetClassID() == SocietyPlayerEntity.GetStaticClassID())
			{
				m_SocietyPlayerEntity = Ent.CastTo<SocietyPlayerEntity>();
				PeldevioDebug.Log(LOG_SCOPE, "SocietyPlayerEntity Create ID [" + m_SocietyPlayerEntity.ID.GetID() + "].");
				UpdatePlayerEntity();
			}
			else if (Ent.GetClassID() == SocietyEntity.GetStaticClassID())
			{
				SocietyEntity Soc = Ent.CastTo<SocietyEntity>();
				PeldevioDebug.Log(LOG_SCOPE, "SocietyEntity Create TargetID = " + Soc.TargetID + " state " + Soc.State + ".");
				// The key is TargetID, so a second entity for the same target replaces the first.
				m_SocietyMap[Soc.TargetID] = Soc;
				if (Soc.State == (int)ESocietyEntityState.ESES_SEND_INVITE)
				{
					PeldevioDebug.Log(LOG_SCOPE, "Invite PlayerID[" + Soc.TargetID + "].");
				}
				else if (Soc.State == (int)ESocietyEntityState.ESES_WAIT_AGREE)
				{
					PeldevioDebug.Log(LOG_SCOPE, "PlayerID[" + Soc.TargetID + "] wait your respond.");
				}
				else if (Soc.State == (int)ESocietyEntityState.ESES_APPROVE)
				{
					PeldevioDebug.Log(LOG_SCOPE, "Friend PlayerID[" + Soc.TargetID + "].");
				}
				if (OnNotifySocietyEntityChange != null)
				{
					OnNotifySocietyEntityChange();
				}
			}
			else if (Ent.GetClassID() == TownPlayerEntity.GetStaticClassID())
			{
				m_TownPlayerEntity = Ent.CastTo<TownPlayerEntity>();
				UpdatePlayerEntity();
			}
		}
		
		void OnEntityUpdate(Peldevio.Entity Ent)
		{
			if (Ent.GetClassID() == SocietyEntity.GetStaticClassID())
			{
				// The map entry is not rewritten here; listeners are only told that something
				// changed.
				SocietyEntity Soc = Ent.CastTo<SocietyEntity>();
				PeldevioDebug.Log(LOG_SCOPE, "SocietyEntity Update TargetID = " + Soc.TargetID + " state " + Soc.State + ".");
				if (OnNotifySocietyEntityChange != null)
				{
					OnNotifySocietyEntityChange();
				}
			}
			else if (Ent.GetClassID() == TownPlayerEntity.GetStaticClassID())
			{
				UpdatePlayerEntity();
			}
		}
		
		void OnEntityDestroy(Peldevio.Entity Ent)
		{
			// Only the society player and relation entities are handled here. Destroying a
			// relation removes it by TargetID before listeners are told.
			if (Ent.GetClassID() == SocietyPlayerEntity.GetStaticClassID())
			{
				m_SocietyPlayerEntity = null;
				PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
			}
			else if (Ent.GetClassID() == SocietyEntity.GetStaticClassID())
			{
				SocietyEntity Soc = Ent.CastTo<SocietyEntity>();
				PeldevioDebug.Log(LOG_SCOPE, "SocietyEntity Destroy TargetID = " + Soc.TargetID + " state " + Soc.State + ".");
				m_SocietyMap.Remove(Soc.TargetID);
				if (OnNotifySocietyEntityChange != null)
				{
					OnNotifySocietyEntityChange();
				}
			}
		}
		
		void OnReceiveEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
			// Dispatches by event class ID; IDs not listed here are ignored.
			switch ((ECustomEventID)Evt.GetClassID())
			{
				case ECustomEventID.EEEID_SOCIETY_NOTIFY_RANDOM_FRIEND_EVENT:
					{
						_OnNotifyRandomFriendEvent(Ent, Evt);
					}
					break;
				case ECustomEventID.EEEID_SOCIETY_NOTIFY_SEARCH_EVENT:
					{
						_OnNotifySearchEvent(Ent, Evt);
					}
					break;
				case ECustomEventID.EEEID_SOCIETY_NOTIFY_ERROR_EVENT:
					{
						_OnNotifyErrorEvent(Ent, Evt);
					}
					break;
				case ECustomEventID.EEEID_SOCIETY_NOTIFY_BIND_S_N_S_RESULT_EVENT:
					{
						_OnNotifyBindSNSResultEvent(Ent, Evt);
					}
					break;
				default:
					{
						
					}
				break;
			}
		}
		
		////////////////////////////////////// api ///////////////////////////////////////////////////
		
		public SocietyEntity GetSocietyEntity(ulong EID)
		{
			// Looks only in the server-backed map, so random-friend entries are never found here.
			if (m_SocietyMap.ContainsKey(EID))
			{
				return m_SocietyMap[EID];
			}
			return null;
		}
		
		/// <summary>
		/// The current time is taken as seconds since 1970-01-01 in UTC, and compared with
		/// GiftTime. A friend is listed only while GiftTime is still earlier than
		/// that moment.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SocietyEntity> GetCanGiftSocietyEntity()
		{
			System.DateTime _Ori = new System.DateTime(1970, 1, 1);
			System.TimeSpan _Dur = System.DateTime.UtcNow - _Ori;
			ulong _Now = (ulong)_Dur.TotalSeconds;
			
			// The iteration is lazy and reads m_SocietyMap directly. If an entity callback adds or
			// removes an entry while a caller is still enumerating, Dictionary throws
			// InvalidOperationException.
			foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
			{
				// Only approved friends can receive gifts; pending and invited entries are
				// skipped.
				if (_Pair.Value.State != (int)ESocietyEntityState.ESES_APPROVE)	continue;
				if (_Pair.Value.GiftTime < _Now)
				{
					yield return _Pair.Value;
				}
			}
		}
		
		public System.Collections.Generic.IEnumerable<SocietyEntity> GetWaitAgreeSocietyEntity()
		{
			foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
			{
				if (_Pair.Value.State == (int)ESocietyEntityState.ESES_WAIT_AGREE)
				{
					yield return _Pair.Value;
				}
			}
		}

		/// <summary>
		/// Yields approved friends first, then every entry of the random list. FriendCount counts
		/// only the approved ones, so the two counts differ while random entries exist.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SocietyEntity> GetFriendSocietyEntity()
		{
			foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
			{
				if (_Pair.Value.State == (int)ESocietyEntityState.ESES_APPROVE)
				{
					yield return _Pair.Value;
				}
			}
			foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_RandomSocietyMap)
			{
				yield return _Pair.Value;
			}
		}
		
		/// <summary>
		/// Selects the ordering used by the sorted friend enumeration.
		/// </summary>
		public enum ESortType
		{
			EST_DEFAULT = 0,
			EST_LEVEL = 1,
			EST_ONLINE = 2
		}
		
		/// <summary>
		/// Unlike the overload without arguments, this one never includes random-list entries. The
		/// default order is the map's enumeration order, and bDesc has no effect on it.
		/// </summary>
		public System.Collections.Generic.IEnumerable<SocietyEntity> GetFriendSocietyEntity(ESortType Sort, bool bDesc)
		{
			if (Sort == ESortType.EST_DEFAULT)
			{
				foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
				{
					if (_Pair.Value.State == (int)ESocietyEntityState.ESES_APPROVE)
					{
						yield return _Pair.Value;
					}
				}
			}
			else
			{
				System.Collections.Generic.List<SocietyEntity> _EntList = new System.Collections.Generic.List<SocietyEntity>();
				foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
				{
					if (_Pair.Value.State == (int)ESocietyEntityState.ESES_APPROVE)
					{
						_EntList.Add(_Pair.Value);
					}
				}
				
				if (Sort == ESortType.EST_LEVEL)
				{
					// Ascending by level. List.Sort is not stable, so friends with the same level
					// can come out in any order.
					_EntList.Sort(delegate(SocietyEntity Ent1, SocietyEntity Ent2)
						{
							return System.Collections.Generic.Comparer<ushort>.Default.Compare(Ent1.PlayerLevel, Ent2.PlayerLevel);
						}
					);
				}
				else if (Sort == ESortType.EST_ONLINE)
				{
					// Comparer<bool> puts false before true, so ascending order lists offline
					// friends first, ordered by earlier LogoutTime, and then online friends. Two
					// online friends compare equal.
					_EntList.Sort(delegate(SocietyEntity Ent1, SocietyEntity Ent2)
						{
							if (!Ent1.Online && !Ent2.Online)
							{
								return System.Collections.Generic.Comparer<ulong>.Default.Compare(Ent1.LogoutTime, Ent2.LogoutTime);
							}
							return System.Collections.Generic.Comparer<bool>.Default.Compare(Ent1.Online, Ent2.Online);
						}
					);
				}
				if (bDesc)
				{
					// Reversing after an ascending sort gives descending order; for EST_ONLINE
					// that puts online friends first.
					_EntList.Reverse();
				}
				foreach (SocietyEntity _LEnt in _EntList)
				{
					yield return _LEnt;
				}
			}
		}
		public int FriendCount
		{
			get
			{
				int _Res = 0;
				foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
				{
					if (_Pair.Value.State == (int)ESocietyEntityState.ESES_APPROVE)
					{
						_Res++;
					}
				}
				return _Res;
			}
		}
		
		/// <summary>
		/// Counts approved friends whose New flag is set.
		/// </summary>
		public int NewFriendCount
		{
			get
			{
				int _Res = 0;
				foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
				{
					if (_Pair.Value.State != (int)ESocietyEntityState.ESES_APPROVE)	continue;
					if (_Pair.Value.New)
					{
						_Res++;
					}
				}
				return _Res;
			}
		}
		
		/// <summary>
		/// Counts entries that are waiting for this player's answer.
		/// </summary>
		public int WaitAgreedCount
		{
			get
			{
				int _Res = 0;
				foreach (System.Collections.Generic.KeyValuePair<ulong, SocietyEntity> _Pair in m_SocietyMap)
				{
					if (_Pair.Value.State == (int)ESocietyEntityState.ESES_WAIT_AGREE)
					{
						_Res++;
					}
				}
				return _Res;
			}
		}

		/// <summary>
		/// 邀请玩家
		/// </summary>
		public void InviteFriend(ulong InviteID)
		{
			// Any existing entry for the target blocks a new invite, whatever its state.
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			
			if (GetSocietyEntity(InviteID) != null)
			{
				return;
			}
			
			PeldevioDebug.Log(LOG_SCOPE, "Invite TargetID[" + InviteID + "].");
			SocietyRequestInviteEvent Evt = new SocietyRequestInviteEvent();
			Evt.InviteeID = InviteID;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		/// <summary>
		/// The four sections are packed high to low, so InviteFriend(1,2,3,4) invites ID
		/// 0x0001000200030004.
		/// </summary>
		public void InviteFriend(ushort SID1, ushort SID2, ushort SID3, ushort SID4)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			ulong ID = CombineSectionID(SID1, SID2, SID3, SID4);
			InviteFriend(ID);
		}
		
		/// <summary>
		/// Only an entry in the wait-agree state can be answered. The target is sent as HostID, and
		/// either agreeing or declining goes through the same event.
		/// </summary>
		public void RespondFriend(ulong TargetID, bool bAgree)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			
			SocietyEntity Soc = GetSocietyEntity(TargetID);
			if (Soc == null)
			{
				return;
			}
			
			if (Soc.State != (int)ESocietyEntityState.ESES_WAIT_AGREE)
			{
				return;
			}
			
			PeldevioDebug.Log(LOG_SCOPE, "Respond TargetID[" + TargetID + "].");
			SocietyRequestAgreeEvent Evt = new SocietyRequestAgreeEvent();
			Evt.HostID = TargetID;
			Evt.Agree = bAgree;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		public void RespondFriend(ushort SID1, ushort SID2, ushort SID3, ushort SID4, bool bAgree)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			ulong ID = CombineSectionID(SID1, SID2, SID3, SID4);
			RespondFriend(ID, bAgree);
		}
		
		public void RemoveFriend(ushort SID1, ushort SID2, ushort SID3, ushort SID4)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			ulong ID = CombineSectionID(SID1, SID2, SID3, SID4);
			RemoveFriend(ID);
		}
		
		/// <summary>
		/// The target must be in the server-backed map, so random-list entries cannot be removed
		/// this way.
		/// </summary>
		public void RemoveFriend(ulong TargetID)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			
			SocietyEntity Soc = GetSocietyEntity(TargetID);
			if (Soc == null)
			{
				return;
			}
			
			PeldevioDebug.Log(LOG_SCOPE, "Remove TargetID[" + TargetID + "].");
			SocietyRequestRemoveEvent Evt = new SocietyRequestRemoveEvent();
			Evt.TargetID = TargetID;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		public void SearchPlayer(ushort SID1, ushort SID2, ushort SID3, ushort SID4)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			ulong ID = CombineSectionID(SID1, SID2, SID3, SID4);
			SearchPlayer(ID);
		}
		
		/// <summary>
		/// There is no local lookup; the reply arrives later through _OnNotifySearchEvent and is
		/// passed on to OnNotifySearchPlayer.
		/// </summary>
		public void SearchPlayer(ulong TargetID)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			PeldevioDebug.Log(LOG_SCOPE, "SearchPlayer TargetID[" + TargetID + "].");
			SocietyRequestSearchEvent Evt = new SocietyRequestSearchEvent();
			Evt.SearchID = TargetID;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		/// <summary>
		/// No local check of the gift list or GiftTime is made before the request is sent.
		/// </summary>
		public void SendGift(ulong TargetID, byte byGiftID)
		{
			if (m_SocietyPlayerEntity == null)
			{
				return;
			}
			PeldevioDebug.Log(LOG_SCOPE, "SendGift TargetID[" + TargetID + "].");
			SocietyRequestGiftEvent Evt = new SocietyRequestGiftEvent();
			Evt.FriendID = TargetID;
			Evt.GiftID = byGiftID;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		/// <summary>
		/// BitConverter uses the machine's byte order. On a little-endian machine, ID
		/// 0x0001000200030004 becomes the bytes 04 00 03 00 02 00 01 00. That reads as [4,3,2,1],
		/// and the reverse turns it into [1,2,3,4], highest section first.
		/// </summary>
		public System.Collections.Generic.List<ushort> GetSectionID(ulong ID)
		{
			System.Collections.Generic.List<ushort> SecList = new System.Collections.Generic.List<ushort>();
			byte[] Bytes = System.BitConverter.GetBytes(ID);
			for (int i = 0; i < Bytes.Length; i += 2)
			{
				SecList.Add(System.BitConverter.ToUInt16(Bytes, i));
			}
			SecList.Reverse();
			return SecList;
		}

		/// <summary>
		/// An empty list gives 0. Each later section shifts the earlier ones up 16 bits, so only
		/// the last four sections survive in the 64-bit result.
		/// </summary>
		public ulong CombineSectionID(System.Collections.Generic.List<ushort> SecList)
		{
			if (SecList.Count == 0)
			{
				return 0;
			}
			ulong ID = SecList[0];
			for (int i = 1; i < SecList.Count; i++)
			{
				ID <<= 16;
				ID |= SecList[i];
			}
			return ID;
		}
		
		/// <summary>
		/// Packs the sections high to low, which is the inverse of GetSectionID: (1,2,3,4) gives
		/// 0x0001000200030004.
		/// </summary>
		public ulong CombineSectionID(ushort SID1, ushort SID2, ushort SID3, ushort SID4)
		{
			ulong ID = SID1;
			ID <<= 16;
			ID |= SID2;
			ID <<= 16;
			ID |= SID3;
			ID <<= 16;
			ID |= SID4;
			return ID;
		}

		public void BindSNS(string Token)
		{
			if (m_SocietyPlayerEntity == null)
			{
				PeldevioDebug.Warning(LOG_SCOPE, "BindSNS: SocietyPlayerEntity is NULL.");
				return;
			}
			// The result comes back through _OnNotifyBindSNSResultEvent.
			SocietyRequestBindSNSEvent Evt = new SocietyRequestBindSNSEvent();
			Evt.Token = Token;
			m_SocietyPlayerEntity.TriggerEvent(Evt);
		}
		
		////////////////////////////// Event Handle Function ////////////////////////////
		void _OnNotifyRandomFriendEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
			SocietyNotifyRandomFriendEvent _Evt = Evt.CastTo<SocietyNotifyRandomFriendEvent>();
			if (_Evt == null)
			{
				return;
			}
			// An empty notification keeps the previous random list; a non-empty one replaces it
			// completely.
			if (_Evt.m_SocietyList.Count > 0)
			{
				m_RandomSocietyMap.Clear();
				for (int _Index = 0; _Index < _Evt.m_SocietyList.Count; _Index++)
				{
					// These entities are built locally and marked ESES_RANDOM. They live only in
					// m_RandomSocietyMap and do not raise OnNotifySocietyEntityChange.
					SocietyEntity Soc = new SocietyEntity();
					Soc.State = (byte)ESocietyEntityState.ESES_RANDOM;
					Soc.TargetID = _Evt.m_SocietyList[_Index].m_unTargetID;
					Soc.TargetName = _Evt.m_SocietyList[_Index].m_strName;
					Soc.PlayerLevel = _Evt.m_SocietyList[_Index].m_usLevel;
					Soc.Scholarship = _Evt.m_SocietyList[_Index].m_usScholarship;
					Soc.Online = _Evt.m_SocietyList[_Index].m_bOnline;
					Soc.LogoutTime = _Evt.m_SocietyList[_Index].m_logoutTime;

					m_RandomSocietyMap[Soc.TargetID] = Soc;
				}
			}
		}
		
		void _OnNotifySearchEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
			SocietyNotifySearchEvent _Evt = Evt.CastTo<SocietyNotifySearchEvent>();
			if (_Evt == null)
			{
				return;
			}
			if (_Evt.m_SocietyList.Count == 0)
			{
				PeldevioDebug.Log(LOG_SCOPE, "_OnNotifySearchEvent Player Not Found");
			}
			else
			{
				// The log names only the first result.
				PeldevioDebug.Log(LOG_SCOPE, "_OnNotifySearchEvent receive search Player[" + _Evt.m_SocietyList[0].m_unTargetID + "] data.");
			}
			if (OnNotifySearchPlayer != null)
			{
				OnNotifySearchPlayer(_Evt.m_SocietyList);
			}
		}
		
		void _OnNotifyErrorEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
			SocietyNotifyErrorEvent _Evt = Evt.CastTo<SocietyNotifyErrorEvent>();
			if (_Evt == null)
			{
				return;
			}
			// Known error types are logged by name and anything else as unknown, but every error
			// is still forwarded to listeners.
			switch ((ESocietyErrorType)_Evt.ErrorType)
			{
			case ESocietyErrorType.ESET_FRIEND_FULL:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyErrorEvent Friend is full");
				}
				break;
			case ESocietyErrorType.ESET_INVITEE_FRIEND_FULL:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyErrorEvent Invitee friend is full");
				}
				break;
			case ESocietyErrorType.ESET_PLAYER_NOT_FOUND:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyErrorEvent player not found");
				}
				break;
			default:
				{
					PeldevioDebug.Log(LOG_SCOPE, "_OnNotifyErrorEvent Unknown Error");
				}
				break;
			}
			if (OnNotifySocietyError != null)
			{
				OnNotifySocietyError((ESocietyErrorType)_Evt.ErrorType);
			}
		}
		
		void _OnNotifyBindSNSResultEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
			SocietyNotifyBindSNSResultEvent _Evt = Evt.CastTo<SocietyNotifyBindSNSResultEvent>();
			if (_Evt == null)
			{
				return;
			}
			// Logs the result, then passes the whole event on to listeners.
			PeldevioDebug.Detail("BindSNS", "Result[" + ((EBindSNSResult)_Evt.Result).ToString() + "].");
			if (OnNotifyBindSNSResultEvent != null)
			{
				OnNotifyBindSNSResultEvent(_Evt);
			}
		}

		// 功能函数
		void UpdatePlayerEntity()
		{
			// Runs on each TownPlayerEntity create and update, so the society player's name, level
			// and scholarship follow the town values once both entities exist.
			if (m_TownPlayerEntity == null || m_SocietyPlayerEntity == null)
			{
				return;
			}
			m_SocietyPlayerEntity.Name = m_TownPlayerEntity.PlayerName;
			m_SocietyPlayerEntity.Level = m_TownPlayerEntity.Level;
			m_SocietyPlayerEntity.Scholarship = m_TownPlayerEntity.Scholarship;
			m_SocietyPlayerEntity.MakeClean();
		}
		
		// 数据
		SocietyPlayerEntity			m_SocietyPlayerEntity = null;
		/// <summary>
		/// Comes from TownComponent's framework and is used only as the source for
		/// UpdatePlayerEntity.
		/// </summary>
		TownPlayerEntity			m_TownPlayerEntity = null;
		/// <summary>
		/// Relations pushed by the server, keyed by TargetID; entries are added on create and
		/// removed on destroy.
		/// </summary>
		System.Collections.Generic.Dictionary<ulong, SocietyEntity>			m_SocietyMap = new System.Collections.Generic.Dictionary<ulong, SocietyEntity>();
		/// <summary>
		/// Random-friend suggestions keyed by TargetID, kept apart from the server-backed
		/// relations.
		/// </summary>
		System.Collections.Generic.Dictionary<ulong, SocietyEntity>			m_RandomSocietyMap = new System.Collections.Generic.Dictionary<ulong, SocietyEntity>();

		const string LOG_SCOPE = "SocietyComponent";
	}
}
