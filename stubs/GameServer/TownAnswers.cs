// Stand-in for the game's server (its town side: bag and store, payments, achievements, scholarship,
// notes, mail and coupons, friends, rankings and chat rooms), which is not part of this repository: the answers to the
// town's requests, on the player's entities, from the same tables as the client and coupons.tsv, kept in memory for one run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ClientComponents;
using EntityLibrary;
using Peldevio;

namespace GameServer
{
	public static class TownAnswers
	{
		const byte ENTITY_DESTROY = 2;
		const EGatewayChannelID TOWN = EGatewayChannelID.EGCID_TOWN;
		const EGatewayChannelID MAIL = EGatewayChannelID.EGCID_MAIL;
		const EGatewayChannelID SOCIETY = EGatewayChannelID.EGCID_SOCIETY;
		const EGatewayChannelID RANK = EGatewayChannelID.EGCID_RANK;
		const EGatewayChannelID CHAT = EGatewayChannelID.EGCID_CHAT;
		/// <summary>The arena energy a new character gets and each new login day tops up to (the tables hold no such rule).</summary>
		const byte ARENA_ENERGY = 2;

		/// <summary>The worn look of each item type below EIT_FUNCTION, by EItemType.</summary>
		static readonly string[] s_Looks = { "Weapon", "Head", "Body", "Face", "Hair" };

		/// <summary>The town player's values that only the town keeps; a new visit starts from the last one's.</summary>
		static readonly string[] s_Kept = { "NoteCount", "MaxNoteCount", "ArenaEnergy", "Scholarship", "Score", "PKScore", "UserFlag",
			"FunctionItem1", "FunctionItem2", "FunctionItem3", "FunctionItemAmount1", "FunctionItemAmount2", "FunctionItemAmount3" };

		/// <summary>A character's town, kept for the run; what reaches a player who is away waits here for the next visit.</summary>
		class Player
		{
			public Character m_Char;
			/// <summary>Null while the player is away.</summary>
			public Session m_Session;
			/// <summary>The last visit's town player entity; its bags hold the items, and it holds the achievement record.</summary>
			public TownPlayerEntity m_Town;
			public ulong m_LogoutTime;
			public List<ushort> m_Notes = new List<ushort>();
			/// <summary>The completed achievements' bits, by page.</summary>
			public Dictionary<byte, AchievementEntity> m_Achievements = new Dictionary<byte, AchievementEntity>();
			/// <summary>By the other player's id.</summary>
			public Dictionary<ulong, SocietyEntity> m_Society = new Dictionary<ulong, SocietyEntity>();
			/// <summary>MailEntity and MailGiftEntity.</summary>
			public List<Entity> m_Mails = new List<Entity>();
			/// <summary>The serials of the coupons used.</summary>
			public HashSet<string> m_Coupons = new HashSet<string>();
		}

		static Dictionary<ulong, Player> s_Players = new Dictionary<ulong, Player>();
		/// <summary>The chat rooms' members, by room id.</summary>
		static Dictionary<uint, List<Player>> s_Rooms = new Dictionary<uint, List<Player>>();
		static ulong s_NextID = 1000000;
		static int s_NextOrder = 1;
		static Timer s_EnergyTimer;
		/// <summary>The coupons of coupons.tsv beside the program, by serial.</summary>
		static Dictionary<string, MailCouponEntity> s_Coupons = new Dictionary<string, MailCouponEntity>();

		public static void Register()
		{
			Answer(TownRequestBuyItemEvent.GetStaticClassID(), OnBuyItem);
			Answer(TownRequestSellItemEvent.GetStaticClassID(), OnSellItem);
			Answer(TownRequestUseItemEvent.GetStaticClassID(), OnUseItem);
			Answer(TownRequestRemoveItemEvent.GetStaticClassID(), OnRemoveItem);
			Answer(TownRequestPaymentEvent.GetStaticClassID(), OnPayment);
			Answer(TownRequestCompleteAchievementEvent.GetStaticClassID(), OnCompleteAchievement);
			Answer(TownRequestUpgradeScholarshipEvent.GetStaticClassID(), OnUpgradeScholarship);
			Answer(TownRequestNoteListEvent.GetStaticClassID(), OnNoteList);
			Answer(TownRequestAddNoteEvent.GetStaticClassID(), OnAddNote);
			Answer(TownRequestRemoveNoteEvent.GetStaticClassID(), OnRemoveNote);
			Answer(TownRequestExpandNoteEvent.GetStaticClassID(), OnExpandNote);
			Answer(GmRequestAddItemEvent.GetStaticClassID(), OnGmAddItem);
			Answer(GmRequestGainEnergyEvent.GetStaticClassID(), OnGmGainEnergy);
			Answer(GmRequestGainMoneyEvent.GetStaticClassID(), OnGmGainMoney);
			Answer(GmRequestLevelUpEvent.GetStaticClassID(), OnGmLevelUp);
			Answer(GmRequestRankingEvent.GetStaticClassID(), OnGmRanking);
			Answer(MailRequestOperationEvent.GetStaticClassID(), OnMailOperation);
			Answer(MailRequestGetGiftEvent.GetStaticClassID(), OnGetGift);
			Answer(MailRequestSendMailEvent.GetStaticClassID(), OnSendMail);
			Answer(MailRequestUseCouponEvent.GetStaticClassID(), OnUseCoupon);
			Answer(SocietyRequestInviteEvent.GetStaticClassID(), OnInvite);
			Answer(SocietyRequestAgreeEvent.GetStaticClassID(), OnAgree);
			Answer(SocietyRequestRemoveEvent.GetStaticClassID(), OnRemoveFriend);
			Answer(SocietyRequestGiftEvent.GetStaticClassID(), OnGift);
			Answer(SocietyRequestRandomFriendEvent.GetStaticClassID(), OnRandomFriend);
			Answer(SocietyRequestSearchEvent.GetStaticClassID(), OnSearch);
			Answer(SocietyRequestBindSNSEvent.GetStaticClassID(), OnBindSNS);
			Answer(RankRequestRankingListEvent.GetStaticClassID(), OnRankingList);
			Answer(ChatCreateRoomEvent.GetStaticClassID(), OnCreateRoom);
			Answer(ChatJoinRoomEvent.GetStaticClassID(), OnJoinRoom);
			Answer(ChatLeaveRoomEvent.GetStaticClassID(), (P, Evt) => LeaveRoom(P, Own(P, CHAT)));
			Answer(ChatRoomChatEvent.GetStaticClassID(), OnRoomChat);
			foreach (string[] Row in FightAnswers.ReadTsv("coupons.tsv"))
				s_Coupons[Row[0]] = (MailCouponEntity)Make(MailCouponEntity.GetStaticClassID(), "Serial", Row[0], "Message", Row[1], "Content", Row[2],
					"Appendix", Row[3], "ItemID", Row[4], "Count", Row[5]);
			s_EnergyTimer = new Timer(State => { lock (Program.s_Lock) RegenerateEnergy(); }, null, 1000, 1000);
		}

		static void Answer(int ClassID, Action<Player, EntityEvent> Handler)
		{
			Session.s_EventAnswers[ClassID] = (Sess, Ent, Evt) => Handler(s_Players[Program.s_Characters[Sess.Account].m_PlayerID], Evt);
		}

		// ===== Visits =====

		/// <summary>After the player entities: the town values kept from the last visit, the bags, the achievements, friends and mail.</summary>
		public static void OnLogIn(Session Sess, Character Char)
		{
			Player P;
			if (!s_Players.TryGetValue(Char.m_PlayerID, out P))
			{
				P = new Player();
				P.m_Char = Char;
				s_Players.Add(Char.m_PlayerID, P);
			}
			TownPlayerEntity Old = P.m_Town;
			P.m_Session = Sess;
			P.m_Town = (TownPlayerEntity)Own(P, TOWN);
			List<object> Values = new List<object>();
			foreach (string Name in Old != null ? s_Kept : new string[0])
				if (!Get(Old, Name).Equals(Get(P.m_Town, Name)))
					Values.AddRange(new object[] { Name, Get(Old, Name) });
			SetPlayer(P, Values.Concat(Stats(P.m_Town)).ToArray());

			AchievementRecordEntity Record;
			if (Old == null)
			{
				// A new character: its worn looks and Parameter's starting items in the bag, worn in the function slots.
				foreach (ushort Look in new[] { Char.m_Weapon, Char.m_Head, Char.m_Body, Char.m_Face, Char.m_Hair })
					if (TableManager.GetItemTemplate(Look) != null)
						NewItem(P, Look, 1, true);
				Parameter Param = TableManager.GetParameterData();
				if (Param.CharacterDefaultItemID1 != 0)
					NewItem(P, Param.CharacterDefaultItemID1, Param.CharacterDefaultItemNumber1, true);
				if (Param.CharacterDefaultItemID2 != 0)
					NewItem(P, Param.CharacterDefaultItemID2, Param.CharacterDefaultItemNumber2, true);
				Record = (AchievementRecordEntity)Make(AchievementRecordEntity.GetStaticClassID(), "PlayerID", Char.m_PlayerID);
			}
			else
			{
				foreach (List<ItemEntity> Bag in Old.m_ItemEntityes.Values)
					foreach (ItemEntity Item in Bag)
						P.m_Town.AddItem(Show(P, TOWN, Item));
				Record = Old.m_AchievementRecordEntity;
			}
			P.m_Town.m_AchievementRecordEntity = Record = Show(P, TOWN, Record);
			foreach (byte Page in P.m_Achievements.Keys.ToList())
				P.m_Achievements[Page] = Show(P, TOWN, P.m_Achievements[Page]);
			Notify(P, TOWN, new TownNotifyStartTrackingAchievementEvent());

			foreach (ulong Target in P.m_Society.Keys.ToList())
			{
				Set(P.m_Society[Target], About(s_Players[Target]));
				P.m_Society[Target] = Show(P, SOCIETY, P.m_Society[Target]);
			}
			Counts(P);
			TellFriends(P);
			for (int i = 0; i < P.m_Mails.Count; ++i)
				P.m_Mails[i] = Show(P, MAIL, P.m_Mails[i]);
			// A login on a new day (a new character's first too) counts one more login day, brings that day's gift and
			// tops the arena energy up to ARENA_ENERGY.
			if (Record.LastLoginDate / 86400 != Now() / 86400)
			{
				Update(P, TOWN, Record, "LoginDays", Record.LoginDays + 1, "LastLoginDate", Now());
				SendLoginGift(P, Record.LoginDays);
				if (P.m_Town.ArenaEnergy < ARENA_ENERGY)
					SetPlayer(P, "ArenaEnergy", ARENA_ENERGY);
			}
		}

		/// <summary>
		/// The login gift of the day, by the LoginGift row of that day in the table's cycle (as the client counts it), comes
		/// as a system mail while the mailbox has room: its AppendixType is the mail's, Parameter1 the item (Parameter2 of
		/// it) or the amount.
		/// </summary>
		static void SendLoginGift(Player P, ushort LoginDays)
		{
			Dictionary<TableKey, LoginGift> Gifts = TableManager.GetLoginGiftTable().m_Container;
			uint Cycle = Gifts.Count == 0 ? 1 : Gifts.Values.Max(Each => Each.ID);
			LoginGift Gift = TableManager.GetLoginGift((LoginDays - 1u) % Cycle + 1u);
			if (Gift == null || P.m_Mails.OfType<MailEntity>().Count() >= TableManager.GetParameterData().MailBoxSize)
				return;
			bool Item = Gift.AppendixType == (uint)EMailAppendixType.EMAT_ITEM;
			P.m_Mails.Add(Show(P, MAIL, Make(MailEntity.GetStaticClassID(), "PlayerID", P.m_Char.m_PlayerID, "Message", Gift.Message,
				"Content", Gift.Name, "Appendix", Gift.AppendixType, "ItemID", Item ? Gift.Parameter1 : 0u, "Count", Item ? Gift.Parameter2 : Gift.Parameter1,
				"SendTime", Now(), "Unread", true)));
		}

		public static void OnLogOut(Session Sess)
		{
			Player P = s_Players.Values.FirstOrDefault(Each => Each.m_Session == Sess);
			if (P == null)
				return;
			Entity Chat = Own(P, CHAT);
			P.m_Session = null;
			LeaveRoom(P, Chat);
			P.m_LogoutTime = Now();
			TellFriends(P);
		}

		// ===== Bag and store =====

		static void OnBuyItem(Player P, EntityEvent Evt)
		{
			TownRequestBuyItemEvent Buy = Evt.CastTo<TownRequestBuyItemEvent>();
			ItemTemplate Template = TableManager.GetItemTemplate(Buy.ItemID);
			// The store sells the rows with a tab page, to players of their scholarship.
			if (Template == null || Template.TabPageID == 0 || Template.Scholarship > P.m_Town.Scholarship)
				ItemResult(P, EItemResult.EIR_FAIL);
			else if ((ulong)Template.Price * Buy.Number > P.m_Town.Money)
				ItemResult(P, EItemResult.EIR_MONEY_NOT_ENOUGH);
			else if (!AddItems(P, Buy.ItemID, Buy.Number))
				ItemResult(P, EItemResult.EIR_FAIL);
			else
			{
				SetPlayer(P, "Money", P.m_Town.Money - Template.Price * Buy.Number);
				ItemResult(P, EItemResult.EIR_BUY);
			}
		}

		static void OnSellItem(Player P, EntityEvent Evt)
		{
			TownRequestSellItemEvent Sell = Evt.CastTo<TownRequestSellItemEvent>();
			ItemEntity Item = P.m_Town.GetItemEntity(Sell.EntityID);
			if (Item == null)
			{
				ItemResult(P, EItemResult.EIR_NOT_IN_YOR_POCKET);
				return;
			}
			ulong Money = P.m_Town.Money + (ulong)TableManager.GetItemTemplate(Item.ItemID).SellingPrice * Sell.Number;
			if (Item.Equip || Item.Number < Sell.Number)
				ItemResult(P, EItemResult.EIR_FAIL);
			else if (Money > uint.MaxValue)
				ItemResult(P, EItemResult.EIR_MONEY_OVERFLOW);
			else
			{
				TakeItems(P, Item, Sell.Number);
				SetPlayer(P, "Money", Money);
				ItemResult(P, EItemResult.EIR_SELL);
			}
		}

		static void OnRemoveItem(Player P, EntityEvent Evt)
		{
			TownRequestRemoveItemEvent Remove = Evt.CastTo<TownRequestRemoveItemEvent>();
			ItemEntity Item = P.m_Town.GetItemEntity(Remove.EntityID);
			if (Item == null)
				ItemResult(P, EItemResult.EIR_NOT_IN_YOR_POCKET);
			else if (Item.Equip || Item.Number < Remove.Number)
				ItemResult(P, EItemResult.EIR_FAIL);
			else
			{
				TakeItems(P, Item, Remove.Number);
				ItemResult(P, EItemResult.EIR_REMOVE);
			}
		}

		/// <summary>
		/// A look is worn in its slot, in place of the one worn before, and the stats follow the looks. A function item
		/// goes in function slot Location + 1 with as many as it may carry; the items in the three slots are marked.
		/// </summary>
		static void OnUseItem(Player P, EntityEvent Evt)
		{
			TownRequestUseItemEvent Use = Evt.CastTo<TownRequestUseItemEvent>();
			ItemEntity Item = P.m_Town.GetItemEntity(Use.EntityID);
			if (Item == null)
			{
				ItemResult(P, EItemResult.EIR_NOT_IN_YOR_POCKET);
				return;
			}
			ItemTemplate Template = TableManager.GetItemTemplate(Item.ItemID);
			EItemType Type = (EItemType)Template.Type;
			if (Type != EItemType.EIT_FUNCTION)
			{
				foreach (ItemEntity Worn in P.m_Town.m_ItemEntityes[Type].Where(Each => Each.Equip).ToList())
					Update(P, TOWN, Worn, "Equip", false);
				Update(P, TOWN, Item, "Equip", true);
				// The look and the stats that follow it, in one update, so the client reads both at once.
				Set(P.m_Town, s_Looks[(int)Type], Item.ItemID);
				SetPlayer(P, new object[] { s_Looks[(int)Type], Item.ItemID }.Concat(Stats(P.m_Town)).ToArray());
			}
			else if (Use.Location < 3)
			{
				string Slot = (Use.Location + 1).ToString();
				SetPlayer(P, "FunctionItem" + Slot, Item.ItemID, "FunctionItemAmount" + Slot, Math.Min(Item.Number, Template.CarryingAmount));
				ushort[] Carried = { P.m_Town.FunctionItem1, P.m_Town.FunctionItem2, P.m_Town.FunctionItem3 };
				foreach (ItemEntity Each in P.m_Town.m_ItemEntityes[Type].Where(Each => Each.Equip != Carried.Contains(Each.ItemID)).ToList())
					Update(P, TOWN, Each, "Equip", !Each.Equip);
			}
			else
			{
				ItemResult(P, EItemResult.EIR_FAIL);
				return;
			}
			ItemResult(P, EItemResult.EIR_USE);
		}

		static void OnGmAddItem(Player P, EntityEvent Evt)
		{
			GmRequestAddItemEvent Add = Evt.CastTo<GmRequestAddItemEvent>();
			ItemResult(P, AddItems(P, Add.ItemID, Add.Number) ? EItemResult.EIR_ADD : EItemResult.EIR_FAIL);
		}

		static void ItemResult(Player P, EItemResult Result)
		{
			TownNotifyItemResultEvent Evt = new TownNotifyItemResultEvent();
			Evt.Result = (byte)Result;
			Notify(P, TOWN, Evt, Result.ToString());
		}

		/// <summary>Number more of the item, filling its stacks first, then in new ones; false, adding none, if its bag lacks room.</summary>
		static bool AddItems(Player P, ushort ItemID, ushort Number)
		{
			if (!P.m_Town.CheckAddItem(ItemID, Number))
				return false;
			ItemTemplate Template = TableManager.GetItemTemplate(ItemID);
			foreach (ItemEntity Item in P.m_Town.m_ItemEntityes[(EItemType)Template.Type].Where(Each => Each.ItemID == ItemID).ToList())
			{
				ushort Put = (ushort)Math.Min(Number, Template.Stack - Item.Number);
				if (Put > 0)
					Update(P, TOWN, Item, "Number", Item.Number + Put);
				Number -= Put;
			}
			for (ushort Put; Number > 0; Number -= Put)
			{
				Put = (ushort)Math.Min(Number, Template.Stack);
				NewItem(P, ItemID, Put, false);
			}
			return true;
		}

		static void NewItem(Player P, ushort ItemID, ushort Number, bool Equip)
		{
			P.m_Town.AddItem(Show(P, TOWN, (ItemEntity)Make(ItemEntity.GetStaticClassID(),
				"PlayerEntityID", P.m_Char.m_PlayerID, "ItemID", ItemID, "Number", Number, "Equip", Equip)));
		}

		static void TakeItems(Player P, ItemEntity Item, ushort Number)
		{
			if (Item.Number > Number)
			{
				Update(P, TOWN, Item, "Number", Item.Number - Number);
				return;
			}
			P.m_Town.RemoveItem(Item);
			Destroy(P, TOWN, Item);
		}

		/// <summary>MaxHP (and HP), Attack and CriticalRate: Parameter's base and the worn looks' EquipmentDetail rows.</summary>
		static object[] Stats(TownPlayerEntity Town)
		{
			uint HP = Program.BaseHP(), Attack = Program.BaseAttack(), Critical = 0;
			foreach (ushort Look in new[] { Town.Weapon, Town.Head, Town.Body, Town.Face, Town.Hair })
			{
				EquipmentDetail Detail = TableManager.GetEquipmentDetail(Look);
				if (Detail != null)
				{
					HP += Detail.HP;
					Attack += Detail.Attack;
					Critical += Detail.CriticalRate;
				}
			}
			return new object[] { "MaxHP", HP, "HP", HP, "Attack", Attack, "CriticalRate", Critical };
		}

		// ===== Payment, GM =====

		static void OnPayment(Player P, EntityEvent Evt)
		{
			TownRequestPaymentEvent Order = Evt.CastTo<TownRequestPaymentEvent>();
			TownNotifyPaymentResultEvent Result = new TownNotifyPaymentResultEvent();
			if (Order.PayMethod == (byte)EPaymentMethod.EPM_ALIPAY || Order.PayMethod == (byte)EPaymentMethod.EPM_UNIONPAY)
				Result.Sign = Bill(P, Order);
			else
				Result.Status = (byte)Pay(P, Order);
			Notify(P, TOWN, Result, ((EPaymentResult)Result.Status).ToString());
		}

		/// <summary>
		/// An order in real money (Value: the price): its sign goes back for the client's payment plugin. Billing is not
		/// rebuilt, so no payment ever reaches this server: the order stays unpaid and grants no gems.
		/// </summary>
		static string Bill(Player P, TownRequestPaymentEvent Order)
		{
			string Sign = "order=" + s_NextOrder++ + "&method=" + (EPaymentMethod)Order.PayMethod + "&price=" + Order.Value;
			P.m_Session.Log("payment " + Sign + ": unpaid, no gems granted");
			return Sign;
		}

		/// <summary>
		/// Gems buy coins (a Currency row), energy (an EnergyPrice row, up to MaxEnergy) or one arena energy
		/// (Parameter.ArenaEnergyGems).
		/// </summary>
		static EPaymentResult Pay(Player P, TownRequestPaymentEvent Order)
		{
			TownPlayerEntity Town = P.m_Town;
			if (Order.PayMethod != (byte)EPaymentMethod.EPM_GEM)
				return EPaymentResult.EPR_FAILED_PAY_METHOD;
			switch ((TownRequestPaymentEvent.EOrderType)Order.OrderType)
			{
				case TownRequestPaymentEvent.EOrderType.EOT_MONEY:
					Currency Coins = TableManager.GetCurrency(Order.Value);
					if (Coins == null || (ulong)Town.Money + Coins.Money > uint.MaxValue)
						return EPaymentResult.EPR_FAILED_INVALID_VALUE;
					if (Town.Gem < Coins.Price)
						return EPaymentResult.EPR_FAILED_GEM_NOT_ENOUGH;
					SetPlayer(P, "Gem", Town.Gem - Coins.Price, "Money", Town.Money + Coins.Money);
					return EPaymentResult.EPR_SUCCESS;
				case TownRequestPaymentEvent.EOrderType.EOT_ENERGY:
					EnergyPrice Energy = TableManager.GetEnergyPrice(Order.Value);
					if (Energy == null || Town.Energy >= Town.MaxEnergy)
						return EPaymentResult.EPR_FAILED_INVALID_VALUE;
					if (Town.Gem < Energy.Price)
						return EPaymentResult.EPR_FAILED_GEM_NOT_ENOUGH;
					SetPlayer(P, "Gem", Town.Gem - Energy.Price, "Energy", Energy.FullEnergy ? Town.MaxEnergy : Math.Min(Town.MaxEnergy, Town.Energy + Energy.Energy));
					return EPaymentResult.EPR_SUCCESS;
				case TownRequestPaymentEvent.EOrderType.EOT_ARENA_ENERGY:
					ushort Gems = TableManager.GetParameterData().ArenaEnergyGems;
					if (Town.Gem < Gems)
						return EPaymentResult.EPR_FAILED_GEM_NOT_ENOUGH;
					SetPlayer(P, "Gem", Town.Gem - Gems, "ArenaEnergy", Math.Min(255, Town.ArenaEnergy + 1));
					return EPaymentResult.EPR_SUCCESS;
				case TownRequestPaymentEvent.EOrderType.EOT_HP:
				case TownRequestPaymentEvent.EOrderType.EOT_ANSWER:
					// Bought in a fight's game room; the town has none.
					return EPaymentResult.EPR_FAILED_INVALID_GAME_ROOM;
				default:
					return EPaymentResult.EPR_FAILED_ORDER_TYPE;
			}
		}

		static void OnGmGainEnergy(Player P, EntityEvent Evt)
		{
			GmRequestGainEnergyEvent Gain = Evt.CastTo<GmRequestGainEnergyEvent>();
			bool Arena = Gain.EnergyType == (byte)EEnergyType.EET_ARENA_ENERGY;
			SetPlayer(P, Arena ? "ArenaEnergy" : "Energy", Math.Min(255, (Arena ? P.m_Town.ArenaEnergy : P.m_Town.Energy) + Gain.Energy));
		}

		/// <summary>
		/// Below MaxEnergy one energy comes back every Parameter.EnergyRegenerationTime seconds; NextEnergyGenerationTime
		/// (seconds since 1970) tells the client when the next one comes, and is 0 at full energy.
		/// </summary>
		static void RegenerateEnergy()
		{
			Parameter Param = TableManager.GetParameterData();
			ulong Period = Param != null ? Param.EnergyRegenerationTime : 300u;
			foreach (Player P in s_Players.Values.Where(Each => Each.m_Session != null && Each.m_Town != null))
			{
				TownPlayerEntity Town = P.m_Town;
				try
				{
					if (Town.Energy >= Town.MaxEnergy)
					{
						if (Town.NextEnergyGenerationTime != 0)
							SetPlayer(P, "NextEnergyGenerationTime", 0);
					}
					else if (Town.NextEnergyGenerationTime == 0)
						SetPlayer(P, "NextEnergyGenerationTime", Now() + Period);
					else if (Now() >= Town.NextEnergyGenerationTime)
						SetPlayer(P, "Energy", Town.Energy + 1, "NextEnergyGenerationTime", Town.Energy + 1 < Town.MaxEnergy ? Town.NextEnergyGenerationTime + Period : 0);
				}
				catch (System.Net.Sockets.SocketException E)
				{
					// The player's connection has just gone; the session's own thread logs the player out.
					Console.WriteLine("energy of " + P.m_Char.m_Name + " not sent: " + E.Message);
				}
			}
		}

		static void OnGmGainMoney(Player P, EntityEvent Evt)
		{
			SetPlayer(P, "Money", Math.Min(uint.MaxValue, (ulong)P.m_Town.Money + Evt.CastTo<GmRequestGainMoneyEvent>().Money));
		}

		static void OnGmLevelUp(Player P, EntityEvent Evt)
		{
			GameNotifyLevelUpEvent LevelUp = new GameNotifyLevelUpEvent();
			LevelUp.Level = Evt.CastTo<GmRequestLevelUpEvent>().Level;
			SetPlayer(P, "Level", LevelUp.Level, "MaxEnergy", Program.MaxEnergy(LevelUp.Level));
			Notify(P, TOWN, LevelUp);
		}

		// ===== Achievements, scholarship, notes =====

		/// <summary>As BitSetContainer.HasBitSet reads the pages: achievement ID is bit ID - 1.</summary>
		static bool Completed(Player P, uint ID)
		{
			AchievementEntity Page;
			return P.m_Achievements.TryGetValue((byte)((ID - 1) / 256), out Page) && Page.HasData((ushort)(ID - 1));
		}

		static void OnCompleteAchievement(Player P, EntityEvent Evt)
		{
			Complete(P, Evt.CastTo<TownRequestCompleteAchievementEvent>().AchievementID);
		}

		/// <summary>A won level fight: its level's complete-level achievement, which the client leaves to the server.</summary>
		public static void CompleteLevel(ulong PlayerID, ushort ID)
		{
			if (!Completed(s_Players[PlayerID], ID))
				Complete(s_Players[PlayerID], ID);
		}

		/// <summary>The achievement's bit, one more in the record's AchievementCount, and its reward (as a mail attachment).</summary>
		static void Complete(Player P, ushort ID)
		{
			AchievementTemplate Template = TableManager.GetAchievementTemplate(ID);
			if (Template == null || Completed(P, ID))
			{
				P.m_Session.Log("refused: achievement " + ID + " is unknown or already complete");
				return;
			}
			byte PageNumber = (byte)((ID - 1) / 256);
			string Bits = "BitValue" + ((ID - 1) % 256 / 64 + 1);
			ulong Bit = 1UL << ((ID - 1) % 64);
			AchievementEntity Page;
			if (P.m_Achievements.TryGetValue(PageNumber, out Page))
				Update(P, TOWN, Page, Bits, (ulong)Get(Page, Bits) | Bit);
			else
				P.m_Achievements[PageNumber] = Show(P, TOWN, (AchievementEntity)Make(AchievementEntity.GetStaticClassID(),
					"PlayerID", P.m_Char.m_PlayerID, "Page", PageNumber, Bits, Bit));
			AchievementRecordEntity Record = P.m_Town.m_AchievementRecordEntity;
			Update(P, TOWN, Record, "AchievementCount", Record.AchievementCount + 1);
			if (!Grant(P, Template.RewardType, Template.RewardParameter1, Template.RewardType == (uint)EMailAppendixType.EMAT_ITEM ? Template.RewardParameter2 : Template.RewardParameter1))
				P.m_Session.Log("refused: achievement " + ID + "'s reward, the bag is full");
			TownNotifyCompleteAchievementEvent Complete = new TownNotifyCompleteAchievementEvent();
			Complete.AchievementID = ID;
			Notify(P, TOWN, Complete);
		}

		/// <summary>Every scholarship up to the one asked for must have its row, the player's level and its achievement.</summary>
		static void OnUpgradeScholarship(Player P, EntityEvent Evt)
		{
			ushort Wanted = Evt.CastTo<TownRequestUpgradeScholarshipEvent>().ScholarshipID;
			bool Reached = Wanted > P.m_Town.Scholarship;
			for (uint ID = P.m_Town.Scholarship + 1u; ID <= Wanted; ++ID)
			{
				Scholarship Row = TableManager.GetScholarship(ID);
				Reached &= Row != null && Row.Level <= P.m_Town.Level && (Row.AchievementID == 0 || Completed(P, Row.AchievementID));
			}
			if (Reached)
				SetPlayer(P, "Scholarship", Wanted);
			else
				P.m_Session.Log("refused: scholarship " + Wanted + " is not reached");
		}

		/// <summary>The noted question numbers; their questions' texts are the fights' question bank's, which the town has not.</summary>
		static void OnNoteList(Player P, EntityEvent Evt)
		{
			TownNotifyNoteListEvent Notes = new TownNotifyNoteListEvent();
			foreach (ushort Number in P.m_Notes)
			{
				SNoteData Note = new SNoteData();
				Note.QuestionNumber = (byte)Number;
				Note.Question = string.Empty;
				Notes.m_NoteList.Add(Note);
			}
			Notify(P, TOWN, Notes);
		}

		static void OnAddNote(Player P, EntityEvent Evt)
		{
			ushort Number = Evt.CastTo<TownRequestAddNoteEvent>().QuestionNumber;
			if (P.m_Notes.Contains(Number))
				NoteResult(P, ENoteResult.ENR_FAIL_ALREADY_HAVE);
			else if (P.m_Notes.Count >= P.m_Town.MaxNoteCount)
				NoteResult(P, ENoteResult.ENR_FAIL_FULL);
			else
			{
				P.m_Notes.Add(Number);
				SetPlayer(P, "NoteCount", P.m_Notes.Count);
				NoteResult(P, ENoteResult.ENR_SUCCESS_ADD);
			}
		}

		static void OnRemoveNote(Player P, EntityEvent Evt)
		{
			if (!P.m_Notes.Remove(Evt.CastTo<TownRequestRemoveNoteEvent>().QuestionNumber))
			{
				NoteResult(P, ENoteResult.ENR_FAIL_NOT_EXIST);
				return;
			}
			SetPlayer(P, "NoteCount", P.m_Notes.Count);
			NoteResult(P, ENoteResult.ENR_SUCCESS_REMOVE);
		}

		/// <summary>ExpandNoteCount more notes, up to Parameter's MaxNoteCount.</summary>
		static void OnExpandNote(Player P, EntityEvent Evt)
		{
			Parameter Param = TableManager.GetParameterData();
			int Count = P.m_Town.MaxNoteCount + Param.ExpandNoteCount;
			if (Count > Param.MaxNoteCount)
			{
				NoteResult(P, ENoteResult.ENR_FAIL_MAXIMUM_COUNTS);
				return;
			}
			SetPlayer(P, "MaxNoteCount", Count);
			NoteResult(P, ENoteResult.ENR_SUCCESS_EXPAND);
		}

		static void NoteResult(Player P, ENoteResult Result)
		{
			TownNotifyNoteResultEvent Evt = new TownNotifyNoteResultEvent();
			Evt.Result = (byte)Result;
			Notify(P, TOWN, Evt, Result.ToString());
		}

		// ===== Mail =====

		/// <summary>Delete, expire or take the attachment: the mail goes; it stays if its item finds no room in the bag.</summary>
		static void OnMailOperation(Player P, EntityEvent Evt)
		{
			MailRequestOperationEvent Operation = Evt.CastTo<MailRequestOperationEvent>();
			MailRequestOperationEvent.EMailOperationType Kind = (MailRequestOperationEvent.EMailOperationType)Operation.Operation;
			MailEntity Mail = P.m_Mails.Find(Each => Each.ID.GetID() == Operation.MailEntityID) as MailEntity;
			if (Mail == null || Kind == MailRequestOperationEvent.EMailOperationType.EMOT_NONE)
				P.m_Session.Log("refused: no mail " + Operation.MailEntityID + " or no operation");
			else if (Kind == MailRequestOperationEvent.EMailOperationType.EMOT_GET_ITEM && !Grant(P, Mail.Appendix, Mail.ItemID, Mail.Count))
				P.m_Session.Log("refused: mail " + Mail.ID.GetID() + "'s item, the bag is full");
			else
				DropMail(P, Mail);
		}

		/// <summary>Each gift's SocietyGift row arrives, and the gift goes.</summary>
		static void OnGetGift(Player P, EntityEvent Evt)
		{
			foreach (ulong ID in Evt.CastTo<MailRequestGetGiftEvent>().m_GiftList)
			{
				MailGiftEntity Gift = P.m_Mails.Find(Each => Each.ID.GetID() == ID) as MailGiftEntity;
				SocietyGift Row = Gift != null ? TableManager.GetSocietyGift(Gift.GiftID) : null;
				if (Row == null || !Grant(P, Row.Appendix, Row.Parameter1, Row.Appendix == (uint)EMailAppendixType.EMAT_ITEM ? Row.Parameter2 : Row.Parameter1))
					P.m_Session.Log("refused: gift " + ID + " is unknown or its item finds no room");
				else
					DropMail(P, Gift);
			}
		}

		/// <summary>A mail to the sender, as written (the debug console's sendmail), while the mailbox has room.</summary>
		static void OnSendMail(Player P, EntityEvent Evt)
		{
			MailRequestSendMailEvent Send = Evt.CastTo<MailRequestSendMailEvent>();
			SendMail(P, Send.Message, Send.Content, Send.Appendix, Send.ItemID, Send.Count);
		}

		/// <summary>A mail to the player, while the mailbox has room; false if it had none.</summary>
		static bool SendMail(Player P, string Message, string Content, byte Appendix, ushort ItemID, uint Count)
		{
			if (P.m_Mails.OfType<MailEntity>().Count() >= TableManager.GetParameterData().MailBoxSize)
			{
				P.m_Session.Log("refused: the mailbox is full");
				return false;
			}
			P.m_Mails.Add(Show(P, MAIL, Make(MailEntity.GetStaticClassID(), "PlayerID", P.m_Char.m_PlayerID, "Message", Message,
				"Content", Content, "Appendix", Appendix, "ItemID", ItemID, "Count", Count, "SendTime", Now(), "Unread", true)));
			return true;
		}

		/// <summary>A coupon of coupons.tsv the player has not used sends its mail; a used or unknown one is refused.</summary>
		static void OnUseCoupon(Player P, EntityEvent Evt)
		{
			string Serial = Evt.CastTo<MailRequestUseCouponEvent>().Serial;
			MailCouponEntity Coupon;
			if (!s_Coupons.TryGetValue(Serial, out Coupon) || P.m_Coupons.Contains(Serial))
				P.m_Session.Log("refused: coupon \"" + Serial + "\" is unknown or used");
			else if (SendMail(P, Coupon.Message, Coupon.Content, Coupon.Appendix, Coupon.ItemID, Coupon.Count))
				P.m_Coupons.Add(Serial);
		}

		static void DropMail(Player P, Entity Mail)
		{
			P.m_Mails.Remove(Mail);
			Destroy(P, MAIL, Mail);
		}

		/// <summary>A mail attachment arrives (EMailAppendixType): Count of the item into the bag, or Count energy, coins or gems.</summary>
		static bool Grant(Player P, uint Appendix, uint ItemID, uint Count)
		{
			TownPlayerEntity Town = P.m_Town;
			switch ((EMailAppendixType)Appendix)
			{
				case EMailAppendixType.EMAT_ITEM:
					return AddItems(P, (ushort)ItemID, (ushort)Count);
				case EMailAppendixType.EMAT_ENERGY:
					SetPlayer(P, "Energy", Math.Min(255, Town.Energy + Count));
					break;
				case EMailAppendixType.EMAT_MONEY:
					SetPlayer(P, "Money", Math.Min(uint.MaxValue, (ulong)Town.Money + Count));
					break;
				case EMailAppendixType.EMAT_GEM:
					SetPlayer(P, "Gem", Math.Min(uint.MaxValue, (ulong)Town.Gem + Count));
					break;
			}
			return true;
		}

		// ===== Friends =====

		/// <summary>Another known player: a SocietyEntity for each, the inviter's sent, the invitee's waiting for an answer.</summary>
		static void OnInvite(Player P, EntityEvent Evt)
		{
			ulong ID = Evt.CastTo<SocietyRequestInviteEvent>().InviteeID;
			ushort Max = TableManager.GetParameterData().MaxFriendCount;
			Player Invitee;
			if (!s_Players.TryGetValue(ID, out Invitee) || Invitee == P)
				SocietyError(P, ESocietyErrorType.ESET_PLAYER_NOT_FOUND);
			else if (P.m_Society.ContainsKey(ID))
				SocietyError(P, ESocietyErrorType.ESET_UNKNOWN_ERROR);
			else if (P.m_Society.Count >= Max)
				SocietyError(P, ESocietyErrorType.ESET_FRIEND_FULL);
			else if (Invitee.m_Society.Count >= Max)
				SocietyError(P, ESocietyErrorType.ESET_INVITEE_FRIEND_FULL);
			else
			{
				Relate(P, Invitee, ESocietyEntityState.ESES_SEND_INVITE);
				Relate(Invitee, P, ESocietyEntityState.ESES_WAIT_AGREE);
			}
		}

		static void OnAgree(Player P, EntityEvent Evt)
		{
			SocietyRequestAgreeEvent Agree = Evt.CastTo<SocietyRequestAgreeEvent>();
			SocietyEntity Invite;
			if (!P.m_Society.TryGetValue(Agree.HostID, out Invite) || Invite.State != (byte)ESocietyEntityState.ESES_WAIT_AGREE)
			{
				P.m_Session.Log("refused: no invitation from " + Agree.HostID);
				return;
			}
			Player Host = s_Players[Agree.HostID];
			if (!Agree.Agree)
			{
				Unrelate(P, Host);
				Unrelate(Host, P);
				return;
			}
			Update(P, SOCIETY, Invite, "State", (byte)ESocietyEntityState.ESES_APPROVE);
			Update(Host, SOCIETY, Host.m_Society[P.m_Char.m_PlayerID], "State", (byte)ESocietyEntityState.ESES_APPROVE);
			Counts(P);
			Counts(Host);
		}

		static void OnRemoveFriend(Player P, EntityEvent Evt)
		{
			ulong ID = Evt.CastTo<SocietyRequestRemoveEvent>().TargetID;
			if (!P.m_Society.ContainsKey(ID))
			{
				P.m_Session.Log("refused: " + ID + " is no friend");
				return;
			}
			Unrelate(P, s_Players[ID]);
			Unrelate(s_Players[ID], P);
		}

		/// <summary>
		/// The SocietyGift row, within the sender's scholarship, becomes a MailGiftEntity for the friend (FriendID 0: every
		/// friend) whose GiftTime has come, while the friend's gift box has room; GiftTime moves FriendGiftResetTime hours on.
		/// </summary>
		static void OnGift(Player P, EntityEvent Evt)
		{
			SocietyRequestGiftEvent Gift = Evt.CastTo<SocietyRequestGiftEvent>();
			SocietyGift Row = TableManager.GetSocietyGift(Gift.GiftID);
			Parameter Param = TableManager.GetParameterData();
			ulong Time = Now();
			List<SocietyEntity> Friends = P.m_Society.Values.Where(Each => Each.State == (byte)ESocietyEntityState.ESES_APPROVE
				&& Each.GiftTime <= Time && (Gift.FriendID == 0 || Each.TargetID == Gift.FriendID)).ToList();
			if (Row == null || !Row.Enable || Row.SchoolLevel > P.m_Town.Scholarship)
			{
				P.m_Session.Log("refused: gift " + Gift.GiftID + " is not given at this scholarship");
				return;
			}
			if (Friends.Count == 0)
				P.m_Session.Log("refused: no friend may have a gift now");
			foreach (SocietyEntity Friend in Friends)
			{
				Player Receiver = s_Players[Friend.TargetID];
				if (Receiver.m_Mails.OfType<MailGiftEntity>().Count() >= Param.GiftBoxSize)
				{
					P.m_Session.Log("refused: " + Receiver.m_Char.m_Name + "'s gift box is full");
					continue;
				}
				Receiver.m_Mails.Add(Show(Receiver, MAIL, Make(MailGiftEntity.GetStaticClassID(), "PlayerID", Friend.TargetID,
					"GiftID", Gift.GiftID, "SenderName", P.m_Char.m_Name, "SendTime", Time, "Unread", true)));
				Update(P, SOCIETY, Friend, "GiftTime", Time + Param.FriendGiftResetTime * 3600UL);
			}
		}

		/// <summary>Up to MaxRandomFriend other known players who are not yet friends, in random order.</summary>
		static void OnRandomFriend(Player P, EntityEvent Evt)
		{
			Random Order = new Random();
			SocietyNotifyRandomFriendEvent Strangers = new SocietyNotifyRandomFriendEvent();
			foreach (Player Other in s_Players.Values.Where(Each => Each != P && !P.m_Society.ContainsKey(Each.m_Char.m_PlayerID))
				.OrderBy(Each => Order.Next()).Take(TableManager.GetParameterData().MaxRandomFriend))
				Strangers.m_SocietyList.Add(SocietyData(Other));
			Notify(P, SOCIETY, Strangers, "", E => WriteSocietyList(E, Strangers.m_SocietyList));
		}

		static void OnSearch(Player P, EntityEvent Evt)
		{
			Player Found;
			SocietyNotifySearchEvent Search = new SocietyNotifySearchEvent();
			if (s_Players.TryGetValue(Evt.CastTo<SocietyRequestSearchEvent>().SearchID, out Found))
				Search.m_SocietyList.Add(SocietyData(Found));
			Notify(P, SOCIETY, Search, "", E => WriteSocietyList(E, Search.m_SocietyList));
		}

		/// <summary>Binding needs the SNS's own service, which is not rebuilt: the answer is a failure (1).</summary>
		static void OnBindSNS(Player P, EntityEvent Evt)
		{
			SocietyNotifyBindSNSResultEvent Result = new SocietyNotifyBindSNSResultEvent();
			Result.Result = 1;
			Notify(P, SOCIETY, Result, "failed");
		}

		static void SocietyError(Player P, ESocietyErrorType Error)
		{
			SocietyNotifyErrorEvent Evt = new SocietyNotifyErrorEvent();
			Evt.ErrorType = (byte)Error;
			Notify(P, SOCIETY, Evt, Error.ToString());
		}

		static void Relate(Player Owner, Player Target, ESocietyEntityState State)
		{
			Entity Relation = Make(SocietyEntity.GetStaticClassID(), "OwnerID", Owner.m_Char.m_PlayerID, "TargetID", Target.m_Char.m_PlayerID, "State", (byte)State);
			Set(Relation, About(Target));
			Owner.m_Society[Target.m_Char.m_PlayerID] = (SocietyEntity)Show(Owner, SOCIETY, Relation);
			Counts(Owner);
		}

		static void Unrelate(Player Owner, Player Target)
		{
			Destroy(Owner, SOCIETY, Owner.m_Society[Target.m_Char.m_PlayerID]);
			Owner.m_Society.Remove(Target.m_Char.m_PlayerID);
			Counts(Owner);
		}

		/// <summary>What a SocietyEntity tells of its target.</summary>
		static object[] About(Player Target)
		{
			return new object[] { "TargetName", Target.m_Char.m_Name, "PlayerLevel", Target.m_Town.Level, "Scholarship", Target.m_Town.Scholarship,
				"Online", Target.m_Session != null, "LogoutTime", Target.m_LogoutTime };
		}

		/// <summary>A fight's level-up: the player's friends' entities of the player.</summary>
		public static void TellFriends(ulong PlayerID)
		{
			TellFriends(s_Players[PlayerID]);
		}

		/// <summary>The player's friends' entities of the player, as the player comes or goes, or its level or scholarship changes.</summary>
		static void TellFriends(Player P)
		{
			foreach (ulong ID in P.m_Society.Keys)
				Update(s_Players[ID], SOCIETY, s_Players[ID].m_Society[P.m_Char.m_PlayerID], About(P));
		}

		/// <summary>The society player's FriendCount and WaitCount, while the player is here.</summary>
		static void Counts(Player P)
		{
			if (P.m_Session == null)
				return;
			Update(P, SOCIETY, Own(P, SOCIETY), "FriendCount", P.m_Society.Values.Count(Each => Each.State == (byte)ESocietyEntityState.ESES_APPROVE),
				"WaitCount", P.m_Society.Values.Count(Each => Each.State == (byte)ESocietyEntityState.ESES_WAIT_AGREE));
		}

		static SSocietyData SocietyData(Player Other)
		{
			SSocietyData Data = new SSocietyData();
			Data.m_unTargetID = Other.m_Char.m_PlayerID;
			Data.m_strName = Other.m_Char.m_Name;
			Data.m_usLevel = Other.m_Town.Level;
			Data.m_usScholarship = Other.m_Town.Scholarship;
			Data.m_bOnline = Other.m_Session != null;
			Data.m_logoutTime = Other.m_LogoutTime;
			return Data;
		}

		/// <summary>As the client's Deserialize reads the list, which takes the scholarship as one byte (Serialize writes two).</summary>
		static void WriteSocietyList(StreamEncoder E, List<SSocietyData> Society)
		{
			E.EncodeUShort((ushort)Society.Count);
			foreach (SSocietyData Data in Society)
			{
				E.EncodeUInt64(Data.m_unTargetID);
				E.EncodeString(Data.m_strName);
				E.EncodeUShort(Data.m_usLevel);
				E.EncodeByte((byte)Data.m_usScholarship);
				E.EncodeBool(Data.m_bOnline);
				E.EncodeUInt64(Data.m_logoutTime);
			}
		}

		// ===== Rankings =====

		/// <summary>
		/// The ranked rows, best first: the known players by score (rank type 0) or PK score (1); the PK ranking holds
		/// the duel bots of rivals.tsv as well, the players the PK server offers as rivals.
		/// </summary>
		internal static List<SRankInfo> Ranking(byte RankType)
		{
			List<SRankInfo> Rows = s_Players.Values.Select(Each => new SRankInfo { PlayerID = Each.m_Char.m_PlayerID, Name = Each.m_Char.m_Name,
				Scholarship = Each.m_Town.Scholarship, Value1 = RankType == 0 ? Each.m_Town.Score : Each.m_Town.PKScore, Value2 = Each.m_Town.Level }).ToList();
			if (RankType == 1)
				Rows.AddRange(FightAnswers.s_Bots.Select(Bot => new SRankInfo { PlayerID = Bot.ID, Name = Bot.Name, Scholarship = (ushort)Bot.Scholarship,
					Value1 = Bot.PKScore, Value2 = Bot.Level }));
			Rows = Rows.OrderByDescending(Row => Row.Value1).ThenBy(Row => Row.PlayerID).ToList();
			for (int i = 0; i < Rows.Count; ++i)
			{
				SRankInfo Row = Rows[i];
				Row.Rank = (uint)i + 1;
				Rows[i] = Row;
			}
			return Rows;
		}

		/// <summary>The top ten and the player's own row; the player's rank goes on the rank player entity first.</summary>
		static void OnRankingList(Player P, EntityEvent Evt)
		{
			RankNotifyRankingListEvent Top = new RankNotifyRankingListEvent();
			Top.RankType = Evt.CastTo<RankRequestRankingListEvent>().RankType;
			Top.m_RankList.AddRange(Ranking(Top.RankType).Where(Row => Row.Rank <= 10 || Row.PlayerID == P.m_Char.m_PlayerID));
			OwnRank(P, Top.RankType);
			Notify(P, RANK, Top);
		}

		/// <summary>A PK duel changed the player's PK score: its PK rank goes on the rank player entity.</summary>
		public static void OnPKScore(ulong PlayerID)
		{
			OwnRank(s_Players[PlayerID], 1);
		}

		static void OnGmRanking(Player P, EntityEvent Evt)
		{
			OwnRank(P, Evt.CastTo<GmRequestRankingEvent>().RankType);
		}

		static void OwnRank(Player P, byte RankType)
		{
			RankPlayerEntity Rank = (RankPlayerEntity)Own(P, RANK);
			uint Place = TownAnswers.Place(P.m_Char, RankType);
			if (Place != (RankType == 0 ? Rank.ScoreRank : Rank.PKScoreRank))
				Update(P, RANK, Rank, RankType == 0 ? "ScoreRank" : "PKScoreRank", Place);
		}

		/// <summary>The character's place in the ranking, as Ranking orders it; a new character's by a new town player's values.</summary>
		public static uint Place(Character Char, byte RankType)
		{
			Player P;
			TownPlayerEntity Town = s_Players.TryGetValue(Char.m_PlayerID, out P) ? P.m_Town : new TownPlayerEntity();
			ulong Mine = RankType == 0 ? Town.Score : Town.PKScore;
			return 1 + (uint)Ranking(RankType).Count(Row => Row.PlayerID != Char.m_PlayerID && (Row.Value1 > Mine || Row.Value1 == Mine && Row.PlayerID < Char.m_PlayerID));
		}

		// ===== Chat rooms =====

		/// <summary>A new room, its maker in it.</summary>
		static void OnCreateRoom(Player P, EntityEvent Evt)
		{
			uint Room = Evt.CastTo<ChatCreateRoomEvent>().RoomID;
			if (s_Rooms.ContainsKey(Room))
			{
				P.m_Session.Log("refused: chat room " + Room + " exists");
				return;
			}
			LeaveRoom(P, Own(P, CHAT));
			s_Rooms[Room] = new List<Player> { P };
			P.m_Session.Log("chat room " + Room + " made");
		}

		/// <summary>Into a room: the newcomer's chat entity on each member's client, and theirs on its own.</summary>
		static void OnJoinRoom(Player P, EntityEvent Evt)
		{
			uint Room = Evt.CastTo<ChatJoinRoomEvent>().RoomID;
			List<Player> Members;
			if (!s_Rooms.TryGetValue(Room, out Members) || Members.Contains(P))
			{
				P.m_Session.Log("refused: no chat room " + Room + " to join");
				return;
			}
			LeaveRoom(P, Own(P, CHAT));
			foreach (Player M in Members)
			{
				Show(M, CHAT, Own(P, CHAT));
				Show(P, CHAT, Own(M, CHAT));
			}
			Members.Add(P);
		}

		/// <summary>Out of its room, if in one: the player's chat entity (Mine) leaves the others' clients, and theirs its own
		/// while it is here.</summary>
		static void LeaveRoom(Player P, Entity Mine)
		{
			foreach (KeyValuePair<uint, List<Player>> Room in s_Rooms.ToList())
			{
				if (!Room.Value.Remove(P))
					continue;
				foreach (Player M in Room.Value)
				{
					Destroy(M, CHAT, Mine);
					Destroy(P, CHAT, Own(M, CHAT));
				}
				if (Room.Value.Count == 0)
					s_Rooms.Remove(Room.Key);
				Console.WriteLine(P.m_Char.m_Name + " left chat room " + Room.Key);
			}
		}

		/// <summary>The line, on the speaker's chat entity, to everyone in the speaker's room.</summary>
		static void OnRoomChat(Player P, EntityEvent Evt)
		{
			List<Player> Members = s_Rooms.Values.FirstOrDefault(Each => Each.Contains(P));
			if (Members == null)
			{
				P.m_Session.Log("refused: not in a chat room");
				return;
			}
			ChatRoomChatEvent Line = new ChatRoomChatEvent();
			Line.Text = Evt.CastTo<ChatRoomChatEvent>().Text;
			foreach (Player M in Members)
				Notify(M, CHAT, Line, "", null, P.m_Char.m_PlayerID);
		}

		// ===== Entities =====

		/// <summary>Days the server's clock has been moved on from the console ("day").</summary>
		static ulong s_DaysOn;

		public static void NextDay()
		{
			s_DaysOn++;
			Console.WriteLine("the clock is " + s_DaysOn + " day(s) on");
		}

		/// <summary>Seconds since 1970 in UTC (moved on by the console's days), as the client counts GiftTime, SendTime and the energy's times.</summary>
		static ulong Now()
		{
			return (ulong)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds + s_DaysOn * 86400;
		}

		static Entity Own(Player P, EGatewayChannelID Channel)
		{
			return P.m_Session.GetChannel((ushort)Channel)[P.m_Char.m_PlayerID];
		}

		static object Get(Entity Ent, string Name)
		{
			PropertyList Properties = Ent.GetPropertyList();
			return Properties.GetPropertyDetail(Properties.GetPropertyIndex(Name)).Info.GetValue(Ent, null);
		}

		/// <summary>Values are name, value pairs, as Session.CreateEntity takes them.</summary>
		internal static void Set(Entity Ent, params object[] Values)
		{
			PropertyList Properties = Ent.GetPropertyList();
			for (int i = 0; i < Values.Length; i += 2)
			{
				PropertyDetail Detail = Properties.GetPropertyDetail(Properties.GetPropertyIndex((string)Values[i]));
				Detail.Info.SetValue(Ent, Convert.ChangeType(Values[i + 1], Detail.Info.PropertyType), null);
			}
		}

		/// <summary>A new entity with a new id, on no client yet.</summary>
		static Entity Make(int ClassID, params object[] Values)
		{
			Entity Ent = ClassLibrary<Entity>.Create(ClassID);
			Ent.ID = new EntityID(s_NextID++);
			Set(Ent, Values);
			return Ent;
		}

		/// <summary>The entity made, with all its values, on the client of a player who is here; that copy is the one kept from then on.</summary>
		static T Show<T>(Player P, EGatewayChannelID Channel, T Ent) where T : Entity
		{
			if (P.m_Session == null)
				return Ent;
			List<object> Values = new List<object>();
			PropertyList Properties = Ent.GetPropertyList();
			for (int i = 0; i < Properties.GetPropertyCount(); ++i)
				Values.AddRange(new object[] { Properties.GetPropertyDetail(i).Name, Properties.GetPropertyDetail(i).Info.GetValue(Ent, null) });
			return (T)P.m_Session.CreateEntity(Channel, Ent.GetClassID(), Ent.ID.GetID(), Values.ToArray());
		}

		/// <summary>Sets values of the town player, its battle values on the game player too, and keeps the character's own; a level or
		/// scholarship is told to the player's friends.</summary>
		static void SetPlayer(Player P, params object[] Values)
		{
			Update(P, TOWN, P.m_Town, Values);
			if (Values.Contains("Level") || Values.Contains("Scholarship"))
				TellFriends(P);
			Entity Game = Own(P, EGatewayChannelID.EGCID_GAME);
			List<object> Battle = new List<object>();
			for (int i = 0; i < Values.Length; i += 2)
				if (Game.GetPropertyList().GetPropertyIndex((string)Values[i]) >= 0)
					Battle.AddRange(new object[] { Values[i], Values[i + 1] });
			if (Battle.Count > 0)
				Update(P, EGatewayChannelID.EGCID_GAME, Game, Battle.ToArray());
			Character Char = P.m_Char;
			TownPlayerEntity Town = P.m_Town;
			Char.m_Level = Town.Level;
			Char.m_Exp = Town.Exp;
			Char.m_Energy = Town.Energy;
			Char.m_Money = Town.Money;
			Char.m_Gem = Town.Gem;
			Char.m_Weapon = Town.Weapon;
			Char.m_Head = Town.Head;
			Char.m_Body = Town.Body;
			Char.m_Face = Town.Face;
			Char.m_Hair = Town.Hair;
		}

		/// <summary>Sets the values and, for a player who is here, on the client (Session.SendUpdate).</summary>
		static void Update(Player P, EGatewayChannelID Channel, Entity Ent, params object[] Values)
		{
			Set(Ent, Values);
			if (P.m_Session == null || Values.Length == 0)
				return;
			List<string> Written = P.m_Session.SendUpdate(Channel, Ent, Values);
			P.m_Session.Log("updated " + Ent.GetType().Name + " " + Ent.ID.GetID() + " on " + Channel + ": " + string.Join(", ", Written));
		}

		/// <summary>[132][u16 channel][133][2][u64 id], for a player who is here.</summary>
		static void Destroy(Player P, EGatewayChannelID Channel, Entity Ent)
		{
			if (P.m_Session == null)
				return;
			P.m_Session.GetChannel((ushort)Channel).Remove(Ent.ID.GetID());
			P.m_Session.Send(E => Session.Header(E, Channel, ENTITY_DESTROY, Ent.ID.GetID()));
			P.m_Session.Log("destroyed " + Ent.GetType().Name + " " + Ent.ID.GetID() + " on " + Channel);
		}

		/// <summary>The answer event to the player's entity on the channel (or, given its ID, another entity on the player's
		/// client), by Session.SendEvent.</summary>
		static void Notify(Player P, EGatewayChannelID Channel, EntityEvent Evt, string Note = "", Action<StreamEncoder> Write = null, ulong ID = 0)
		{
			if (ID == 0)
				ID = P.m_Char.m_PlayerID;
			P.m_Session.SendEvent(Channel, ID, Evt, Write);
			P.m_Session.Log("answer " + Session.Describe(Evt) + (Note.Length > 0 ? " (" + Note + ")" : "") + " to entity " + ID + " on " + Channel);
		}
	}
}
