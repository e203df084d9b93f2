// Stand-in for Rewired's ReInput: the players, the actions of the game's input manager (mapping)
// and the touch settings. No controller is attached here.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
    public static class ReInput
    {
        public static PlayerHelper players { get; } = new PlayerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static TouchHelper touch { get; } = new TouchHelper();

        public class PlayerHelper
        {
            private readonly Dictionary<int, Player> byId = new Dictionary<int, Player>();

            public IList<Player> AllPlayers
            {
                get { return byId.Values.ToList(); }
            }

            // The same id always gives the same player.
            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!byId.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    byId[playerId] = player;
                }
                return player;
            }
        }

        /// <summary>
        /// The game's actions, as its input manager defines them; an action's id is its index.
        /// </summary>
        public class MappingHelper
        {
            private readonly List<InputAction> actions = new List<InputAction>();

            public void SetActions(IEnumerable<string> names)
            {
                actions.Clear();
                actions.AddRange(names.Select((name, id) => new InputAction { id = id, name = name }));
            }

            public InputAction GetAction(int actionId)
            {
                return actions.FirstOrDefault(a => a.id == actionId) ?? new InputAction { id = actionId };
            }
        }

        public class TouchHelper
        {
            public bool simulateMouseWithTouches { get; set; } = true;
        }
    }

    public class InputAction
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
    }
}
