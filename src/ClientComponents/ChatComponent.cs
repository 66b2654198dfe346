/*
 * Client chat component that turns text commands into chat events triggered on the local player's
 * ChatEntity, and logs what the framework reports. OnInit hooks the handlers. The first ChatEntity
 * created is kept as the local player, and later entities are logged as joining. OnCommand
 * dispatches to CreateRoom, JoinRoom, LeaveRoom or Chat, which need that entity to exist first.
 */
using System.Net.Sockets;
using Peldevio;
using EntityLibrary;

namespace ClientComponents
{
    public class ChatComponent : Peldevio.IClientComponent
    {
        const string LOG_SCOPE = "Chat";

        /// <summary>
        /// Set once by the first ChatEntity seen in OnEntityCreate and never cleared here; all four
        /// request methods trigger their events on it.
        /// </summary>
        private ChatEntity m_PlayerEntity;

        public ChatComponent()
        {

        }

        public override void OnInit()
        {
            GetFramework().OnEntityCreate += OnEntityCreate;
            GetFramework().OnEntityDestroy += OnEntityDestroy;
            GetFramework().OnEntityUpdate += OnEntityUpdate;
            GetFramework().OnReceiveEvent += OnReceiveEvent;



            PeldevioDebug.Log(LOG_SCOPE, "OnInit!");
        }

        public override void OnRelease()
        {
            PeldevioDebug.Log(LOG_SCOPE, "OnRelease!");
        }

        public override void OnUpdate()
        {

        }





        // InWorld
        private void OnEntityCreate(Entity Ent)
        {
            ChatEntity chatent = Ent.CastTo<ChatEntity>();
            // A null cast result, meaning a non-chat entity, takes the join branch, as does any
            // ChatEntity after the first.
            if (m_PlayerEntity == null && chatent != null)
            {
                m_PlayerEntity = chatent;

                PeldevioDebug.Log(LOG_SCOPE, "My player id is "+ Ent.ID.GetID());
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOPE, "Player join! ID = " + Ent.ID.GetID());
            }
        }

        private void OnEntityUpdate(Entity Ent)
        {
            
        }


        private void OnEntityDestroy(Entity Ent)
        {
            PeldevioDebug.Log(LOG_SCOPE, "Player leave! ID = " + Ent.ID.GetID());
        }

        // OnReceiveCommand
        private void OnReceiveEvent(Entity Ent, EntityEvent Evt)
        {
            // Other event types give null and are ignored; the ID logged is that of Ent, the
            // entity passed with the event.
            ChatRoomChatEvent ChatEvt = Evt.CastTo<ChatRoomChatEvent>();
            if (ChatEvt != null)
            {
                PeldevioDebug.Log(LOG_SCOPE, "[" + Ent.ID.GetID() + "] say : " + ChatEvt.Text);
            }
        }

        /// <summary>
        /// If no ChatEntity has been created yet, m_PlayerEntity is null and TriggerEvent throws
        /// NullReferenceException.
        /// </summary>
        public void CreateRoom(uint RoomID)
        {
            ChatCreateRoomEvent Evt = new ChatCreateRoomEvent();
            Evt.RoomID = RoomID;
            m_PlayerEntity.TriggerEvent(Evt);
        }
        public void JoinRoom(uint RoomID)
        {
            ChatJoinRoomEvent Evt = new ChatJoinRoomEvent();
            Evt.RoomID = RoomID;
            m_PlayerEntity.TriggerEvent(Evt);
        }
        public void LeaveRoom()
        {
            ChatLeaveRoomEvent Evt = new ChatLeaveRoomEvent();
            m_PlayerEntity.TriggerEvent(Evt);
        }
        public void Chat(string Text)
        {
            ChatRoomChatEvent Evt = new ChatRoomChatEvent();
            Evt.Text = Text;
            m_PlayerEntity.TriggerEvent(Evt);
        }


        public override ushort GetGatewayChannelID()
        {
            return (ushort)EGatewayChannelID.EGCID_CHAT;
        }
        public override int GetComponentID()
        {
            return (int)EClientComponentID.ECCID_CHAT;
        }
        #region Command
        public override void OnCommand(string[] CmdStringArray)
        {
            // An empty array throws IndexOutOfRangeException here; unknown commands match no
            // branch and are ignored.
            string cmd = CmdStringArray[0];
            if (cmd == "createroom")
            {
                if (CmdStringArray.Length == 2)
                {
                    // uint.Parse throws FormatException for non-numeric text and OverflowException
                    // for values such as "-1".
                    uint RoomID =  uint.Parse(CmdStringArray[1]);
                    CreateRoom(RoomID);
                }
                else
                {
                    PeldevioDebug.Log(LOG_SCOPE, "createroom [RoomID] ");
                }
            }

            if (cmd == "joinroom")
            {
                if (CmdStringArray.Length == 2)
                {
                    uint RoomID = uint.Parse(CmdStringArray[1]);
                    JoinRoom(RoomID);
                }
                else
                {
                    PeldevioDebug.Log(LOG_SCOPE, "joinroom [RoomID] ");
                }
            }

            if (cmd == "leaveroom")
            {
                // With extra arguments leaveroom does nothing and prints no usage line.
                if (CmdStringArray.Length == 1)
                {
                    LeaveRoom();
                }
            }

            if (cmd == "chat")
            {
                // Exactly one text token is accepted: "chat hi" sends "hi", while more tokens
                // print the usage line.
                if (CmdStringArray.Length == 2)
                {
					Chat(CmdStringArray[1]);
                }
                else
                {
                    PeldevioDebug.Log(LOG_SCOPE, "chat [Text] ");
                }
            }

        }
        #endregion

    }
}
