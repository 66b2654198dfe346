/*
 * Client-side session with a gateway. It owns one Connector, runs a login state machine, and
 * routes incoming data either to its own lobby and login handlers or to up to 16 components keyed
 * by gateway channel ID. Call order matters: AddClientComponent first, then Init, then Connect,
 * then Update repeatedly to tick components, send pings and pump the connector. A successful
 * connect starts version verification, and server replies move the state through authentication
 * and character creation or selection to ECS_LOGIN. OnStateChange reports each change, and
 * outgoing component messages get an 8-byte gateway header from the nested adaptor.
 */
using System;
using System.Text;
using EntityLibrary;

namespace Peldevio
{
	public class Client
	{
		/// <summary>
		/// Component IDs index the array directly, so valid IDs are 0 to 15.
		/// </summary>
		const int MAX_COMPONENT_SIZE = 16;

		private bool ShowPingInfo;
		/// <summary>
		/// Round-trip time of the last answered ping in milliseconds, set when the reply is
		/// decoded.
		/// </summary>
		public long ResponseTime;
		/// <summary>
		/// Server time minus local time in whole seconds, set from the random-key login message.
		/// </summary>
		public long DeltaLocalTime;
		/// <summary>
		/// Count of unanswered pings: Ping increments it, each reply decrements it, and Update and
		/// OnDisconnect reset it to 0.
		/// </summary>
		public short m_PingCount;
		/// <summary>
		/// Seconds between ping attempts scheduled by Update.
		/// </summary>
		private double PingIntervalTime = 10;
		private int MaxPingCount = 10;
		private Connector m_GatewayConnector = new Connector();
		/// <summary>
		/// Earliest time Update may attempt the next ping; Init sets it to now so the first check
		/// passes at once.
		/// </summary>
		private DateTime m_NextPingTime;
		/// <summary>
		/// One slot per component ID; empty slots stay null and every loop over the array skips
		/// them.
		/// </summary>
		private IClientComponent[] m_ClientComponentArray = new IClientComponent[MAX_COMPONENT_SIZE];

		static string LOG_SCOPE = "Client";

		// EClientState
		public enum EClientState
		{
			ECS_CONNECTING,
			ECS_DISCONNECTED,
			ECS_CONNECTION_FAIL,
			ECS_CONNECTED,
			ECS_AUTHENTICING,
			ECS_AUTHENTICATION_FAIL,
			ECS_AUTHENTICATION_FROZEN,
			ECS_AUTHENTICATION_LOCK,
			ECS_MULTI_LOGIN,
			ECS_AUTHENTICATION_SUCCESS,
			ECS_SELECT_SERVER,
			ECS_SELECT_CHARACTER,
			ECS_SELECT_INSTANCE,
			ECS_CREATE_CHARACTER,
			ECS_LOGIN,
			ECS_LOGOUT,
			ECS_CHANGE_ZONE,
			ECS_INVALID_VERSION,
			ECS_OPEN_ID_FAIL,
			ECS_AUTH_SERVER_FAIL,
			ECS_MAX
		}

		// EAuthenticationResult
		public enum EAuthenticationResult
		{
			EAR_FAIL,
			EAR_AVAILABLE,
			EAR_FROZEN,
			EAR_MULTILOGIN,
			EAR_LOCK,
			EAR_OPEN_ID_FAIL,
			EAR_FACEBOOK_FAIL,
			EAR_ALVIRO_FAIL,
			EAR_AUTH_SERVER_FAIL
		}

		// OnStateChange
		public delegate void OnStateChangeHandler (Client Cnt, EClientState State);

		// Event OnStateChange
		public event OnStateChangeHandler OnStateChange;

		// OnClientCommand
		public delegate void OnClientCommandHandler(Client Cnt, string[] CmdStringArray);

		// Event OnClientCommand
		public event OnClientCommandHandler OnClientCommand;

		// OnCreateAccount
		public delegate void OnCreateAccountHandler(int Result);

		// Event OnCreateAccount
		public event OnCreateAccountHandler OnCreateAccount;

		// OnClientInit
		public delegate void OnClientInitHandler(Client Cnt);
		/// <summary>
		/// Static, so a handler attached here runs for every Client constructed afterwards, from
		/// inside that Client's constructor.
		/// </summary>
		public static event OnClientInitHandler OnClientInit;

		// OnPingResponseTime
		public delegate void OnPingResponseTimeHandler(long ResponseTime);

		// Event OnPingResponseTime
		public event OnPingResponseTimeHandler OnPingResponseTime;

       /// ////////////////////////////////////////////////////////////////////////////////// ///
       /// Public method
       /// ////////////////////////////////////////////////////////////////////////////////// ///

		public Client()
		{
			// Init
			CurrentState = EClientState.ECS_DISCONNECTED;

            // The connector reports connection results, disconnects and incoming data through
            // these three handlers, which drive the state machine.
            m_GatewayConnector.OnConnect += OnConnect;
            m_GatewayConnector.OnDisconnect += OnDisconnect;
            m_GatewayConnector.OnMessage += OnMessage;
			
			// Raised after the connector handlers are wired, so a handler can already call Connect
			// on the new client.
			if (OnClientInit != null)
			{
				OnClientInit(this);
			}
		}

		// Destructor
		~Client()
        {
            // Closes the gateway connection when the object is finalized.
            if (m_GatewayConnector != null)
            {
                m_GatewayConnector.Close();
            }
		}

		public EClientState		CurrentState				{ get; set; }

        /// <summary>
        /// Single place that updates CurrentState and notifies OnStateChange; the event fires even
        /// when the new state equals the old one.
        /// </summary>
        private void ChangeState(EClientState State)
        {
            CurrentState = State;

            // Trigger callback
            if (OnStateChange != null)
            {
                OnStateChange(this, CurrentState);
            }
        }
        
        // 暫停MessageLoop
        public void BreakMessageLoop()
        {
            // Only sets the connector's BreakUpdateLoop flag; the connector decides how its update
            // loop reacts.
            m_GatewayConnector.BreakUpdateLoop = true;
        }

		/// <summary>
		/// The state becomes ECS_CONNECTED before VerifyVersion runs; this order matters because
		/// VerifyVersion sends only in that state.
		/// </summary>
		private void OnConnect(Connector.ConnectionResult Result)
        {
            if (Result.Result == Connector.ConnectionResult.EResult.ER_SUCCESS)
            {
                // Trigger callback
                ChangeState(EClientState.ECS_CONNECTED);

				VerifyVersion();
            }
            else
            {
                // A failure is logged with the connector's reason and reported as
                // ECS_CONNECTION_FAIL, and no retry is made here.
                PeldevioDebug.Log(LOG_SCOPE, "connect fail, reason = " + Result.Reason);
                ChangeState(EClientState.ECS_CONNECTION_FAIL);
            }
        }

        /// <summary>
        /// Resets the unanswered ping count so the next session starts without a pending timeout,
        /// then clears each component's framework.
        /// </summary>
        private void OnDisconnect()
        {
            m_PingCount = 0;
            // Trigger callback
            ChangeState(EClientState.ECS_DISCONNECTED);

            // Handle Release
            foreach (IClientComponent Component in m_ClientComponentArray)
            {
                if (Component != null)
                {
					// Only the frameworks are cleared here; unlike Reconnect and Close, components
					// do not get OnRelease.
					Component.GetFramework().ClearAll();
                }
            }
        }

		/// <summary>
		/// Lobby replies: the first byte selects the protocol type, and the remaining bytes are
		/// read according to that type.
		/// </summary>
		private void HandleLobbyMessage(StreamDecoder Decoder)
		{
			EGatewayProtocolType ProtocolType = (EGatewayProtocolType)Decoder.DecodeByte();
		
			if (ProtocolType == EGatewayProtocolType.EGMT_AUTHENTICATION)
			{
				// Only an available result changes the state here; any other authentication result
				// is read and ignored in the lobby space.
				EAuthenticationResult AuthResult = (EAuthenticationResult)Decoder.DecodeByte();
				if (AuthResult == EAuthenticationResult.EAR_AVAILABLE)
				{
					ChangeState(EClientState.ECS_AUTHENTICATION_SUCCESS);
				}
			}
			else if (ProtocolType == EGatewayProtocolType.EGMT_CREATE_CHARACTER)
			{
				// The server reports that the account has no character; CreateCharacter works only
				// in the state set here.
				ChangeState(EClientState.ECS_CREATE_CHARACTER);
				PeldevioDebug.Log(LOG_SCOPE, "You don't have any character. Please create one.");
			}
			else if (ProtocolType == EGatewayProtocolType.EGMT_SELECT_CHARACTER)
			{
				// Selecting a character completes login, so after this change Ping sends on the
				// schedule kept by Update.
				ChangeState(EClientState.ECS_LOGIN);

				// Info player is OK
				CommonCharacterDetailInfoNetMsg NetMsg = new CommonCharacterDetailInfoNetMsg();
				NetMsg.Deserialize(Decoder);
			}

		}

		/// <summary>
		/// Login-space replies: authentication results map to states, account creation results go
		/// to OnCreateAccount, and the random-key message checks the protocol version and computes
		/// the server clock offset.
		/// </summary>
		private void HandleLoginMessage(StreamDecoder Decoder)
		{
			EGatewayProtocolType ProtocolType = (EGatewayProtocolType)Decoder.DecodeByte();

			if (ProtocolType == EGatewayProtocolType.EGMT_AUTHENTICATION)
			{
				// Each result maps to its own state, except that the EAR_FACEBOOK_FAIL and
				// EAR_ALVIRO_FAIL results both become ECS_AUTHENTICATION_FAIL, which Login accepts
				// for a retry; an unknown value changes nothing.
				EAuthenticationResult AuthResult = (EAuthenticationResult)Decoder.DecodeByte();
				if (AuthResult == EAuthenticationResult.EAR_AVAILABLE)
				{
					ChangeState(EClientState.ECS_AUTHENTICATION_SUCCESS);
				}
				else if (AuthResult == EAuthenticationResult.EAR_FAIL)
				{
					PeldevioDebug.Warning(LOG_SCOPE, "ECS_AUTHENTICATION_FAIL");
					ChangeState(EClientState.ECS_AUTHENTICATION_FAIL);
				}
				else if (AuthResult == EAuthenticationResult.EAR_FROZEN)
				{
					PeldevioDebug.Warning(LOG_SCOPE, "ECS_AUTHENTICATION_FROZEN");
					ChangeState(EClientState.ECS_AUTHENTICATION_FROZEN);
				}
				else if (AuthResult == EAuthenticationResult.EAR_LOCK)
				{
					PeldevioDebug.Warning(LOG_SCOPE, "ECS_AUTHENTICATION_LOCK");
					ChangeState(EClientState.ECS_AUTHENTICATION_LOCK);
				}
				else if (AuthResult == EAuthenticationResult.EAR_MULTILOGIN)
				{
					PeldevioDebug.Log(LOG_SCOPE, "Multi-Login....");
					// ECS_MULTI_LOGIN, like ECS_OPEN_ID_FAIL and ECS_AUTH_SERVER_FAIL below, is
					// not one of the states the Login methods accept, so they only log until the
					// state changes.
					ChangeState(EClientState.ECS_MULTI_LOGIN);
				}
				else if (AuthResult == EAuthenticationResult.EAR_OPEN_ID_FAIL)
				{
					PeldevioDebug.Log(LOG_SCOPE, "Open ID Fail....");
					ChangeState(EClientState.ECS_OPEN_ID_FAIL);
				}
				else if (AuthResult == EAuthenticationResult.EAR_FACEBOOK_FAIL)
				{
					PeldevioDebug.Warning(LOG_SCOPE, "Facebook Login Fail....");
					ChangeState(EClientState.ECS_AUTHENTICATION_FAIL);
				}
				else if (AuthResult == EAuthenticationResult.EAR_ALVIRO_FAIL)
				{
					PeldevioDebug.Warning(LOG_SCOPE, "Alviro Login Fail....");
					ChangeState(EClientState.ECS_AUTHENTICATION_FAIL);
				}
				else if (AuthResult == EAuthenticationResult.EAR_AUTH_SERVER_FAIL)
				{
					PeldevioDebug.Log(LOG_SCOPE, "Auth Server Fail....");
					ChangeState(EClientState.ECS_AUTH_SERVER_FAIL);
				}
			}
			else if (ProtocolType == EGatewayProtocolType.EGMT_CREATE_ACCOUNT_RESULT)
			{
				// The result byte is passed through unchanged, and its meaning is left to the
				// OnCreateAccount handlers.
				int Result = Decoder.DecodeByte();
				PeldevioDebug.Log(LOG_SCOPE, "Create Account[" + Result + "].");

				if (OnCreateAccount != null)
				{
					OnCreateAccount(Result);
				}
			}
			else if (ProtocolType == EGatewayProtocolType.EGMT_RANDOMKEY)
			{
				int Version = Decoder.DecodeByte();
				
				// A version other than 1 sets ECS_INVALID_VERSION, but decoding still goes on to
				// read the key and the server time.
				if(Version != 1)
				{
					ChangeState(EClientState.ECS_INVALID_VERSION);
				}
				
				string RandomKey = Decoder.DecodeString();
				
				//  server time
				ulong server_time = Decoder.DecodeUInt64();
				// The server value counts seconds from the epoch built here; for example, 86400
				// lands exactly one day after it.
				DateTime server = (new DateTime(1970, 1, 1)).AddSeconds(server_time);
				// Positive when the server clock is ahead: a server 100 s ahead of local time
				// gives 100. The long cast drops any fraction of a second.
				DeltaLocalTime = (long)(server - DateTime.Now).TotalSeconds;

				PeldevioDebug.Log(LOG_SCOPE, "Verify Version [" + Version + "].");
				PeldevioDebug.Log(LOG_SCOPE, "ServerTime = " + server + ", ClientTime = " + DateTime.Now + ", DeltaLocalTime = " + DeltaLocalTime);
			}
		}

		/// <summary>
		/// The first byte selects the protocol space: lobby and login go to the handlers above, and
		/// the gateway space carries pings or component traffic keyed by a ushort channel ID.
		/// </summary>
		private void OnMessage(StreamDecoder Decoder)
		{
			int SpaceHeaderID = Decoder.DecodeByte();

			if (SpaceHeaderID == (int)EProtocolSpaceType.EPST_GATEWAY_LOBBY)
			{
				HandleLobbyMessage(Decoder);
			}
			else if (SpaceHeaderID == (int)EProtocolSpaceType.EPST_GATEWAY_LOGIN)
			{
				HandleLoginMessage(Decoder);
			}
			else if (SpaceHeaderID == (int)EProtocolSpaceType.EPST_XGATEWAY)
			{
				ushort ComponentProtocolType = Decoder.DecodeUShort();
				// The ushort is checked against the ping type before any component channel, so a
				// component using that value as its gateway channel ID would have its messages
				// taken as ping replies.
				if ( ComponentProtocolType == (int)EGatewayProtocolType.EGMT_PING )
				{
					// The reply echoes the ticks sent by Ping. Ticks are 100 ns, so dividing the
					// difference by 10000 gives milliseconds: a 2,500,000-tick gap gives 250 ms.
					long context = Decoder.DecodeInt64();
					long nowTicks = DateTime.Now.Ticks;
					long time = (nowTicks - context)/10000;
					ResponseTime = time;

					//长日志
					if (ShowPingInfo)
					{
						PeldevioDebug.Detail("Ping", "Ticks: " + context + ", NowTicks: " + nowTicks + ", Response Time = " + time + " ms.");
					}
					// Each reply cancels one unanswered ping in the count that Update checks for a
					// timeout.
					m_PingCount--;

					if (OnPingResponseTime != null) {
						OnPingResponseTime(time);
					}
				}
				else
				{
					// The first component whose channel ID matches takes the rest of the stream,
					// and the return means later matches are not reached.
					foreach (IClientComponent Component in m_ClientComponentArray)
					{
						if (Component == null)
						{
							continue;
						}
	
						if (Component.GetGatewayChannelID() == ComponentProtocolType)
						{
							Component.GetFramework().NetAdaptor.HandleMessage(Decoder);
							return;
						}
					}
					// Reached only when no component claims the channel, so the message is dropped
					// after logging.
					PeldevioDebug.Error(LOG_SCOPE, "EntityNetworkAdaptor is null");
				}
			}
			else
			{
				// An unknown space header is logged and the rest of the message is ignored.
				PeldevioDebug.Log("Client", "Undefined protocol header, ID = " + SpaceHeaderID);
			}
		}

		public void Connect(string IP, int Port)
		{
			PeldevioDebug.Log(LOG_SCOPE, "Connect to " + IP + ":" + Port);

			// The state becomes ECS_CONNECTING before the connection starts, and the outcome is
			// reported through OnConnect.
			ChangeState(EClientState.ECS_CONNECTING);

			// Connect to gateway
			m_GatewayConnector.Connect(IP, Port);
		}

		// 不立刻斷開
		public void Disconnect()
        {
            PeldevioDebug.Log(LOG_SCOPE, "Disconnect");
            // Components are not released here, unlike Close and Reconnect.
            m_GatewayConnector.Close();
        }

		public void Reconnect(string IP, int Port)
		{
            PeldevioDebug.Log(LOG_SCOPE, "Reconnect to " + IP + ":" + Port);

            // The state becomes ECS_CONNECTING before the components are cleared and released.
            ChangeState(EClientState.ECS_CONNECTING);

            // Handle Release
            foreach (IClientComponent Component in m_ClientComponentArray)
            {
                if (Component != null)
                {
					Component.GetFramework().ClearAll();
                    // Each component is cleared and released before the old connection is torn
                    // down.
                    Component.OnRelease();
                }
            }

            // 立刻斷開
			m_GatewayConnector.Close(true);
			// One connector Update runs between the immediate close and the new Connect on the
			// same connector.
			m_GatewayConnector.Update();

            // Connect to gateway
			m_GatewayConnector.Connect(IP, Port);
        }

		// Call in the begin
		public void Init()
		{
			// Init client component
			foreach (IClientComponent Component in m_ClientComponentArray)
			{
				if (Component != null)
				{
					// Only components already added receive OnInit, so AddClientComponent must
					// come before Init.
					Component.OnInit();
				}
			}

			// Makes the first ping check in Update pass at once, although Ping itself still waits
			// for ECS_LOGIN.
			m_NextPingTime = DateTime.Now;
		}

		public void Close()
		{
            // Release client component
            foreach (IClientComponent Component in m_ClientComponentArray)
            {
                if (Component != null)
                {
                    // Components are released before the gateway connector is closed.
                    Component.OnRelease();
                }
            }

            // Close gateway
            m_GatewayConnector.Close();
		}

		// Default handle (C -> S)
		public void Login(string Account, string Password)
		{
			// Login is accepted on a fresh connection or after a failed, frozen or locked attempt;
			// in ECS_LOGIN it disconnects instead, and any other state only logs.
			if ( CurrentState == EClientState.ECS_CONNECTED ||
				CurrentState == EClientState.ECS_AUTHENTICATION_FAIL ||
				CurrentState == EClientState.ECS_AUTHENTICATION_FROZEN ||
				CurrentState == EClientState.ECS_AUTHENTICATION_LOCK )
			{
				ChangeState(EClientState.ECS_AUTHENTICING);

				LoginNetMsg NetMsg = new LoginNetMsg();
				NetMsg.Account = Account;
				NetMsg.Password = Password;
				// The state became ECS_AUTHENTICING before the send, so a second call before the
				// reply fails the state check above.
				m_GatewayConnector.SendNetMessage(NetMsg);
			}						
			else if(CurrentState == EClientState.ECS_LOGIN)
			{
				Disconnect();
			}
			else
			{
				PeldevioDebug.Log(LOG_SCOPE, "Login fail!, CurrentState != ECS_CONNECTED");
			}
		}

		public void LoginToken(string TokenCode)
        {
            // Same state check as Login: a token login is sent only from a connected or retryable
            // failed state, and in ECS_LOGIN the call disconnects.
            if ( CurrentState == EClientState.ECS_CONNECTED ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FAIL ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FROZEN ||
                CurrentState == EClientState.ECS_AUTHENTICATION_LOCK )
            {
                ChangeState(EClientState.ECS_AUTHENTICING);

				LoginTokenNetMsg NetMsg = new LoginTokenNetMsg();
				NetMsg.TokenCode = TokenCode;
				m_GatewayConnector.SendNetMessage(NetMsg);
            }           
            else if(CurrentState == EClientState.ECS_LOGIN)
            {
                Disconnect();
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOPE, "LoginToken fail!, CurrentState != ECS_CONNECTED");
            }
        }

		public void LoginFacebook(string InputToken)
        {
            // Same state check as Login; the input token is sent as given.
            if ( CurrentState == EClientState.ECS_CONNECTED ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FAIL ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FROZEN ||
                CurrentState == EClientState.ECS_AUTHENTICATION_LOCK )
            {
                ChangeState(EClientState.ECS_AUTHENTICING);

                LoginFacebookNetMsg NetMsg = new LoginFacebookNetMsg();
				NetMsg.InputToken = InputToken;
                m_GatewayConnector.SendNetMessage(NetMsg);
            }           
            else if(CurrentState == EClientState.ECS_LOGIN)
            {
                Disconnect();
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOPE, "LoginFacebook fail!, CurrentState != ECS_CONNECTED");
            }
        }

		public void LoginAlviro(bool IsAndroid, string MemberID, string InputToken)
        {
            // Same state check as Login; the platform flag, member ID and token are sent together
            // in one message.
            if ( CurrentState == EClientState.ECS_CONNECTED ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FAIL ||
                CurrentState == EClientState.ECS_AUTHENTICATION_FROZEN ||
                CurrentState == EClientState.ECS_AUTHENTICATION_LOCK)
            {
                ChangeState(EClientState.ECS_AUTHENTICING);

                LoginAlviroNetMsg NetMsg = new LoginAlviroNetMsg();
				NetMsg.IsAndroid = IsAndroid;
				NetMsg.MemberID = MemberID;
				NetMsg.InputToken = InputToken;
                m_GatewayConnector.SendNetMessage(NetMsg);
            }           
            else if(CurrentState == EClientState.ECS_LOGIN)
            {
                Disconnect();
            }
            else
            {
                PeldevioDebug.Log(LOG_SCOPE, "LoginAlviro fail!, CurrentState != ECS_CONNECTED");
            }
        }

		/// <summary>
		/// Each call runs, in order, component updates, the ping timeout check, ping scheduling and
		/// then the connector pump.
		/// </summary>
		public void Update()
		{
			foreach (IClientComponent Component in m_ClientComponentArray)
			{
				if (Component != null)
				{
					Component.OnUpdate();
				}
			}

			// Ping check
			if (m_PingCount >= MaxPingCount) {
				// At 10 unanswered pings this logs a warning, resets the count and returns early,
				// skipping the ping and the connector Update for this call.
				PeldevioDebug.Warning("Ping", "Timeout!!");
				m_PingCount = 0;
				return;
			}

			// Once the due time has passed, a ping is attempted and the next one is scheduled 10
			// seconds later, even when Ping returns without sending because the state is not
			// ECS_LOGIN.
			if (DateTime.Compare(m_NextPingTime, DateTime.Now) < 0)
			{
				Ping();
				m_NextPingTime = DateTime.Now.AddSeconds(PingIntervalTime);
			}

			m_GatewayConnector.Update();
		}

		public void CreateCharacter(string PlayerName, ushort Hair, ushort Face, ushort Head, ushort Body, ushort Weapon)
		{
			// Valid only after the lobby reported no character; the name and the five appearance
			// values are sent as given.
			if ( CurrentState == EClientState.ECS_CREATE_CHARACTER )
			{
				CreateCharacterNetMsg NetMsg = new CreateCharacterNetMsg();
				NetMsg.PlayerName = PlayerName;
				NetMsg.Hair = Hair;
				NetMsg.Face = Face;
				NetMsg.Head = Head;
				NetMsg.Body = Body;
				NetMsg.Weapon = Weapon;
				m_GatewayConnector.SendNetMessage(NetMsg);
			}
			else
			{
				PeldevioDebug.Log(LOG_SCOPE, "CreateCharacter fail! CurrentState != ECS_CREATE_CHARACTER");
			}			
		}
		
		public void SelectCharacter()
		{
			// Requires ECS_AUTHENTICATION_SUCCESS; the lobby reply to this request moves the state
			// to ECS_LOGIN.
			if (CurrentState == EClientState.ECS_AUTHENTICATION_SUCCESS)
			{
				SelectCharacterNetMsg NetMsg = new SelectCharacterNetMsg();

				m_GatewayConnector.SendNetMessage(NetMsg);
			}
			else
			{
				PeldevioDebug.Log(LOG_SCOPE, "SelectCharacter fail! CurrentState != ECS_AUTHENTICATION_SUCCESS");
			}
		}
		
		public void VerifyVersion()
        {
            // Called from OnConnect; in any state other than ECS_CONNECTED it does nothing, not
            // even log.
            if ( CurrentState == EClientState.ECS_CONNECTED )
            {
				SendVersionNetMsg NetMsg = new SendVersionNetMsg();
				NetMsg.Version = EntityLibrary.Version.GetVersion();
				m_GatewayConnector.SendNetMessage(NetMsg);
				PeldevioDebug.Log(LOG_SCOPE, "VerifyVersion = " + EntityLibrary.Version.GetVersion());
            }
        }

		// Default handle (C -> S)
		public void CreateAccount(string Account, string Password)
		{
			// Account creation is sent only on a fresh connection, and the result comes back
			// through OnCreateAccount.
			if ( CurrentState == EClientState.ECS_CONNECTED )
			{
				CreateAccountNetMsg NetMsg = new CreateAccountNetMsg();
				NetMsg.CreateType = 1;
				NetMsg.Account = Account;
				NetMsg.Password = Password;
				m_GatewayConnector.SendNetMessage(NetMsg);
			}
			else
			{
				
				PeldevioDebug.Log(LOG_SCOPE, "CreateAccount fail! CurrentState != ECS_CONNECTED");
			}
		}

		// Default handle (C -> S)
		public void Ping()
		{

			// Sends pings only while logged in.
			if (CurrentState != Client.EClientState.ECS_LOGIN)
				return;

			if (ShowPingInfo)
				PeldevioDebug.Detail("Ping", "Time: "+m_NextPingTime);

			// The current ticks are the payload; the reply echoes them so OnMessage can compute
			// the round trip, and the count rises until that reply arrives.
			long GUID = DateTime.Now.Ticks;
			m_PingCount++;
			PingNetMsg NetMsg = new PingNetMsg();
			NetMsg.m_Ticks = GUID;
			m_GatewayConnector.SendNetMessage(NetMsg);
		}

		/// <summary>
		/// This version treats every entity as a player entity; derived clients can override it.
		/// </summary>
		public virtual bool IsPlayerEntity(Entity Ent)
		{
			return true;
		}

		public void AddClientComponent(IClientComponent Component)
		{
			// IDs outside 0 to 15 are rejected with an error, and a slot that is already taken
			// trips the assertion.
			if (Component.GetComponentID() < 0 || Component.GetComponentID() >= MAX_COMPONENT_SIZE)
			{
				PeldevioDebug.Error(LOG_SCOPE, "Add component fail!, component id out of range!");
				return;
			}

			PeldevioDebug.Assert(m_ClientComponentArray[Component.GetComponentID()] == null);
			m_ClientComponentArray[Component.GetComponentID()] = Component;

			// Each component gets its own adaptor, bound to the shared gateway connector and to
			// its channel ID, so its framework's outgoing messages carry that channel in the
			// header.
			CEntityNetworkAdaptor EntityNetworkAdaptor = new CEntityNetworkAdaptor();
			EntityNetworkAdaptor.TargetConnector = m_GatewayConnector;
			EntityNetworkAdaptor.TargetEntityFramework = Component.GetFramework();
			EntityNetworkAdaptor.ChannelID = Component.GetGatewayChannelID();
			Component.TargetClient = this;
			Component.GetFramework().NetAdaptor = EntityNetworkAdaptor;
			// Reserves the 8 header bytes that CEntityNetworkAdaptor.SendMessage fills in.
			Component.GetFramework().SetOutputStreamHeaderSize(8);
		}

		public T GetClientComponent<T>(int ID)
		{
			// Out-of-range IDs, empty slots and components that are not of type T all give
			// default(T).
			if (ID >= 0 && ID < MAX_COMPONENT_SIZE)
			{
				object ComponentObject = m_ClientComponentArray[ID];
				if (m_ClientComponentArray[ID] is T)
				{
					return (T)ComponentObject;
				}
				return default(T);
			}
			return default(T);
		}

		/// ////////////////////////////////////////////////////////////////////////////////// ///
		/// Event method
		/// ////////////////////////////////////////////////////////////////////////////////// ///
		public void TriggerCommand(string[] CmdStringArray)
		{
			// An empty array is ignored; otherwise OnClientCommand handlers run first, then each
			// component's OnCommand receives the same array.
			if (CmdStringArray.Length == 0)
			{
				return;
			}

			if (OnClientCommand != null)
			{
				OnClientCommand(this, CmdStringArray);
			}

			foreach (IClientComponent Component in m_ClientComponentArray)
			{
				if (Component != null)
				{
					Component.OnCommand(CmdStringArray);
				}
			}
		}

        /// <summary>
        /// Links one component's entity framework to the gateway: incoming messages go straight to
        /// the framework, and outgoing ones get the forward header and go out through the shared
        /// connector.
        /// </summary>
        public class CEntityNetworkAdaptor : EntityNetworkAdaptor
        {
            public CEntityNetworkAdaptor()
            {
            }

            // Property
            public ushort ChannelID { get; set; }
            public Connector TargetConnector { get; set; }
            public EntityFramework TargetEntityFramework { get; set; }

            public override void HandleMessage(StreamDecoder Decoder)
            {
                TargetEntityFramework.HandleMessage(Decoder);
            }

			public override void SendMessage(MemoryStreamEncoder Encoder)
			{
				// Write header
				long TempPos = Encoder.TargetStream.Position;
				// The header goes at the start of the stream and the position is then restored,
				// which keeps the payload written after the reserved bytes; a byte, a byte, an int
				// and a ushort take 1+1+4+2, filling the 8 bytes reserved in AddClientComponent.
				Encoder.TargetStream.Seek(0, System.IO.SeekOrigin.Begin);
				Encoder.EncodeByte((byte)EProtocolSpaceType.EPST_XGATEWAY);
				Encoder.EncodeByte((byte)EGatewayProtocolType.EGMT_FORWARD);

				Encoder.EncodeInt(0); //封包长度先暂填 = 0
				Encoder.EncodeUShort(ChannelID);
				Encoder.TargetStream.Seek(TempPos, System.IO.SeekOrigin.Begin);

				TargetConnector.SendMemoryStream(Encoder);
			}
        };
	};
}
