// Stands in for Unity's Animator: it keeps its triggers and floats, and runs the animation events that
// the host gave a trigger's clip at their times after the trigger is set, by SendMessageUpwards. A new
// trigger leaves the clip that was playing, so that clip's events still ahead are dropped.
using System.Collections.Generic;
using StandIn;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        [SerializeField]
        internal List<(string trigger, float time, string method)> events = new List<(string, float, string)>();

        private readonly HashSet<string> triggers = new HashSet<string>();
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Host.timers.RemoveAll(t => ReferenceEquals(t.owner, this));

            foreach ((string trigger, float time, string method) in events)
            {
                if (trigger == name)
                {
                    Host.AddTimer(this, method, time, 0f, () => gameObject.SendMessageUpwards(method));
                }
            }
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }
    }
}
