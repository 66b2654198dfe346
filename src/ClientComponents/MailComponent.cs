/*
 * Keeps the client's view of one player's mail and gifts in step with entities the framework
 * creates, updates and destroys, and turns user actions into request events sent through the
 * player entity. OnInit hooks the framework callbacks. OnEntityCreate and OnEntityDestroy record
 * the MailPlayerEntity and add or drop MailEntity and MailGiftEntity objects in two maps keyed by
 * entity ID, then raise OnNotifyMailChange or OnNotifyGiftChange. The request methods and the
 * debug command handler OnCommand need m_PlayerEntity, which is set only between the player
 * entity's create and destroy; without it they return or do nothing. OnRelease drops the player
 * reference and empties both maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ClientComponents
{
	public class MailComponent : Peldevio.IClientComponent
	{
		#region [Log]
		public MailComponent()
		{
		}
		/// <summary>
		/// Scope tag for most debug logs here; the "read" and "gift" commands log under the entity
		/// ID or a count label instead.
		/// </summary>
		private const string LOG_SCOPE = "Mail";

		#endregion

		#region implement

		public override void OnInit()
		{
			// All four framework callbacks go to the private handlers below; only create, update
			// and destroy carry logic, and OnReceiveEvent is empty.
			GetFramework().OnEntityCreate += OnEntityCreate;
			GetFramework().OnEntityDestroy += OnEntityDestroy;
			GetFramework().OnEntityUpdate += OnEntityUpdate;
			GetFramework().OnReceiveEvent += OnReceiveEvent;
		}

		public override void OnRelease()
		{
			// With the player cleared, every request method and player-dependent command does
			// nothing until a new MailPlayerEntity is created.
			m_PlayerEntity = null;
			m_MailEntityMap.Clear();
			m_GiftEntityMap.Clear();

			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
		}

		public override void OnUpdate()
		{
		}
		#endregion

		#region command
		/// <summary>
		/// Debug console entry: CmdStringArray[0] must be "mail" and [1] picks the action. Extra
		/// words are parsed with ulong.Parse or ushort.Parse, which throw FormatException or
		/// OverflowException on bad text such as "mail getmail abc". A subcommand given too few
		/// words matches no branch and does nothing.
		/// </summary>
		public override void OnCommand(string[] CmdStringArray)
		{
			if (CmdStringArray.Length < 2) return;

			if ("mail" != CmdStringArray[0]) return;

			if ("unread" == CmdStringArray[1])
			{
				// 检查是否有未讀信件
				if (m_PlayerEntity != null)
				{
					Peldevio.PeldevioDebug.Log(LOG_SCOPE, "There are [" + GetUnreadMailCount() + "] unread mail");
				}
			}
			else if ("read" == CmdStringArray[1])
			{
				// 讀取信件
				if (m_PlayerEntity == null) return;

				// Logs every mail in dictionary order and clears Unread on each one, so "mail
				// unread" run right afterwards reports 0 unless new mail has arrived.
				int nNum = 0;
				foreach (EntityLibrary.MailEntity pMail in MailEntityList())
				{
					nNum++;

					Peldevio.PeldevioDebug.Log(pMail.ID.ToString(), "Message[" + pMail.Message + "] Content[" + pMail.Content + "].");

					if (pMail.ItemID != 0)
					{
						Peldevio.PeldevioDebug.Log(pMail.ID.ToString(), "ItemID[" + pMail.ItemID + "] Count[" + pMail.Count + "].");
					}

					// 標記已讀
					pMail.Unread = false;
					// Same flag change and MakeClean pairing as SetMailRead, but applied whether
					// or not the mail was already read.
					pMail.MakeClean();
				}

				Peldevio.PeldevioDebug.Log("Mail Count", nNum.ToString());
			}
			else if ("getmail" == CmdStringArray[1] && CmdStringArray.Length >= 3)
			{
				// 取得附件
				ulong __EID = ulong.Parse(CmdStringArray[2]);
				// Goes through GetMailItem, so the ID must be a mail already held in
				// m_MailEntityMap.
				GetMailItem(__EID);
			}
			else if ("coupon" == CmdStringArray[1] && CmdStringArray.Length >= 3)
			{
				// 使用序號
				UseCoupon(CmdStringArray[2]);
			}
			else if ("gift" == CmdStringArray[1])
			{
				// 讀取贈物
				if (m_PlayerEntity == null) return;

				int nNum = 0;
				foreach (EntityLibrary.MailGiftEntity pGift in GiftEntityList())
				{
					nNum++;

					Peldevio.PeldevioDebug.Log(pGift.ID.ToString(), "Sender[" + pGift.SenderName + "] GiftID[" + pGift.GiftID + "].");
				}

				Peldevio.PeldevioDebug.Log("Gift Count", nNum.ToString());
			}
			else if ("getgift" == CmdStringArray[1] && CmdStringArray.Length >= 3)
			{
				// 取得附件
				ulong __EID = ulong.Parse(CmdStringArray[2]);
				// Goes through GetGiftItem, so the ID must be a gift already held in
				// m_GiftEntityMap.
				GetGiftItem(__EID);
			}
			else if ("sendmail" == CmdStringArray[1] && CmdStringArray.Length >= 4)
			{
				// 發送 Mail
				ushort __ItemID = ushort.Parse(CmdStringArray[2]);
				ushort __ItemCount = ushort.Parse(CmdStringArray[3]);

				// Fixed test values: title "TestMail", body "None", appendix 1. For example, "mail
				// sendmail 5 3" requests item 5 with count 3.
				SendMail("TestMail", "None", 1, __ItemID, __ItemCount);
			}
		}

		#endregion
		public override UInt16 GetGatewayChannelID()
		{
			return (UInt16)EGatewayChannelID.EGCID_MAIL;
		}

		public override Int32 GetComponentID()
		{
			return (Int32)EClientComponentID.ECCID_MAIL;
		}

		public override Peldevio.Entity GetPlayerEntity()
		{
			return m_PlayerEntity;
		}

		/// <summary>
		/// Dispatches on class ID. The three branches cannot overlap because MailPlayerEntity,
		/// MailEntity and MailGiftEntity return 23, 19 and 20; any other class is ignored.
		/// </summary>
		private void OnEntityCreate(Peldevio.Entity Ent)
		{
			if (Ent.GetClassID() == EntityLibrary.MailPlayerEntity.GetStaticClassID())
			{
				// Only one player reference is kept, so a second MailPlayerEntity create
				// overwrites it.
				m_PlayerEntity = Ent.CastTo<EntityLibrary.MailPlayerEntity>();
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "MailPlayerEntity Create ID [" + m_PlayerEntity.ID.GetID() + "].");
			}
			else if (Ent.GetClassID() == EntityLibrary.MailEntity.GetStaticClassID())
			{
				Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "MailEntity ID[" + Ent.ID.GetID() + "] Create.");

				EntityLibrary.MailEntity pMail = Ent.CastTo<EntityLibrary.MailEntity>();

				// 計算出到期時間
				pMail.ExpiredTime = pMail.SendTime + GetExpiredTime();

				// The mail is added before listeners are notified, so OnNotifyMailChange handlers
				// already see it in MailEntityList.
				AddMailEntity(pMail);

				if (OnNotifyMailChange != null)
					OnNotifyMailChange();

				// 特殊處理
				if (pMail.Message == "auto_open")
				{
					EntityLibrary.MailRequestOperationEvent pOpEvent = new EntityLibrary.MailRequestOperationEvent();
					pOpEvent.MailEntityID = pMail.ID.GetID();
					pOpEvent.Operation = (byte)EntityLibrary.MailRequestOperationEvent.EMailOperationType.EMOT_GET_ITEM;
					m_PlayerEntity.TriggerEvent(pOpEvent);

					// 如果是付錢結婚
					if (pMail.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_MONEY)
					{
						Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "Payment Money = " + pMail.Count);

						if (OnPaymentMoneyEvent != null)
							OnPaymentMoneyEvent(pMail.Count);
					}
				}

			}
			else if (Ent.GetClassID() == EntityLibrary.MailGiftEntity.GetStaticClassID())
			{
				// The gift path follows the mail path but has no expiry or auto_open handling.
				AddGiftEntity(Ent.CastTo<EntityLibrary.MailGiftEntity>());
				if (OnNotifyGiftChange != null)
					OnNotifyGiftChange();
			}
		}

		/// <summary>
		/// Only mail updates raise a notification; gift and player updates produce nothing.
		/// </summary>
		private void OnEntityUpdate(Peldevio.Entity Ent)
		{
			if (Ent.GetClassID() == EntityLibrary.MailEntity.GetStaticClassID())
			{
				if (OnNotifyMailChange != null)
					OnNotifyMailChange();
			}
		}

		private void OnEntityDestroy(Peldevio.Entity Ent)
		{
			if (Ent.GetClassID() == EntityLibrary.MailPlayerEntity.GetStaticClassID())
			{
				// The mail and gift maps are left as they are here; only OnRelease empties them.
				m_PlayerEntity = null;

				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
			}
			else if (Ent.GetClassID() == EntityLibrary.MailEntity.GetStaticClassID())
			{
				Peldevio.PeldevioDebug.Detail(LOG_SCOPE, "MailEntity ID[" + Ent.ID.GetID() + "] Destroy.");
				// Removing an ID that was never added does no harm, because Dictionary.Remove just
				// returns false.
				RemoveMailEntity(Ent.ID);

				if (OnNotifyMailChange != null)
					OnNotifyMailChange();

			}
			else if (Ent.GetClassID() == EntityLibrary.MailGiftEntity.GetStaticClassID())
			{
				RemoveGiftEntity(Ent.ID);
				if (OnNotifyGiftChange != null)
					OnNotifyGiftChange();
			}

		}

		private void OnReceiveEvent(Peldevio.Entity Ent, Peldevio.EntityEvent Evt)
		{
		}

		/// <summary>
		/// Handlers take no arguments; listeners re-read MailEntityList or GiftEntityList to see
		/// what changed.
		/// </summary>
		public delegate void OnMailHandler();
		public delegate void OnPaymentMoneyHandler(uint Money);

		public event OnMailHandler OnNotifyMailChange;
		public event OnMailHandler OnNotifyGiftChange;
		/// <summary>
		/// Raised with MailEntity.Count, a uint.
		/// </summary>
		public event OnPaymentMoneyHandler OnPaymentMoneyEvent;

		#region Mail

		void AddMailEntity(EntityLibrary.MailEntity MEnt)
		{
			// On a duplicate ID the first entity stays and the call only logs, so a new entity
			// with the same ID is stored only after the old one is destroyed.
			if (m_MailEntityMap.ContainsKey(MEnt.ID.GetID()))
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "AddMailEntity MailID[" + MEnt.ID.GetID() + "] already exist");
				return;
			}

			m_MailEntityMap[MEnt.ID.GetID()] = MEnt;
		}

		void RemoveMailEntity(Peldevio.EntityID EID)
		{
			m_MailEntityMap.Remove(EID.GetID());
		}

		/// <summary>
		/// Lazy iterator over the live map. If a mail is added or removed while a caller is still
		/// enumerating, Dictionary throws InvalidOperationException.
		/// </summary>
		public IEnumerable<EntityLibrary.MailEntity> MailEntityList()
		{
			foreach (KeyValuePair<ulong, EntityLibrary.MailEntity> _Pair in m_MailEntityMap)
			{
				yield return _Pair.Value;
			}
		}

		/// <summary>
		/// Returns null rather than throwing for an unknown ID; the request methods below check for
		/// that.
		/// </summary>
		public EntityLibrary.MailEntity GetMailEntity(ulong EID)
		{
			if (m_MailEntityMap.ContainsKey(EID))
			{
				return m_MailEntityMap[EID];
			}

			return null;
		}

		/// <summary>
		/// Walks the whole map on every call.
		/// </summary>
		public int GetUnreadMailCount()
		{
			int nCount = 0;
			foreach (KeyValuePair<ulong, EntityLibrary.MailEntity> _Pair in m_MailEntityMap)
			{
				if (_Pair.Value.Unread)
					nCount++;
			}

			return nCount;
		}

		#endregion

		#region Gift

		/// <summary>
		/// Same duplicate rule as AddMailEntity: the first entity stays and the call logs.
		/// </summary>
		void AddGiftEntity(EntityLibrary.MailGiftEntity MEnt)
		{
			if (m_GiftEntityMap.ContainsKey(MEnt.ID.GetID()))
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "AddGiftEntity MailGiftID[" + MEnt.ID.GetID() + "] already exist");
				return;
			}

			m_GiftEntityMap[MEnt.ID.GetID()] = MEnt;
		}

		void RemoveGiftEntity(Peldevio.EntityID EID)
		{
			m_GiftEntityMap.Remove(EID.GetID());
		}

		public IEnumerable<EntityLibrary.MailGiftEntity> GiftEntityList()
		{
			foreach (KeyValuePair<ulong, EntityLibrary.MailGiftEntity> _Pair in m_GiftEntityMap)
			{
				yield return _Pair.Value;
			}
		}

		public EntityLibrary.MailGiftEntity GetGiftEntity(ulong EID)
		{
			if (m_GiftEntityMap.ContainsKey(EID))
			{
				return m_GiftEntityMap[EID];
			}

			return null;
		}

		/// <summary>
		/// MailGiftEntity.Unread starts true, and nothing in this component clears it.
		/// </summary>
		public int GetUnreadGiftCount()
		{
			int nCount = 0;
			foreach (KeyValuePair<ulong, EntityLibrary.MailGiftEntity> _Pair in m_GiftEntityMap)
			{
				if (_Pair.Value.Unread)
					nCount++;
			}

			return nCount;
		}

		#endregion

		#region Client Ask Server

		/// <summary>
		/// [基本]設定讀取旗標
		/// </summary>
		/// <param name="EID"></param>
		public void SetMailRead(ulong EID)
		{
			// Changes only a mail that is unread; already-read mail and unknown IDs do nothing.
			if (m_PlayerEntity == null) return;

			EntityLibrary.MailEntity pMEntity = GetMailEntity(EID);
			if (pMEntity != null && pMEntity.Unread == true)
			{
				pMEntity.Unread = false;
				pMEntity.MakeClean();
			}
		}

		/// <summary>
		/// [基本]拿取物品
		/// </summary>
		/// <param name="EID"></param>
		public void GetMailItem(ulong EID)
		{
			if (m_PlayerEntity == null) return;

			EntityLibrary.MailEntity pMEntity = GetMailEntity(EID);
			if (pMEntity == null)
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "GetMailItem MailID[" + EID + "] is null");
				return;
			}

			// Rejects only item attachments that have no item; other Appendix types, money
			// included, go through with ItemID 0.
			if (pMEntity.Appendix == (uint)EntityLibrary.EMailAppendixType.EMAT_ITEM && pMEntity.ItemID == 0)
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "GetMailItem MailID[" + EID + "] ItemID is null");
				return;
			}

			// The request goes out through the player entity's TriggerEvent. The mail map is not
			// touched here, so any change reaches this class later through the entity callbacks.
			EntityLibrary.MailRequestOperationEvent pOpEvent = new EntityLibrary.MailRequestOperationEvent();
			pOpEvent.MailEntityID = EID;
			pOpEvent.Operation = (byte)EntityLibrary.MailRequestOperationEvent.EMailOperationType.EMOT_GET_ITEM;

			m_PlayerEntity.TriggerEvent(pOpEvent);
			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Request Get Mail ID[" + EID + "] Item.");
		}

		/// <summary>
		/// [基本]刪除信件
		/// </summary>
		/// <param name="EID"></param>
		public void DeleteMail(ulong EID)
		{
			if (m_PlayerEntity == null) return;

			EntityLibrary.MailEntity pMEntity = GetMailEntity(EID);
			if (pMEntity == null)
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "DeleteMail MailID[" + EID + "] is null");
				return;
			}

			// The local map is untouched; the mail leaves it only when OnEntityDestroy reports the
			// entity gone.
			EntityLibrary.MailRequestOperationEvent pOpEvent = new EntityLibrary.MailRequestOperationEvent();
			pOpEvent.MailEntityID = EID;
			pOpEvent.Operation = (byte)EntityLibrary.MailRequestOperationEvent.EMailOperationType.EMOT_DELETE;

			m_PlayerEntity.TriggerEvent(pOpEvent);

			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Request Delete Mail ID[" + EID + "].");
		}

		/// <summary>
		/// [基本]使用序號
		/// </summary>
		/// <param name="strSerial"></param>
		public void UseCoupon(string strSerial)
		{
			if (m_PlayerEntity == null) return;

			// There is no local lookup or check; the serial is sent as given, an empty string
			// included.
			EntityLibrary.MailRequestUseCouponEvent pOpEvent = new EntityLibrary.MailRequestUseCouponEvent();
			pOpEvent.Serial = strSerial;

			m_PlayerEntity.TriggerEvent(pOpEvent);

			Peldevio.PeldevioDebug.Log(LOG_SCOPE, "Request Use Coupon Serial[" + strSerial + "].");
		}

		/// <summary>
		/// [基本]取得贈物
		/// </summary>
		/// <param name="EID"></param>
		public void GetGiftItem(ulong EID)
		{
			if (m_PlayerEntity == null) return;

			EntityLibrary.MailGiftEntity pMGEntity = GetGiftEntity(EID);
			if (pMGEntity == null)
			{
				Peldevio.PeldevioDebug.Log(LOG_SCOPE, "GetGiftItem MailGiftID[" + EID + "] is null");
				return;
			}

			EntityLibrary.MailRequestGetGiftEvent pOpEvent = new EntityLibrary.MailRequestGetGiftEvent();
			// Sends one ID per request, even though the event carries a list.
			pOpEvent.m_GiftList.Add(EID);

			m_PlayerEntity.TriggerEvent(pOpEvent);
		}

		/// <summary>
		/// [基本]發送信件
		/// </summary>
		void SendMail(string strMsg, string strContent, byte byAppendix, ushort usItemID, ushort usCount)
		{
			// Private and reached only through the sendmail command. Target and Virtual keep their
			// defaults, and the ushort count widens into the event's uint Count.
			if (m_PlayerEntity == null) return;

			EntityLibrary.MailRequestSendMailEvent pOpEvent = new EntityLibrary.MailRequestSendMailEvent();
			pOpEvent.Message = strMsg;
			pOpEvent.Content = strContent;
			pOpEvent.Appendix = byAppendix;
			pOpEvent.ItemID = usItemID;
			pOpEvent.Count = usCount;

			m_PlayerEntity.TriggerEvent(pOpEvent);
		}

		#endregion

		private ulong GetExpiredTime()
		{
			// MailExpireDays times 86400; for example, 7 days gives 604800. The product is cast to
			// uint before it is returned as ulong.
			return (uint)((EntityLibrary.TableManager.GetParameterData().MailExpireDays) * 24 * 60 * 60);
		}

		private EntityLibrary.MailPlayerEntity m_PlayerEntity;

		/// <summary>
		/// Both maps use the entity's ID.GetID() value as key, the same ulong that callers pass to
		/// GetMailEntity and GetMailItem.
		/// </summary>
		private Dictionary<ulong, EntityLibrary.MailEntity> m_MailEntityMap = new Dictionary<ulong, EntityLibrary.MailEntity>();
		private Dictionary<ulong, EntityLibrary.MailGiftEntity> m_GiftEntityMap = new Dictionary<ulong, EntityLibrary.MailGiftEntity>();
	}
};
