// Stand-in for Rewired: one player whose buttons and axes the host holds; a press or a release counts in one frame.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rewired
{
    public static class ReInput { public static readonly PlayerList players = new PlayerList(); }
    /// <summary>
    /// Every id gives the same single player here, whereas Rewired keeps a separate player for each
    /// id.
    /// </summary>
    public class PlayerList { private readonly Player player = new Player(); public Player GetPlayer(int playerId) => player; }

    public class Player
    {
        private Dictionary<string, float> next = new(), now = new(), before = new();
        private int frame = -1;
        public void Hold(params (string name, float value)[] input) => next = input.ToDictionary(i => i.name, i => i.value);
        private float Get(string name, bool previous = false)
        {
            if (frame != Time.frameCount) (frame, before, now) = (Time.frameCount, now, next);
            return (previous ? before : now).GetValueOrDefault(name);
        }
        public bool GetButtonDown(string name) => Get(name) != 0 && Get(name, true) == 0;
        public bool GetButtonUp(string name) => Get(name) == 0 && Get(name, true) != 0;
        public float GetAxisRaw(string name) => Get(name);
    }
}
