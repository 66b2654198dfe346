/*
 * Assembles the game client by attaching seven feature components (chat, town, game, mail,
 * society, rank and match) to the base Peldevio client, and decides whether a given entity is the
 * local player. The constructor creates each component, keeps it in its public property and
 * registers it with AddClientComponent. IsPlayerEntity later fetches the town component again
 * through GetClientComponent with the town ID and compares that component's player entity with its
 * argument. ClientFactory is a static entry point that returns new clients.
 */
using Peldevio;
using EntityLibrary;

namespace ClientComponents
{
    public class GameClient : Peldevio.Client
    {
        public GameClient()
        {
            Chat = new ChatComponent();
            AddClientComponent(Chat);

            Town = new TownComponent();
            AddClientComponent(Town);

            Game = new GameComponent();
            AddClientComponent(Game);

            Mail = new MailComponent();
            AddClientComponent(Mail);

            Society = new SocietyComponent();
            AddClientComponent(Society);

            Rank = new RankComponent();
            AddClientComponent(Rank);

            Match = new MatchComponent();
            AddClientComponent(Match);
        }

        public ChatComponent Chat
        {
            get;
            set;
        }

        public TownComponent Town
        {
            get;
            set;
        }

        public GameComponent Game
        {
            get;
            set;
        }

        public MailComponent Mail
        {
            get;
            set;
        }

        public SocietyComponent Society
        {
            get;
            set;
        }

        public RankComponent Rank
        {
            get;
            set;
        }

        public MatchComponent Match
        {
            get;
            set;
        }

        /// <summary>
        /// Two entities count as the same player when their EntityID.GetID() values are equal, even
        /// if they are different objects. If the town component has no player entity yet, or that
        /// entity does not cast to TownPlayerEntity, the result is false and nothing throws.
        /// </summary>
        public override bool IsPlayerEntity(Entity Ent)
        {
            var townComp = GetClientComponent<TownComponent>((int)EClientComponentID.ECCID_TOWN);
            var ent = townComp.GetPlayerEntity();
            if (ent == null)
                return false;

            var playerEnt = ent.CastTo<TownPlayerEntity>();
            if (playerEnt == null)
                return false;
            else if (playerEnt.ID.GetID() == Ent.ID.GetID())
                return true;
            else
                return false;
        }
    }

    public class ClientFactory
    {
        public static GameClient CreateGameClient()
        {
            GameClient ret = new GameClient();
            return ret;
        }
    }
}
