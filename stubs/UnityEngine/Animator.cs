// Stands in for Unity's Animator, AnimatorStateInfo and StateMachineBehaviour, with a host-built controller of timed states.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo { }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        internal StateMachineBehaviour Copy() => (StateMachineBehaviour)MemberwiseClone();
    }

    // The controller stand-in: a state is entered by a trigger (or by a bool parameter taking a value), calls its
    // behaviours' OnStateEnter, and leaves (OnStateExit) once its length has passed in scaled time (then the
    // state set by AddExit, if any, is entered), or when another state is entered (exit first, then enter). Length <= 0
    // stays until another state is entered.
    // Triggers and bool changes are taken in the animator's own Update, in the order they were set; a trigger with no
    // state stays set. As in Unity, parameters set while the object is inactive are ignored, and disabling resets the
    // animator: parameters are cleared and the current state is left without OnStateExit.
    public class Animator : Behaviour
    {
        class State
        {
            public string name, param, next; // param: the bool parameter, null for a trigger's state; next: entered when length has passed
            public float length;
            public StateMachineBehaviour[] behaviours;
        }

        readonly List<State> states = new List<State>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<(string key, string param)> pending = new List<(string, string)>(); // triggers (param null) and bool changes, in order
        Dictionary<StateMachineBehaviour, StateMachineBehaviour> own = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
        State current;
        float elapsed;

        public readonly List<string> triggersSet = new List<string>(); // host-side: every trigger set while playing, in order
        public string currentState => current?.name; // host-side: the state's name (its trigger, or "param=value"); null for none

        // host-side: a state entered by the trigger.
        public void AddState(string trigger, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = trigger, length = length, behaviours = behaviours });
        // host-side: a state entered when the bool parameter is set to value (from another value).
        public void AddBoolState(string param, bool value, float length, params StateMachineBehaviour[] behaviours) =>
            states.Add(new State { name = BoolKey(param, value), param = param, length = length, behaviours = behaviours });
        // host-side: once the state's length has passed, the next state is entered (a transition on exit time).
        public void AddExit(string state, string next) => states.Find(s => s.name == state).next = next;

        bool Playing
        {
            get
            {
                if (Live) return true;
                Console.WriteLine("Animator is not playing an AnimatorController");
                return false;
            }
        }
        bool Live => enabled && !m_destroyed && gameObject.live;
        static string BoolKey(string param, bool value) => param + "=" + (value ? "true" : "false");

        public void SetTrigger(string name) { if (!Playing) return; triggersSet.Add(name); if (!pending.Contains((name, null))) pending.Add((name, null)); }
        public void ResetTrigger(string name) => pending.Remove((name, null));
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetBool(string name, bool value)
        {
            if (!Playing || GetBool(name) == value) return;
            bools[name] = value;
            pending.RemoveAll(p => p.param == name);
            pending.Add((BoolKey(name, value), name));
        }
        public void SetInteger(string name, int value) => _ = Playing;

        // A clone starts fresh: no current state and its own behaviour instances.
        void Awake()
        {
            current = null;
            own = new Dictionary<StateMachineBehaviour, StateMachineBehaviour>();
        }

        void OnDisable()
        {
            current = null;
            bools.Clear(); pending.Clear();
        }

        void Update()
        {
            if (current != null && current.length > 0)
            {
                elapsed += Time.deltaTime;
                if (elapsed >= current.length)
                {
                    var next = states.Find(s => s.name == current.next);
                    Leave();
                    if (next != null && Live) Enter(next);
                }
            }
            foreach (var p in pending.ToArray())
            {
                if (!Live) return;
                var state = states.Find(s => s.name == p.key && s.param == p.param);
                if (state == null && p.param == null) continue; // a trigger with no state stays set
                pending.Remove(p);
                if (state == null || (p.param != null && state == current)) continue;
                Leave();
                if (Live) Enter(state);
            }
        }

        void Enter(State state)
        {
            current = state;
            elapsed = 0;
            foreach (var b in Behaviours(state)) b.OnStateEnter(this, default, 0);
        }

        void Leave()
        {
            var state = current;
            if (state == null) return;
            current = null;
            foreach (var b in Behaviours(state)) b.OnStateExit(this, default, 0);
        }

        // Each animator runs its own copies of the controller's behaviours, as in Unity.
        IEnumerable<StateMachineBehaviour> Behaviours(State s)
        {
            var list = new List<StateMachineBehaviour>();
            foreach (var b in s.behaviours)
            {
                if (!b) continue;
                if (!own.TryGetValue(b, out var mine)) own[b] = mine = b.Copy();
                list.Add(mine);
            }
            return list;
        }
    }
}
