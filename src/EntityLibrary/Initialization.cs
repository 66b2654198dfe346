/*
 * Fills two Peldevio class libraries at startup: one keyed by entity class ID, holding one
 * instance of each EntityLibrary entity type, and one keyed by event class ID, holding one
 * instance of each event type. Init is the entry point. It logs the version string, then calls
 * InitEntityLibrary and after that InitEventLibrary. After construction, each entity type goes
 * through four more steps: registration, static property registration, an update of the instance's
 * property list against its concrete type, and a static property-index update. Event types only
 * get constructed and registered, with no property steps.
 */
using UnityEngine;

namespace EntityLibrary
{
    /// <summary>
    /// Has only static methods and no fields, so every effect it has goes through the static calls
    /// it makes on the class libraries and on the entity types.
    /// </summary>
    public class Initialization
    {
        //======================================================
        // 初始化使用的函数
        //======================================================
        public static void InitEntityLibrary()
        {
            // Each of the twenty blocks in this method follows the same five-line pattern for one
            // entity type. The local instance is used only inside its block, where it is handed to
            // RegisterClass as the value stored under that type's class ID. The blocks run in the
            // listed order, which is alphabetical except that MailRoutineEntity comes before
            // MailCouponEntity.
            EntityLibrary.AchievementEntity AchievementEntity_386 = new EntityLibrary.AchievementEntity();
            // The key comes from the static GetStaticClassID of the type named in the block, not
            // from the instance. When adding an entity type, copy a whole block and change every
            // type name in it. If the constructed type and the type whose ID is used don't match,
            // the instance is filed under another type's ID.
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.AchievementEntity.GetStaticClassID(), AchievementEntity_386 );
            // RegisterProperty is static and is called after the prototype has been registered.
            // The property setup for each type therefore runs once per call of InitEntityLibrary,
            // not once per instance created elsewhere.
            EntityLibrary.AchievementEntity.RegisterProperty();
            // Passes typeof of the same concrete class that the block constructed on its first
            // line, so the instance's property list is updated against its exact type. In every
            // block this sits between RegisterProperty and UpdatePropertyIndex, and new blocks
            // should keep that order.
            AchievementEntity_386.GetPropertyList().UpdateProperty( typeof( EntityLibrary.AchievementEntity ) );
            // Last of the five steps for this type. The next block starts only once this call
            // returns, so types are set up strictly one after another.
            EntityLibrary.AchievementEntity.UpdatePropertyIndex();

            // AchievementRecordEntity is set up only after AchievementEntity has finished all five
            // steps, including its UpdatePropertyIndex call.
            EntityLibrary.AchievementRecordEntity AchievementRecordEntity_385 = new EntityLibrary.AchievementRecordEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.AchievementRecordEntity.GetStaticClassID(), AchievementRecordEntity_385 );
            EntityLibrary.AchievementRecordEntity.RegisterProperty();
            AchievementRecordEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.AchievementRecordEntity ) );
            EntityLibrary.AchievementRecordEntity.UpdatePropertyIndex();

            EntityLibrary.BattleEntity BattleEntity_361 = new EntityLibrary.BattleEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.BattleEntity.GetStaticClassID(), BattleEntity_361 );
            EntityLibrary.BattleEntity.RegisterProperty();
            BattleEntity_361.GetPropertyList().UpdateProperty( typeof( EntityLibrary.BattleEntity ) );
            EntityLibrary.BattleEntity.UpdatePropertyIndex();

            // Nothing in this method treats any entity type differently from the others, so this
            // five-step block is the whole setup this method gives a type.
            EntityLibrary.BitSetEntity BitSetEntity_176 = new EntityLibrary.BitSetEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.BitSetEntity.GetStaticClassID(), BitSetEntity_176 );
            EntityLibrary.BitSetEntity.RegisterProperty();
            BitSetEntity_176.GetPropertyList().UpdateProperty( typeof( EntityLibrary.BitSetEntity ) );
            EntityLibrary.BitSetEntity.UpdatePropertyIndex();

            EntityLibrary.ChatEntity ChatEntity_0 = new EntityLibrary.ChatEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.ChatEntity.GetStaticClassID(), ChatEntity_0 );
            EntityLibrary.ChatEntity.RegisterProperty();
            ChatEntity_0.GetPropertyList().UpdateProperty( typeof( EntityLibrary.ChatEntity ) );
            EntityLibrary.ChatEntity.UpdatePropertyIndex();

            EntityLibrary.GamePlayerEntity GamePlayerEntity_385 = new EntityLibrary.GamePlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.GamePlayerEntity.GetStaticClassID(), GamePlayerEntity_385 );
            EntityLibrary.GamePlayerEntity.RegisterProperty();
            GamePlayerEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.GamePlayerEntity ) );
            EntityLibrary.GamePlayerEntity.UpdatePropertyIndex();

            // Traced for ItemEntity: the block builds one ItemEntity and stores it under
            // ItemEntity.GetStaticClassID(). It then calls ItemEntity.RegisterProperty(), updates
            // that instance's property list with typeof(ItemEntity), and ends with
            // ItemEntity.UpdatePropertyIndex().
            EntityLibrary.ItemEntity ItemEntity_385 = new EntityLibrary.ItemEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.ItemEntity.GetStaticClassID(), ItemEntity_385 );
            EntityLibrary.ItemEntity.RegisterProperty();
            ItemEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.ItemEntity ) );
            EntityLibrary.ItemEntity.UpdatePropertyIndex();

            EntityLibrary.LogEntity LogEntity_386 = new EntityLibrary.LogEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.LogEntity.GetStaticClassID(), LogEntity_386 );
            EntityLibrary.LogEntity.RegisterProperty();
            LogEntity_386.GetPropertyList().UpdateProperty( typeof( EntityLibrary.LogEntity ) );
            EntityLibrary.LogEntity.UpdatePropertyIndex();

            // MailEntity, MailGiftEntity, MailRoutineEntity, MailCouponEntity and MailPlayerEntity
            // are set up one after another from here. Each gets the same five steps in the order
            // they appear, not in alphabetical order.
            EntityLibrary.MailEntity MailEntity_0 = new EntityLibrary.MailEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MailEntity.GetStaticClassID(), MailEntity_0 );
            EntityLibrary.MailEntity.RegisterProperty();
            MailEntity_0.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MailEntity ) );
            EntityLibrary.MailEntity.UpdatePropertyIndex();

            EntityLibrary.MailGiftEntity MailGiftEntity_385 = new EntityLibrary.MailGiftEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MailGiftEntity.GetStaticClassID(), MailGiftEntity_385 );
            EntityLibrary.MailGiftEntity.RegisterProperty();
            MailGiftEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MailGiftEntity ) );
            EntityLibrary.MailGiftEntity.UpdatePropertyIndex();

            EntityLibrary.MailRoutineEntity MailRoutineEntity_2 = new EntityLibrary.MailRoutineEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MailRoutineEntity.GetStaticClassID(), MailRoutineEntity_2 );
            EntityLibrary.MailRoutineEntity.RegisterProperty();
            MailRoutineEntity_2.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MailRoutineEntity ) );
            EntityLibrary.MailRoutineEntity.UpdatePropertyIndex();

            EntityLibrary.MailCouponEntity MailCouponEntity_2 = new EntityLibrary.MailCouponEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MailCouponEntity.GetStaticClassID(), MailCouponEntity_2 );
            EntityLibrary.MailCouponEntity.RegisterProperty();
            MailCouponEntity_2.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MailCouponEntity ) );
            EntityLibrary.MailCouponEntity.UpdatePropertyIndex();

            EntityLibrary.MailPlayerEntity MailPlayerEntity_1 = new EntityLibrary.MailPlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MailPlayerEntity.GetStaticClassID(), MailPlayerEntity_1 );
            EntityLibrary.MailPlayerEntity.RegisterProperty();
            MailPlayerEntity_1.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MailPlayerEntity ) );
            EntityLibrary.MailPlayerEntity.UpdatePropertyIndex();

            // MatchPlayerEntity, RankPlayerEntity, SocietyPlayerEntity and TownPlayerEntity are
            // set up as separate types, each under its own class ID. The same holds for
            // GamePlayerEntity and MailPlayerEntity above.
            EntityLibrary.MatchPlayerEntity MatchPlayerEntity_385 = new EntityLibrary.MatchPlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.MatchPlayerEntity.GetStaticClassID(), MatchPlayerEntity_385 );
            EntityLibrary.MatchPlayerEntity.RegisterProperty();
            MatchPlayerEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.MatchPlayerEntity ) );
            EntityLibrary.MatchPlayerEntity.UpdatePropertyIndex();

            EntityLibrary.NoteEntity NoteEntity_385 = new EntityLibrary.NoteEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.NoteEntity.GetStaticClassID(), NoteEntity_385 );
            EntityLibrary.NoteEntity.RegisterProperty();
            NoteEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.NoteEntity ) );
            EntityLibrary.NoteEntity.UpdatePropertyIndex();

            EntityLibrary.RankPlayerEntity RankPlayerEntity_0 = new EntityLibrary.RankPlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.RankPlayerEntity.GetStaticClassID(), RankPlayerEntity_0 );
            EntityLibrary.RankPlayerEntity.RegisterProperty();
            RankPlayerEntity_0.GetPropertyList().UpdateProperty( typeof( EntityLibrary.RankPlayerEntity ) );
            EntityLibrary.RankPlayerEntity.UpdatePropertyIndex();

            EntityLibrary.RankRecordEntity RankRecordEntity_0 = new EntityLibrary.RankRecordEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.RankRecordEntity.GetStaticClassID(), RankRecordEntity_0 );
            EntityLibrary.RankRecordEntity.RegisterProperty();
            RankRecordEntity_0.GetPropertyList().UpdateProperty( typeof( EntityLibrary.RankRecordEntity ) );
            EntityLibrary.RankRecordEntity.UpdatePropertyIndex();

            // SocietyEntity and SocietyPlayerEntity are set up back to back. Neither block reads
            // anything the other one produced.
            EntityLibrary.SocietyEntity SocietyEntity_386 = new EntityLibrary.SocietyEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.SocietyEntity.GetStaticClassID(), SocietyEntity_386 );
            EntityLibrary.SocietyEntity.RegisterProperty();
            SocietyEntity_386.GetPropertyList().UpdateProperty( typeof( EntityLibrary.SocietyEntity ) );
            EntityLibrary.SocietyEntity.UpdatePropertyIndex();

            EntityLibrary.SocietyPlayerEntity SocietyPlayerEntity_385 = new EntityLibrary.SocietyPlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.SocietyPlayerEntity.GetStaticClassID(), SocietyPlayerEntity_385 );
            EntityLibrary.SocietyPlayerEntity.RegisterProperty();
            SocietyPlayerEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.SocietyPlayerEntity ) );
            EntityLibrary.SocietyPlayerEntity.UpdatePropertyIndex();

            // TownPlayerEntity is the last entity type set up here. InitEventLibrary, which Init
            // calls next, uses none of these local instances.
            EntityLibrary.TownPlayerEntity TownPlayerEntity_385 = new EntityLibrary.TownPlayerEntity();
            Peldevio.ClassLibrary<Peldevio.Entity>.RegisterClass( EntityLibrary.TownPlayerEntity.GetStaticClassID(), TownPlayerEntity_385 );
            EntityLibrary.TownPlayerEntity.RegisterProperty();
            TownPlayerEntity_385.GetPropertyList().UpdateProperty( typeof( EntityLibrary.TownPlayerEntity ) );
            EntityLibrary.TownPlayerEntity.UpdatePropertyIndex();

        }

        /// <summary>
        /// Registers ninety-one event types into the EntityEvent class library, one statement each.
        /// Unlike the entity types, events get no RegisterProperty, UpdateProperty or
        /// UpdatePropertyIndex call here; each just has a fresh instance stored under its static
        /// class ID.
        /// </summary>
        public static void InitEventLibrary()
        {

            // Each instance is created inline and not kept in any local, so the only reference
            // this method leaves behind is the one passed to the class library. The statements are
            // grouped by name prefix: Chat first, then Game, Mail, Match, Rank, Society and Town.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatRequestSubscribeChannelEvent.GetStaticClassID(), new EntityLibrary.ChatRequestSubscribeChannelEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatRequestUnsubscribeChannelEvent.GetStaticClassID(), new EntityLibrary.ChatRequestUnsubscribeChannelEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatSendMessageEvent.GetStaticClassID(), new EntityLibrary.ChatSendMessageEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatNotifySendMessageFailEvent.GetStaticClassID(), new EntityLibrary.ChatNotifySendMessageFailEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatCreateRoomEvent.GetStaticClassID(), new EntityLibrary.ChatCreateRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatJoinRoomEvent.GetStaticClassID(), new EntityLibrary.ChatJoinRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatLeaveRoomEvent.GetStaticClassID(), new EntityLibrary.ChatLeaveRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.ChatRoomChatEvent.GetStaticClassID(), new EntityLibrary.ChatRoomChatEvent() );
            // Most Game events come in Request and Notify pairs, with the request line followed by
            // its notify line. Each half of a pair takes its class ID from its own type.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestRoomListEvent.GetStaticClassID(), new EntityLibrary.GameRequestRoomListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyRoomListEvent.GetStaticClassID(), new EntityLibrary.GameNotifyRoomListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestCreateRoomEvent.GetStaticClassID(), new EntityLibrary.GameRequestCreateRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyCreateRoomResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifyCreateRoomResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestJoinRoomEvent.GetStaticClassID(), new EntityLibrary.GameRequestJoinRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyJoinRoomResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifyJoinRoomResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestLeaveRoomEvent.GetStaticClassID(), new EntityLibrary.GameRequestLeaveRoomEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyLeaveRoomResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifyLeaveRoomResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestSelectMapEvent.GetStaticClassID(), new EntityLibrary.GameRequestSelectMapEvent() );
            // The type name GameNotifySelectMapResuleEvent has to be written exactly as here,
            // because it must match the declared class name for this line to compile.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifySelectMapResuleEvent.GetStaticClassID(), new EntityLibrary.GameNotifySelectMapResuleEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestSelectLevelEvent.GetStaticClassID(), new EntityLibrary.GameRequestSelectLevelEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifySelectLevelResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifySelectLevelResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestSelectDifficultyEvent.GetStaticClassID(), new EntityLibrary.GameRequestSelectDifficultyEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifySelectDifficultyResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifySelectDifficultyResultEvent() );
            // GameNotifyGameStartEvent and GameNotifyGameOverEvent have no matching Request line
            // beside them, unlike the pairs above.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyGameStartEvent.GetStaticClassID(), new EntityLibrary.GameNotifyGameStartEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyGameOverEvent.GetStaticClassID(), new EntityLibrary.GameNotifyGameOverEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifySpawnNpcEvent.GetStaticClassID(), new EntityLibrary.GameNotifySpawnNpcEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestQuestionEvent.GetStaticClassID(), new EntityLibrary.GameRequestQuestionEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyQuestionEvent.GetStaticClassID(), new EntityLibrary.GameNotifyQuestionEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestAnswerEvent.GetStaticClassID(), new EntityLibrary.GameRequestAnswerEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyDamageEvent.GetStaticClassID(), new EntityLibrary.GameNotifyDamageEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyScoreEvent.GetStaticClassID(), new EntityLibrary.GameNotifyScoreEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyLevelUpEvent.GetStaticClassID(), new EntityLibrary.GameNotifyLevelUpEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestUseFunctionEvent.GetStaticClassID(), new EntityLibrary.GameRequestUseFunctionEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyUseFunctionResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifyUseFunctionResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyTriggerFunctionEvent.GetStaticClassID(), new EntityLibrary.GameNotifyTriggerFunctionEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyRewardEvent.GetStaticClassID(), new EntityLibrary.GameNotifyRewardEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyReviveCostEvent.GetStaticClassID(), new EntityLibrary.GameNotifyReviveCostEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestConfirmReviveEvent.GetStaticClassID(), new EntityLibrary.GameRequestConfirmReviveEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyReviveEvent.GetStaticClassID(), new EntityLibrary.GameNotifyReviveEvent() );
            // The PK events from GameRequestSelectPKRivalEvent to GameNotifyRoundEndEvent close
            // the Game group. The Match and Rank groups below register more PK events:
            // MatchRequestPKReportEvent, MatchNotifyPKReportEvent and RankNotifyPKListEvent.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameRequestSelectPKRivalEvent.GetStaticClassID(), new EntityLibrary.GameRequestSelectPKRivalEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifySelectPKRivalEvent.GetStaticClassID(), new EntityLibrary.GameNotifySelectPKRivalEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyPKAnswerResultEvent.GetStaticClassID(), new EntityLibrary.GameNotifyPKAnswerResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyPKScoreEvent.GetStaticClassID(), new EntityLibrary.GameNotifyPKScoreEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GameNotifyRoundEndEvent.GetStaticClassID(), new EntityLibrary.GameNotifyRoundEndEvent() );
            // All four Mail events registered here are requests; no Mail notify event is
            // registered in this method.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MailRequestOperationEvent.GetStaticClassID(), new EntityLibrary.MailRequestOperationEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MailRequestUseCouponEvent.GetStaticClassID(), new EntityLibrary.MailRequestUseCouponEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MailRequestGetGiftEvent.GetStaticClassID(), new EntityLibrary.MailRequestGetGiftEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MailRequestSendMailEvent.GetStaticClassID(), new EntityLibrary.MailRequestSendMailEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MatchRequestPVCGameEvent.GetStaticClassID(), new EntityLibrary.MatchRequestPVCGameEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MatchNotifyPVCGameResultEvent.GetStaticClassID(), new EntityLibrary.MatchNotifyPVCGameResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MatchRequestPKReportEvent.GetStaticClassID(), new EntityLibrary.MatchRequestPKReportEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.MatchNotifyPKReportEvent.GetStaticClassID(), new EntityLibrary.MatchNotifyPKReportEvent() );
            // GmRequestRankingEvent sits among the Rank events rather than in a Gm group of its
            // own. The other Gm events sit among the Town events below, so searching by prefix
            // alone finds only some of them.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GmRequestRankingEvent.GetStaticClassID(), new EntityLibrary.GmRequestRankingEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.RankRequestRankingListEvent.GetStaticClassID(), new EntityLibrary.RankRequestRankingListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.RankNotifyRankingListEvent.GetStaticClassID(), new EntityLibrary.RankNotifyRankingListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.RankNotifyPKListEvent.GetStaticClassID(), new EntityLibrary.RankNotifyPKListEvent() );
            // The Society events mix requests with notify lines for random friends, search, errors
            // and SNS binding. Each one still gets its own class ID and instance.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestInviteEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestInviteEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestAgreeEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestAgreeEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestRemoveEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestRemoveEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestGiftEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestGiftEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestRandomFriendEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestRandomFriendEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyNotifyRandomFriendEvent.GetStaticClassID(), new EntityLibrary.SocietyNotifyRandomFriendEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestSearchEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestSearchEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyNotifySearchEvent.GetStaticClassID(), new EntityLibrary.SocietyNotifySearchEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyNotifyErrorEvent.GetStaticClassID(), new EntityLibrary.SocietyNotifyErrorEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyRequestBindSNSEvent.GetStaticClassID(), new EntityLibrary.SocietyRequestBindSNSEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.SocietyNotifyBindSNSResultEvent.GetStaticClassID(), new EntityLibrary.SocietyNotifyBindSNSResultEvent() );
            // The Town events cover game mode, notes, items, achievements, scholarship, energy,
            // payment and answers. GmRequestAddItemEvent, GmRequestGainEnergyEvent,
            // GmRequestGainMoneyEvent and GmRequestLevelUpEvent are placed among them.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestSelectGameModeEvent.GetStaticClassID(), new EntityLibrary.TownRequestSelectGameModeEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifySelectGameModeResultEvent.GetStaticClassID(), new EntityLibrary.TownNotifySelectGameModeResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestNoteListEvent.GetStaticClassID(), new EntityLibrary.TownRequestNoteListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyNoteListEvent.GetStaticClassID(), new EntityLibrary.TownNotifyNoteListEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestAddNoteEvent.GetStaticClassID(), new EntityLibrary.TownRequestAddNoteEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestRemoveNoteEvent.GetStaticClassID(), new EntityLibrary.TownRequestRemoveNoteEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestExpandNoteEvent.GetStaticClassID(), new EntityLibrary.TownRequestExpandNoteEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyNoteResultEvent.GetStaticClassID(), new EntityLibrary.TownNotifyNoteResultEvent() );
            // The item events start here, led by the Gm event that adds items. Each statement uses
            // only its own type, so this method shows no dependence between the registrations.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GmRequestAddItemEvent.GetStaticClassID(), new EntityLibrary.GmRequestAddItemEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestRemoveItemEvent.GetStaticClassID(), new EntityLibrary.TownRequestRemoveItemEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestUseItemEvent.GetStaticClassID(), new EntityLibrary.TownRequestUseItemEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestBuyItemEvent.GetStaticClassID(), new EntityLibrary.TownRequestBuyItemEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestSellItemEvent.GetStaticClassID(), new EntityLibrary.TownRequestSellItemEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyItemResultEvent.GetStaticClassID(), new EntityLibrary.TownNotifyItemResultEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GmRequestGainEnergyEvent.GetStaticClassID(), new EntityLibrary.GmRequestGainEnergyEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GmRequestGainMoneyEvent.GetStaticClassID(), new EntityLibrary.GmRequestGainMoneyEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.GmRequestLevelUpEvent.GetStaticClassID(), new EntityLibrary.GmRequestLevelUpEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyStartTrackingAchievementEvent.GetStaticClassID(), new EntityLibrary.TownNotifyStartTrackingAchievementEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestCompleteAchievementEvent.GetStaticClassID(), new EntityLibrary.TownRequestCompleteAchievementEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyCompleteAchievementEvent.GetStaticClassID(), new EntityLibrary.TownNotifyCompleteAchievementEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestUpgradeScholarshipEvent.GetStaticClassID(), new EntityLibrary.TownRequestUpgradeScholarshipEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyEnergyNotEnoughEvent.GetStaticClassID(), new EntityLibrary.TownNotifyEnergyNotEnoughEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownRequestPaymentEvent.GetStaticClassID(), new EntityLibrary.TownRequestPaymentEvent() );
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyPaymentResultEvent.GetStaticClassID(), new EntityLibrary.TownNotifyPaymentResultEvent() );
            // This is the last event type registered. An event type added later needs its own line
            // in this method, with the same type on both sides of the call.
            Peldevio.ClassLibrary<Peldevio.EntityEvent>.RegisterClass( EntityLibrary.TownNotifyCorrectAnswerEvent.GetStaticClassID(), new EntityLibrary.TownNotifyCorrectAnswerEvent() );
        }

        //======================================================
        // 主初始化函数
        //======================================================
        public static void Init()
        {
            // Logs under the tag Version the string from Version.GetVersion before any
            // registration, so the log call has already happened even if a later registration
            // throws. Init has no guard against repeat calls, and calling it again runs every
            // registration again.
            Peldevio.PeldevioDebug.Log("Version", Version.GetVersion());

            // Entity types are set up before event types. The two methods work on different class
            // libraries: ClassLibrary of Entity and ClassLibrary of EntityEvent.
            InitEntityLibrary();
            // Runs only after all twenty entity types have finished; if InitEntityLibrary throws,
            // no event type gets registered.
            InitEventLibrary();
        }
    }

}
