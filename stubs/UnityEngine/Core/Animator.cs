// Stand-in for Unity's Animator with a host-made state list (Unity is not on this machine).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<State> states = new List<State>();
        public RuntimeAnimatorController(string name) => this.name = name;
        public State AddState(string stateName, float length, bool loop)
        {
            var s = new State { name = stateName, length = length, loop = loop };
            states.Add(s);
            return s;
        }
        public class State
        {
            internal string name;
            internal float length;
            internal bool loop;
            internal readonly List<(float time, string method, string arg)> events = new List<(float, string, string)>();
            internal readonly List<(string param, int value, string target)> moves = new List<(string, int, string)>();
            public State AddEvent(float time, string methodName, string stringArg = null) { events.Add((time, methodName, stringArg)); return this; }
            public State GoTo(string intParamName, int value, string targetState) { moves.Add((intParamName, value, targetState)); return this; }
        }
    }

    public class Animator : Behaviour
    {
        RuntimeAnimatorController controller;
        [System.NonSerialized] RuntimeAnimatorController.State state;
        [System.NonSerialized] float t;
        [System.NonSerialized] readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public float speed = 1;
        public RuntimeAnimatorController runtimeAnimatorController
        {
            get => controller;
            set { controller = value; Enter(controller?.states.FirstOrDefault()); }
        }
        void Enter(RuntimeAnimatorController.State s) { state = s; t = 0; }
        internal override void Activated(bool on)
        {
            if (!on) ints.Clear();
            Enter(controller?.states.FirstOrDefault());
        }
        public void Play(string stateName)
        {
            if (!gameObject.activeInHierarchy || controller == null) return;
            var s = controller.states.FirstOrDefault(x => x.name == stateName);
            if (s != null) Enter(s);
        }
        /// <summary>
        /// SetBool does nothing in this stub, unlike Unity, which sets the parameter.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { if (gameObject.activeInHierarchy) ints[name] = value; }
        public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
        internal void Tick(float dt)
        {
            if (state == null) return;
            var move = state.moves.FirstOrDefault(m => GetInteger(m.param) == m.value && m.target != null);
            // A matching move enters its target state at once, unlike Unity, where a transition
            // can have a duration or exit time.
            if (move.target != null) Enter(controller.states.FirstOrDefault(x => x.name == move.target) ?? state);
            var s = state;
            float from = t;
            t += dt * speed;
            Fire(s, from, t);
            if (s.loop && s.length > 0 && state == s)
                while (t >= s.length) { t -= s.length; Fire(s, 0, t); }
        }
        void Fire(RuntimeAnimatorController.State s, float from, float to)
        {
            foreach (var e in s.events.ToList())
                if (e.time >= from && e.time < to && state == s && gameObject.activeInHierarchy) gameObject.SendMessage(e.method, e.arg);
        }
    }
}
