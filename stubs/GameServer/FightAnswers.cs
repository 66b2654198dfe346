// Stand-in for the game's server (the game and match servers behind the fights), which is not part of this
// repository: the answers to the level fight and PK duel requests, decided here from the tables, questions.tsv
// and rivals.tsv. A level fight runs on the town channel (TownComponent), a PK duel on the game channel
// (GameComponent); each answer goes back on the channel its request came on.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using ClientComponents;
using EntityLibrary;
using Peldevio;

namespace GameServer
{
	/// <summary>One session's fight: the level, map and difficulty it selected, then a level fight or a PK duel.</summary>
	public class Fight
	{
		public ushort m_MapID;
		public Level m_Level;
		public ushort m_Difficulty;
		public bool m_Running;
		public EGatewayChannelID m_Channel;
		/// <summary>The player's side: its entity on the fight's channel (HP, MaxHP, Attack, function items).</summary>
		public BattleEntity m_Player;
		/// <summary>The other side: the level's NPC of this round (null until spawned), or the PK rival.</summary>
		public BattleEntity m_Npc;
		public int m_Round;
		public int m_Asked;
		/// <summary>The question waiting for its answer; null when none is.</summary>
		public Question m_Current;
		public DateTime m_AskedAt;
		public Timer m_Timer;
		public byte m_Right;
		public byte m_RivalRight;
		public double m_Seconds;
		public bool m_WaitRevive;
		/// <summary>The PK rival; PlayerID 0 in a level fight.</summary>
		public SPKInfo m_Rival;
		public List<SPKInfo> m_Rivals = new List<SPKInfo>();
		/// <summary>Set once the client dropped its game channel entities (leave result on that channel).</summary>
		public bool m_GameEntityGone;
		public string m_Winner = string.Empty;
		public string m_Loser = string.Empty;
	}

	public static class FightAnswers
	{
		/// <summary>Questions a PK duel asks; PKFightingStage shows the count out of 25.</summary>
		public const int PK_QUESTIONS = 25;

		static ConditionalWeakTable<Session, Fight> s_Fights = new ConditionalWeakTable<Session, Fight>();
		public static List<Question> s_Questions = new List<Question>();
		public static List<FakePlayer> s_Bots = new List<FakePlayer>();
		/// <summary>Ids for the reward items' entities, far above the players' ids.</summary>
		static ulong s_NextItemEntityID = 9000000000;

		/// <summary>Loads questions.tsv and rivals.tsv beside the program and registers the fight answers.</summary>
		public static bool Register()
		{
			foreach (string[] Row in ReadTsv("questions.tsv"))
			{
				Question Q = new Question();
				Q.Number = uint.Parse(Row[0]);
				Q.MapID = uint.Parse(Row[1]);
				Q.QuestType = uint.Parse(Row[2]);
				Q.QuestionText = Row[3];
				Q.Selection1 = Row[4];
				Q.Selection2 = Row[5];
				Q.Selection3 = Row[6];
				Q.Selection4 = Row[7];
				Q.Answer = uint.Parse(Row[8]);
				Q.Question1 = Row[9];
				Q.Question2 = Row[10];
				Q.Question3 = Row[11];
				Q.Question4 = Row[12];
				s_Questions.Add(Q);
			}
			foreach (string[] Row in ReadTsv("rivals.tsv"))
			{
				FakePlayer Bot = new FakePlayer();
				Bot.ID = uint.Parse(Row[0]);
				Bot.Level = uint.Parse(Row[1]);
				Bot.Scholarship = uint.Parse(Row[2]);
				Bot.Name = Row[3];
				Bot.CharacterInfo = Row[4];
				Bot.PKScore = uint.Parse(Row[5]);
				s_Bots.Add(Bot);
			}
			Console.WriteLine("fight answers: " + s_Questions.Count + " questions, " + s_Bots.Count + " rivals");

			Session.s_EventAnswers[TownRequestSelectGameModeEvent.GetStaticClassID()] = OnSelectGameMode;
			Session.s_EventAnswers[GameRequestSelectMapEvent.GetStaticClassID()] = OnSelectMap;
			Session.s_EventAnswers[GameRequestSelectLevelEvent.GetStaticClassID()] = OnSelectLevel;
			Session.s_EventAnswers[GameRequestSelectDifficultyEvent.GetStaticClassID()] = OnSelectDifficulty;
			Session.s_EventAnswers[GameRequestQuestionEvent.GetStaticClassID()] = OnRequestQuestion;
			Session.s_EventAnswers[GameRequestAnswerEvent.GetStaticClassID()] = OnAnswer;
			Session.s_EventAnswers[GameRequestUseFunctionEvent.GetStaticClassID()] = OnUseFunction;
			Session.s_EventAnswers[GameRequestConfirmReviveEvent.GetStaticClassID()] = OnConfirmRevive;
			Session.s_EventAnswers[GameRequestLeaveRoomEvent.GetStaticClassID()] = OnLeaveRoom;
			Session.s_EventAnswers[MatchRequestPVCGameEvent.GetStaticClassID()] = OnPVCGame;
			Session.s_EventAnswers[MatchRequestPKReportEvent.GetStaticClassID()] = OnPKReport;
			Session.s_EventAnswers[GameRequestSelectPKRivalEvent.GetStaticClassID()] = OnSelectPKRival;
			return true;
		}

		/// <summary>The rows of a tab-separated file beside the program, without its header line.</summary>
		internal static IEnumerable<string[]> ReadTsv(string Name)
		{
			return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, Name)).Skip(1).Where(Line => Line != string.Empty).Select(Line => Line.Split('\t'));
		}

		//======================================================
		// The rules
		//======================================================

		/// <summary>
		/// The level-unlock rule, as LevelSelectSystem.CheckCondition has it for EPM_CONDITION levels: such a level
		/// opens at its MinLevel; levels of the other period modes are open here (their time windows are the client's).
		/// </summary>
		public static bool IsUnlocked(Level Row, byte PlayerLevel)
		{
			return Row.PeriodMode != (uint)LevelSelect.EPeriodMode.EPM_CONDITION || Row.MinLevel <= PlayerLevel;
		}

		/// <summary>Seconds to answer a question at a difficulty: Parameter's QuestionAnswerTime1 to 3, as FightingStage picks them.</summary>
		public static ushort AnswerTime(ushort Difficulty)
		{
			Parameter Param = TableManager.GetParameterData();
			if (Difficulty == 1)
				return Param.QuestionAnswerTime1;
			if (Difficulty == 2)
				return Param.QuestionAnswerTime2;
			return Param.QuestionAnswerTime3;
		}

		/// <summary>The answer timer: an answer counts only within AnswerTime seconds of the question (or of its restart).</summary>
		public static bool InTime(DateTime AskedAt, DateTime AnsweredAt, ushort Seconds)
		{
			return (AnsweredAt - AskedAt).TotalSeconds <= Seconds;
		}

		/// <summary>
		/// The answer checks, by question type. True/false (0): 1 for true, 0 for false. Choice (1): the 1-based place of
		/// the right option in the list sent. Match (2): left item n (thousands first) gives the 1-based place, among the
		/// right-hand options as sent, of its partner, as QuestionsMatch builds it. Sort (3): the n-th pick (thousands
		/// first) gives the 1-based place, in the list as sent, of the option that belongs n-th, as QuestionsSort builds it.
		/// The file holds each question's answer in that form.
		/// </summary>
		public static bool IsRight(Question Q, ushort Answer)
		{
			if (Q.QuestType == 2 || Q.QuestType == 3)
				return Digits(Answer) == Digits((ushort)Q.Answer) && string.Concat(Digits(Answer).OrderBy(Digit => Digit)) == "1234";
			return Answer == Q.Answer;
		}

		/// <summary>The four decimal digits of a match or sort answer, thousands first.</summary>
		public static string Digits(ushort Answer)
		{
			return (Answer % 10000).ToString("D4");
		}

		/// <summary>The PK rival answers right on every second round (rounds counted from 1).</summary>
		public static bool RivalIsRight(int Round)
		{
			return Round % 2 == 0;
		}

		/// <summary>
		/// The PK win rule: a side at 0 HP loses; else more right answers win; else more HP left wins; else a draw.
		/// </summary>
		public static EPKResult PKResult(byte PlayerRight, byte RivalRight, ushort PlayerHP, ushort RivalHP)
		{
			if (RivalHP == 0)
				return EPKResult.EPKR_WIN_RIVAL_DIE;
			if (PlayerHP == 0)
				return EPKResult.EPKR_LOSE_DIE;
			if (PlayerRight != RivalRight)
				return PlayerRight > RivalRight ? EPKResult.EPKR_WIN_CORRECT_COUNTS : EPKResult.EPKR_LOSE_CORRECT_COUNTS;
			if (PlayerHP != RivalHP)
				return PlayerHP > RivalHP ? EPKResult.EPKR_WIN_HP : EPKResult.EPKR_LOSE_HP;
			return EPKResult.EPKR_DRAW;
		}

		/// <summary>A level fight's rank, 1 (C) to 4 (S): the score against the level's upper bounds.</summary>
		public static byte RankOf(Level Row, uint Score)
		{
			if (Score <= Row.RankCUpperBound)
				return 1;
			if (Score <= Row.RankBUpperBound)
				return 2;
			if (Score <= Row.RankAUpperBound)
				return 3;
			return 4;
		}

		//======================================================
		// Sending
		//======================================================

		static Fight Of(Session Sess)
		{
			return s_Fights.GetValue(Sess, S => new Fight());
		}

		static Character CharOf(Session Sess)
		{
			return Program.s_Characters[Sess.Account];
		}

		static EGatewayChannelID ChannelOf(Entity Ent)
		{
			if (Ent is TownPlayerEntity)
				return EGatewayChannelID.EGCID_TOWN;
			if (Ent is GamePlayerEntity)
				return EGatewayChannelID.EGCID_GAME;
			return EGatewayChannelID.EGCID_MATCH;
		}

		/// <summary>Sends an event to the player's entity on a channel (Session.SendEvent).</summary>
		static void Notify(Session Sess, EGatewayChannelID Channel, EntityEvent Evt, Action<StreamEncoder> Write = null)
		{
			Sess.SendEvent(Channel, CharOf(Sess).m_PlayerID, Evt, Write);
			Console.WriteLine("  answer to " + Sess.Account + " on " + Channel + ": " + Session.Describe(Evt));
		}

		/// <summary>Sets the entity's values here and sends them (Session.SendUpdate). Values are name, value pairs.</summary>
		static void Update(Session Sess, EGatewayChannelID Channel, Entity Ent, params object[] Values)
		{
			TownAnswers.Set(Ent, Values);
			List<string> Written = Sess.SendUpdate(Channel, Ent, Values);
			Console.WriteLine("  update to " + Sess.Account + " on " + Channel + ": " + Ent.GetType().Name + " " + string.Join(", ", Written));
		}

		/// <summary>A rival as the client's Deserialize reads it (MaxHP as a ushort, where SPKInfo's Serialize writes a uint).</summary>
		static void WriteRival(StreamEncoder E, SPKInfo Rival)
		{
			E.EncodeUInt64(Rival.PlayerID);
			E.EncodeString(Rival.Name);
			E.EncodeString(Rival.CharacterInfo);
			E.EncodeUShort(Rival.Scholarship);
			E.EncodeUInt(Rival.Score);
			E.EncodeUInt(Rival.Rank);
			E.EncodeUShort(Rival.MaxHP);
		}

		//======================================================
		// Selecting a level
		//======================================================

		static void OnSelectGameMode(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			TownNotifySelectGameModeResultEvent Result = new TownNotifySelectGameModeResultEvent();
			// Single player (0) is the only mode, and only outside a fight.
			Result.Success = ((TownRequestSelectGameModeEvent)Evt).Mode == 0 && !F.m_Running;
			F.m_Level = null;
			Notify(Sess, EGatewayChannelID.EGCID_TOWN, Result);
		}

		static void OnSelectMap(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			F.m_MapID = ((GameRequestSelectMapEvent)Evt).MapID;
			GameNotifySelectMapResuleEvent Result = new GameNotifySelectMapResuleEvent();
			Result.Success = !F.m_Running && TableManager.GetLevelTable().m_Container.Values.Any(Row => Row.MapID == F.m_MapID);
			Notify(Sess, ChannelOf(Ent), Result);
		}

		/// <summary>A level of the selected map that exists and is unlocked; its energy is spent here, or the shortage told.</summary>
		static void OnSelectLevel(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			TownPlayerEntity Player = (TownPlayerEntity)Ent;
			Level Row = TableManager.GetLevel(F.m_MapID * 65536u + ((GameRequestSelectLevelEvent)Evt).LevelID);
			GameNotifySelectLevelResultEvent Result = new GameNotifySelectLevelResultEvent();
			Result.Success = !F.m_Running && Row != null && IsUnlocked(Row, Player.Level);
			if (Row != null && !IsUnlocked(Row, Player.Level))
				Console.WriteLine("  level " + Row.MapID + "/" + Row.LevelID + " is locked for " + Sess.Account + ": it opens at level " + Row.MinLevel);
			if (Result.Success && Player.Energy < Row.Energy)
			{
				Result.Success = false;
				TownNotifyEnergyNotEnoughEvent Short = new TownNotifyEnergyNotEnoughEvent();
				Short.EnergyType = (byte)EEnergyType.EET_ENERGY;
				Notify(Sess, EGatewayChannelID.EGCID_TOWN, Short);
			}
			if (Result.Success)
			{
				CharOf(Sess).m_Energy = (byte)(Player.Energy - Row.Energy);
				Update(Sess, EGatewayChannelID.EGCID_TOWN, Player, "Energy", CharOf(Sess).m_Energy);
				// The refill countdown, unless one runs: the next point is due EnergyRegenerationTime seconds on (Unix
				// seconds on the server's clock); TownAnswers.RegenerateEnergy gives the point back then.
				ulong Now = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
				if (Player.NextEnergyGenerationTime <= Now)
					Update(Sess, EGatewayChannelID.EGCID_TOWN, Player, "NextEnergyGenerationTime", Now + TableManager.GetParameterData().EnergyRegenerationTime);
			}
			F.m_Level = Result.Success ? Row : null;
			Notify(Sess, EGatewayChannelID.EGCID_TOWN, Result);
		}

		/// <summary>Difficulty 1 to 3 for the selected level; then the fight starts, the player at full HP.</summary>
		static void OnSelectDifficulty(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			ushort Difficulty = ((GameRequestSelectDifficultyEvent)Evt).Difficulty;
			GameNotifySelectDifficultyResultEvent Result = new GameNotifySelectDifficultyResultEvent();
			Result.Success = !F.m_Running && F.m_Level != null && Difficulty >= 1 && Difficulty <= 3;
			Notify(Sess, EGatewayChannelID.EGCID_TOWN, Result);
			if (!Result.Success)
				return;

			Start(Sess, F, EGatewayChannelID.EGCID_TOWN, (BattleEntity)Ent, Difficulty);
			F.m_Npc = null;
			GameNotifyGameStartEvent GameStart = new GameNotifyGameStartEvent();
			GameStart.MapID = (ushort)F.m_Level.MapID;
			GameStart.Level = (ushort)F.m_Level.LevelID;
			Notify(Sess, EGatewayChannelID.EGCID_TOWN, GameStart);
		}

		static void Start(Session Sess, Fight F, EGatewayChannelID Channel, BattleEntity Player, ushort Difficulty)
		{
			F.m_Running = true;
			F.m_Channel = Channel;
			F.m_Player = Player;
			F.m_Difficulty = Difficulty;
			F.m_Round = 0;
			F.m_Asked = 0;
			F.m_Current = null;
			F.m_Right = 0;
			F.m_RivalRight = 0;
			F.m_Seconds = 0;
			F.m_WaitRevive = false;
			F.m_Rival = new SPKInfo();
			if (Player.HP != Player.MaxHP)
				Update(Sess, Channel, Player, "HP", Player.MaxHP);
		}

		/// <summary>The NPC of this round from the Npc table; its BattleEntity holds its HP and attack here.</summary>
		static void Spawn(Session Sess, Fight F)
		{
			bool[] Bosses = { F.m_Level.IsBoss1, F.m_Level.IsBoss2, F.m_Level.IsBoss3, F.m_Level.IsBoss4, F.m_Level.IsBoss5,
				F.m_Level.IsBoss6, F.m_Level.IsBoss7, F.m_Level.IsBoss8, F.m_Level.IsBoss9, F.m_Level.IsBoss10 };
			Npc Row = TableManager.GetNpc(Mobs(F.m_Level)[F.m_Round]);
			F.m_Npc = new BattleEntity();
			F.m_Npc.PlayerName = Row.Name;
			F.m_Npc.MaxHP = (ushort)Row.HP;
			F.m_Npc.HP = (ushort)Row.HP;
			F.m_Npc.Attack = (ushort)Row.Attack;
			GameNotifySpawnNpcEvent Spawned = new GameNotifySpawnNpcEvent();
			Spawned.NpcID = (ushort)Row.NpcID;
			Spawned.IsBoss = Bosses[F.m_Round];
			Notify(Sess, F.m_Channel, Spawned);
		}

		static uint[] Mobs(Level Row)
		{
			return new[] { Row.MobID1, Row.MobID2, Row.MobID3, Row.MobID4, Row.MobID5, Row.MobID6, Row.MobID7, Row.MobID8, Row.MobID9, Row.MobID10 };
		}

		/// <summary>True if the level has an NPC after this round's.</summary>
		static bool HasNextNpc(Fight F)
		{
			return F.m_Round + 1 < 10 && TableManager.GetNpc(Mobs(F.m_Level)[F.m_Round + 1]) != null;
		}

		//======================================================
		// Questions and answers
		//======================================================

		/// <summary>The next question of the fight; a level fight's first one comes after its first NPC.</summary>
		static void OnRequestQuestion(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			if (!F.m_Running || F.m_Current != null || F.m_WaitRevive)
			{
				Console.WriteLine("  no question to " + Sess.Account + ": " + (F.m_Running ? "one is open or a revive is asked" : "no fight"));
				return;
			}
			if (F.m_Level != null && F.m_Npc == null)
				Spawn(Sess, F);

			// The level's map's questions (MapID 0: any map), in file order; a PK duel asks them all.
			List<Question> Questions = s_Questions.Where(Q => F.m_Level == null || Q.MapID == 0 || Q.MapID == F.m_Level.MapID).ToList();
			Question Next = Questions[F.m_Asked % Questions.Count];
			F.m_Asked++;
			GameNotifyQuestionEvent Asked = new GameNotifyQuestionEvent();
			Asked.Number = (ushort)Next.Number;
			Asked.Question = Next.QuestionText;
			Asked.QuestType = (byte)Next.QuestType;
			if (Next.QuestType == 2)
				Asked.AnswerList.AddRange(new[] { Next.Question1, Next.Question2, Next.Question3, Next.Question4 });
			Asked.AnswerList.AddRange(new[] { Next.Selection1, Next.Selection2, Next.Selection3, Next.Selection4 }.Where(S => S != string.Empty).ToArray());
			Notify(Sess, F.m_Channel, Asked);
			F.m_Current = Next;
			StartTimer(Sess, F);
		}

		/// <summary>Starts (or restarts) the answer timer; when it runs out before an answer, the question counts as missed.</summary>
		static void StartTimer(Session Sess, Fight F)
		{
			if (F.m_Timer != null)
				F.m_Timer.Dispose();
			Question Open = F.m_Current;
			F.m_AskedAt = DateTime.Now;
			F.m_Timer = new Timer(State =>
			{
				lock (Program.s_Lock)
				{
					if (F.m_Current != Open || InTime(F.m_AskedAt, DateTime.Now, AnswerTime(F.m_Difficulty)))
						return;
					Console.WriteLine("  time is up for " + Sess.Account + " on question " + Open.Number);
					try
					{
						Resolve(Sess, F, false, false);
					}
					catch (Exception e)
					{
						Console.WriteLine("  time is up for " + Sess.Account + ", not sent: " + e.Message);
					}
				}
			}, null, AnswerTime(F.m_Difficulty) * 1000 + 100, Timeout.Infinite);
		}

		static void OnAnswer(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			if (!F.m_Running || F.m_Current == null)
			{
				Console.WriteLine("  no question open for " + Sess.Account + ": answer ignored");
				return;
			}
			ushort Answer = ((GameRequestAnswerEvent)Evt).Answer;
			bool Right = InTime(F.m_AskedAt, DateTime.Now, AnswerTime(F.m_Difficulty)) && IsRight(F.m_Current, Answer);
			Console.WriteLine("  " + Sess.Account + " answered " + Answer + " to question " + F.m_Current.Number + " (answer " + F.m_Current.Answer + "): " + (Right ? "right" : "wrong"));
			Resolve(Sess, F, Right, true);
		}

		/// <summary>Closes the open question: a level fight's damage, spawn and end, or a PK round.</summary>
		static void Resolve(Session Sess, Fight F, bool Right, bool Answered)
		{
			F.m_Seconds += Math.Min((DateTime.Now - F.m_AskedAt).TotalSeconds, AnswerTime(F.m_Difficulty));
			F.m_Current = null;
			F.m_Timer.Dispose();
			F.m_Timer = null;
			if (Right)
				F.m_Right++;
			if (F.m_Level == null)
			{
				ResolvePK(Sess, F, Right, Answered);
				return;
			}

			GameNotifyDamageEvent Damage = new GameNotifyDamageEvent();
			Damage.ToNpc = Right;
			if (Right)
			{
				// The NPC takes the player's attack.
				Damage.Value = F.m_Player.Attack;
				F.m_Npc.HP = (ushort)Math.Max(0, F.m_Npc.HP - Damage.Value);
				Notify(Sess, F.m_Channel, Damage);
				if (F.m_Npc.HP == 0 && !HasNextNpc(F))
				{
					Finish(Sess, F, true);
					return;
				}
				if (F.m_Npc.HP == 0)
				{
					F.m_Round++;
					Spawn(Sess, F);
				}
			}
			else
			{
				// The player takes the NPC's attack; at 0 HP the revive is offered.
				Damage.Value = F.m_Npc.Attack;
				Update(Sess, F.m_Channel, F.m_Player, "HP", Math.Max(0, F.m_Player.HP - Damage.Value));
				Notify(Sess, F.m_Channel, Damage);
				if (F.m_Player.HP == 0)
				{
					F.m_WaitRevive = true;
					GameNotifyReviveCostEvent Cost = new GameNotifyReviveCostEvent();
					Cost.Money = TableManager.GetParameterData().RevivingMoney;
					Notify(Sess, F.m_Channel, Cost);
					return;
				}
			}
			if (F.m_Asked >= F.m_Level.MaxQuestions)
				Finish(Sess, F, false);
		}

		static void OnConfirmRevive(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			if (!F.m_Running || !F.m_WaitRevive)
			{
				Console.WriteLine("  no revive asked of " + Sess.Account + ": ignored");
				return;
			}
			F.m_WaitRevive = false;
			Character Char = CharOf(Sess);
			TownPlayerEntity Player = (TownPlayerEntity)F.m_Player;
			uint Cost = TableManager.GetParameterData().RevivingMoney;
			// Accepted with the coins: full HP for the coins; else the fight is lost.
			if (((GameRequestConfirmReviveEvent)Evt).Accept && Player.Money >= Cost)
			{
				Char.m_Money = Player.Money - Cost;
				Update(Sess, F.m_Channel, Player, "Money", Char.m_Money, "HP", Player.MaxHP);
				Notify(Sess, F.m_Channel, new GameNotifyReviveEvent());
				if (F.m_Asked < F.m_Level.MaxQuestions)
					return;
			}
			Finish(Sess, F, false);
		}

		/// <summary>
		/// A level fight's end: the score (rank by the level's bounds; it adds to the player's ranking score), exp and money
		/// (the level's, times Parameter's rank bonus; a loss: times the draw rate, rank C), the rank's reward item, a won
		/// level's complete-level achievement, a level-up (told to friends), then game over.
		/// </summary>
		static void Finish(Session Sess, Fight F, bool Won)
		{
			Parameter Param = TableManager.GetParameterData();
			Level Row = F.m_Level;
			float Bonus = F.m_Difficulty == 1 ? Param.DifficultyScoreBonus1 : F.m_Difficulty == 2 ? Param.DifficultyScoreBonus2 : Param.DifficultyScoreBonus3;
			uint Score = (uint)(Row.BaseScore * F.m_Right * Bonus);
			byte Rank = Won ? RankOf(Row, Score) : (byte)1;
			float[] ExpBonus = { Param.ExpRankBonus1, Param.ExpRankBonus2, Param.ExpRankBonus3, Param.ExpRankBonus4 };
			float[] MoneyBonus = { Param.MoneyRankBonus1, Param.MoneyRankBonus2, Param.MoneyRankBonus3, Param.MoneyRankBonus4 };
			GameNotifyScoreEvent Result = new GameNotifyScoreEvent();
			Result.TotalQuestions = (byte)F.m_Asked;
			Result.CorrectCounts = F.m_Right;
			Result.TotalTime = (ushort)F.m_Seconds;
			Result.AverageTime = (ushort)(F.m_Seconds / Math.Max(1, F.m_Asked));
			Result.Rank = Rank;
			Result.GainExp = (ushort)(Row.Exp * (Won ? ExpBonus[Rank - 1] : Param.DrawExpRate));
			Result.GainMoney = (uint)(Row.Money * (Won ? MoneyBonus[Rank - 1] : Param.DrawMoneyRate));
			F.m_Running = false;
			Notify(Sess, F.m_Channel, Result);

			uint[] Items = { Row.RankCRewardItemID, Row.RankBRewardItemID, Row.RankARewardItemID, Row.RankSRewardItemID };
			uint[] Amounts = { Row.RankCRewardAmount, Row.RankBRewardAmount, Row.RankARewardAmount, Row.RankSRewardAmount };
			if (Won && Items[Rank - 1] != 0)
			{
				GameNotifyRewardEvent Reward = new GameNotifyRewardEvent();
				Reward.ItemID = (ushort)Items[Rank - 1];
				Reward.Amount = (ushort)Amounts[Rank - 1];
				Notify(Sess, F.m_Channel, Reward);
				// The item goes into the bag, as an item entity of its own.
				Sess.CreateEntity(EGatewayChannelID.EGCID_TOWN, ItemEntity.GetStaticClassID(), s_NextItemEntityID++,
					"PlayerEntityID", CharOf(Sess).m_PlayerID, "ItemID", Reward.ItemID, "Number", Reward.Amount);
			}

			Character Char = CharOf(Sess);
			TownPlayerEntity Player = (TownPlayerEntity)F.m_Player;
			Char.m_Exp = Player.Exp + Result.GainExp;
			Char.m_Money = Player.Money + Result.GainMoney;
			byte OldLevel = Char.m_Level;
			while (TableManager.GetPlayerAttribute((uint)Char.m_Level + 1) != null && Char.m_Exp >= TableManager.GetPlayerAttribute(Char.m_Level).Exp)
				Char.m_Level++;
			Update(Sess, F.m_Channel, Player, "Exp", Char.m_Exp, "Money", Char.m_Money, "Level", Char.m_Level, "MaxEnergy", Program.MaxEnergy(Char.m_Level),
				"Score", Player.Score + Score);
			if (Won && Row.CompleteAchievementID != 0)
				TownAnswers.CompleteLevel(Char.m_PlayerID, (ushort)Row.CompleteAchievementID);
			if (Char.m_Level != OldLevel)
			{
				GameNotifyLevelUpEvent LevelUp = new GameNotifyLevelUpEvent();
				LevelUp.Level = Char.m_Level;
				Notify(Sess, F.m_Channel, LevelUp);
				TownAnswers.TellFriends(Char.m_PlayerID);
			}
			Notify(Sess, F.m_Channel, new GameNotifyGameOverEvent());
		}

		//======================================================
		// Items, leaving
		//======================================================

		/// <summary>
		/// Uses one of the function item in slot 0 to 2 of the fight's player: heal by value (1) or percent (2), or restart
		/// the answer timer (4). The result, then the triggered function.
		/// </summary>
		static void OnUseFunction(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			BattleEntity Player = (BattleEntity)Ent;
			byte Location = ((GameRequestUseFunctionEvent)Evt).Location;
			ushort[] Items = { Player.FunctionItem1, Player.FunctionItem2, Player.FunctionItem3 };
			byte[] Amounts = { Player.FunctionItemAmount1, Player.FunctionItemAmount2, Player.FunctionItemAmount3 };
			ItemTemplate Item = Location < 3 && Amounts[Location] > 0 ? TableManager.GetItemTemplate(Items[Location]) : null;
			uint Function = Item != null ? Item.TriggerFunction : 0;
			GameNotifyUseFunctionResultEvent Result = new GameNotifyUseFunctionResultEvent();
			Result.Success = F.m_Running && Player == F.m_Player && (Function == (uint)EItemFunction.EIF_HEAL_VALUE
				|| Function == (uint)EItemFunction.EIF_HEAL_PERCENT || (Function == (uint)EItemFunction.EIF_RESET_ANSWER_TIME && F.m_Current != null));
			if (!Result.Success)
			{
				Notify(Sess, ChannelOf(Ent), Result);
				return;
			}

			Character Char = CharOf(Sess);
			Char.m_FunctionItemAmount[Location] = (byte)(Amounts[Location] - 1);
			int HP = Player.HP;
			if (Function == (uint)EItemFunction.EIF_HEAL_VALUE)
				HP += (int)Item.Parameter1;
			else if (Function == (uint)EItemFunction.EIF_HEAL_PERCENT)
				HP += (int)(Player.MaxHP * Item.Parameter1 / 100);
			else
				StartTimer(Sess, F);
			Update(Sess, F.m_Channel, Player, "FunctionItemAmount" + (Location + 1), Char.m_FunctionItemAmount[Location], "HP", Math.Min(HP, Player.MaxHP));
			Notify(Sess, F.m_Channel, Result);
			GameNotifyTriggerFunctionEvent Trigger = new GameNotifyTriggerFunctionEvent();
			Trigger.Function = (byte)Function;
			Notify(Sess, F.m_Channel, Trigger);
		}

		/// <summary>Ends the fight unscored. On the game channel the client then drops its game entities.</summary>
		static void OnLeaveRoom(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			F.m_Running = false;
			F.m_Current = null;
			F.m_Level = null;
			if (F.m_Timer != null)
				F.m_Timer.Dispose();
			F.m_Timer = null;
			GameNotifyLeaveRoomResultEvent Result = new GameNotifyLeaveRoomResultEvent();
			Result.Result = (byte)ELEAVE_ROOM_RESULT.ELRT_SUCCESS;
			Notify(Sess, ChannelOf(Ent), Result);
			if (Ent is GamePlayerEntity)
				F.m_GameEntityGone = true;
		}

		//======================================================
		// PK duels
		//======================================================

		/// <summary>
		/// A duel against the computer: the result, the player's game entity again if the client dropped it, the rival
		/// list (the other characters and the bots of rivals.tsv, at most 5, with their PK score and place in the PK
		/// ranking) and the last duel's report.
		/// </summary>
		static void OnPVCGame(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			Character Char = CharOf(Sess);
			MatchNotifyPVCGameResultEvent Result = new MatchNotifyPVCGameResultEvent();
			Result.Result = (byte)(F.m_Running ? MatchRequestPVCGameEvent.EResult.ER_INVALID_STATE : MatchRequestPVCGameEvent.EResult.ER_SUCCESS);
			Notify(Sess, EGatewayChannelID.EGCID_MATCH, Result);
			if (F.m_Running)
				return;

			if (F.m_GameEntityGone)
			{
				TownPlayerEntity Town = (TownPlayerEntity)Sess.GetEntity(EGatewayChannelID.EGCID_TOWN, Char.m_PlayerID);
				Sess.CreateEntity(EGatewayChannelID.EGCID_GAME, GamePlayerEntity.GetStaticClassID(), Char.m_PlayerID,
					"PlayerName", Char.m_Name, "Level", Char.m_Level, "MaxHP", Town.MaxHP, "HP", Town.MaxHP, "Attack", Town.Attack,
					"Exp", Char.m_Exp, "Weapon", Char.m_Weapon, "Head", Char.m_Head, "Body", Char.m_Body, "Face", Char.m_Face, "Hair", Char.m_Hair,
					"FunctionItem1", Char.m_FunctionItem[0], "FunctionItem2", Char.m_FunctionItem[1], "FunctionItem3", Char.m_FunctionItem[2],
					"FunctionItemAmount1", Char.m_FunctionItemAmount[0], "FunctionItemAmount2", Char.m_FunctionItemAmount[1], "FunctionItemAmount3", Char.m_FunctionItemAmount[2]);
				F.m_GameEntityGone = false;
			}

			F.m_Rivals = TownAnswers.Ranking(1).Where(Row => Row.PlayerID != Char.m_PlayerID).Take(5).Select(Row =>
			{
				FakePlayer Bot = s_Bots.Find(Each => Each.ID == Row.PlayerID);
				Character Other = Program.s_Characters.Values.FirstOrDefault(Each => Each.m_PlayerID == Row.PlayerID);
				return new SPKInfo { PlayerID = Row.PlayerID, Name = Row.Name, Scholarship = Row.Scholarship, Score = (uint)Row.Value1, Rank = Row.Rank,
					MaxHP = Program.BaseHP(), CharacterInfo = Bot != null ? Bot.CharacterInfo : Other.m_Hair + "," + Other.m_Face + "," + Other.m_Head + "," + Other.m_Body + "," + Other.m_Weapon };
			}).ToList();
			RankNotifyPKListEvent List = new RankNotifyPKListEvent();
			List.m_PKList.AddRange(F.m_Rivals);
			Notify(Sess, EGatewayChannelID.EGCID_RANK, List, E =>
			{
				E.EncodeUShort((ushort)F.m_Rivals.Count);
				foreach (SPKInfo Rival in F.m_Rivals)
					WriteRival(E, Rival);
			});
			if (F.m_Winner != string.Empty)
				Notify(Sess, EGatewayChannelID.EGCID_GAME, Report(F));
		}

		static MatchNotifyPKReportEvent Report(Fight F)
		{
			MatchNotifyPKReportEvent Report = new MatchNotifyPKReportEvent();
			Report.WinnerName = F.m_Winner;
			Report.LoserName = F.m_Loser;
			return Report;
		}

		static void OnPKReport(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Notify(Sess, EGatewayChannelID.EGCID_MATCH, Report(Of(Sess)));
		}

		/// <summary>A rival of the list sent, for one arena energy (none: its shortage told); then the duel starts, both sides at full HP.</summary>
		static void OnSelectPKRival(Session Sess, Entity Ent, EntityEvent Evt)
		{
			Fight F = Of(Sess);
			TownPlayerEntity Town = (TownPlayerEntity)Sess.GetEntity(EGatewayChannelID.EGCID_TOWN, CharOf(Sess).m_PlayerID);
			if (Town.ArenaEnergy < 1)
			{
				TownNotifyEnergyNotEnoughEvent Short = new TownNotifyEnergyNotEnoughEvent();
				Short.EnergyType = (byte)EEnergyType.EET_ARENA_ENERGY;
				Notify(Sess, EGatewayChannelID.EGCID_TOWN, Short);
				return;
			}
			ulong RivalID = ((GameRequestSelectPKRivalEvent)Evt).PKRival.PlayerID;
			GameNotifySelectPKRivalEvent Result = new GameNotifySelectPKRivalEvent();
			Result.Success = !F.m_Running && F.m_Rivals.Any(Rival => Rival.PlayerID == RivalID);
			Result.PKRival = Result.Success ? F.m_Rivals.First(Rival => Rival.PlayerID == RivalID) : new SPKInfo { Name = string.Empty, CharacterInfo = string.Empty };
			Notify(Sess, EGatewayChannelID.EGCID_GAME, Result, E =>
			{
				E.EncodeBool(Result.Success);
				WriteRival(E, Result.PKRival);
			});
			if (!Result.Success)
				return;

			Update(Sess, EGatewayChannelID.EGCID_TOWN, Town, "ArenaEnergy", Town.ArenaEnergy - 1);
			F.m_Level = null;
			Start(Sess, F, EGatewayChannelID.EGCID_GAME, (BattleEntity)Ent, 1);
			F.m_Rival = Result.PKRival;
			F.m_Npc = new BattleEntity();
			F.m_Npc.PlayerName = F.m_Rival.Name;
			F.m_Npc.MaxHP = F.m_Rival.MaxHP;
			F.m_Npc.HP = F.m_Rival.MaxHP;
			F.m_Npc.Attack = Program.BaseAttack();
			Notify(Sess, EGatewayChannelID.EGCID_GAME, new GameNotifyGameStartEvent());
		}

		/// <summary>
		/// A PK round: the player's result (none if the time ran out), the rival's, the damage (the player's attack if the
		/// player was right, else the rival's if the rival was), the round end; the duel ends when a side falls or after
		/// PK_QUESTIONS questions.
		/// </summary>
		static void ResolvePK(Session Sess, Fight F, bool Right, bool Answered)
		{
			bool RivalRight = RivalIsRight(F.m_Asked);
			if (RivalRight)
				F.m_RivalRight++;
			GameNotifyPKAnswerResultEvent Answer = new GameNotifyPKAnswerResultEvent();
			if (Answered)
			{
				Answer.Result = (byte)(Right ? EPKAnswerResult.EPKAR_PLAYER_CORRECT : EPKAnswerResult.EPKAR_PLAYER_WRONG);
				Notify(Sess, F.m_Channel, Answer);
			}
			Answer.Result = (byte)(RivalRight ? EPKAnswerResult.EPKAR_RIVAL_CORRECT : EPKAnswerResult.EPKAR_RIVAL_WRONG);
			Notify(Sess, F.m_Channel, Answer);
			GameNotifyDamageEvent Damage = new GameNotifyDamageEvent();
			Damage.ToNpc = Right;
			if (Right)
			{
				Damage.Value = F.m_Player.Attack;
				F.m_Npc.HP = (ushort)Math.Max(0, F.m_Npc.HP - Damage.Value);
				Notify(Sess, F.m_Channel, Damage);
			}
			else if (RivalRight)
			{
				Damage.Value = F.m_Npc.Attack;
				Update(Sess, F.m_Channel, F.m_Player, "HP", Math.Max(0, F.m_Player.HP - Damage.Value));
				Notify(Sess, F.m_Channel, Damage);
			}
			Notify(Sess, F.m_Channel, new GameNotifyRoundEndEvent());
			if (F.m_Npc.HP != 0 && F.m_Player.HP != 0 && F.m_Asked < PK_QUESTIONS)
				return;

			// The duel's end: the PK score (a win +10, a loss -10, not below 0) and the PK rank it gives, then the result and
			// the report.
			F.m_Running = false;
			EPKResult Outcome = PKResult(F.m_Right, F.m_RivalRight, F.m_Player.HP, F.m_Npc.HP);
			if (Outcome != EPKResult.EPKR_DRAW)
			{
				bool Won = Outcome <= EPKResult.EPKR_WIN_HP;
				TownPlayerEntity Town = (TownPlayerEntity)Sess.GetEntity(EGatewayChannelID.EGCID_TOWN, CharOf(Sess).m_PlayerID);
				Update(Sess, EGatewayChannelID.EGCID_TOWN, Town, "PKScore", Won ? Town.PKScore + 10u : Math.Max(10u, Town.PKScore) - 10u);
				TownAnswers.OnPKScore(CharOf(Sess).m_PlayerID);
				F.m_Winner = Won ? CharOf(Sess).m_Name : F.m_Rival.Name;
				F.m_Loser = Won ? F.m_Rival.Name : CharOf(Sess).m_Name;
			}
			GameNotifyPKScoreEvent Result = new GameNotifyPKScoreEvent();
			Result.Result = (byte)Outcome;
			Result.PlayerCorrectCounts = F.m_Right;
			Result.RivalCorrectCounts = F.m_RivalRight;
			Result.RivalScore = F.m_Rival.Score;
			Notify(Sess, F.m_Channel, Result);
			Notify(Sess, F.m_Channel, new GameNotifyGameOverEvent());
		}
	}
}
