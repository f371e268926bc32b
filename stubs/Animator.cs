// Stand-in for the engine's Animator: parameters and a small state machine that the scene fills in
// (states with a length, a next state, an end event and state behaviours; transitions on bools and
// a trigger). It plays nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, UnscaledTime }

    public class ScriptableObject : Object { }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;
        public float length { get; internal set; }
        public float normalizedTime { get; internal set; }
        public bool IsName(string name) { return stateName == name; }
    }

    /// <summary>The controller a scene fills in: the first state added is the default.</summary>
    public class RuntimeAnimatorController : Object
    {
        internal class State
        {
            public string name, next, endEvent;
            public float length;
            public Type[] behaviours;
        }

        internal class Transition
        {
            public string from, to, trigger;
            public (string, bool)[] conditions;
        }

        internal readonly List<State> states = new List<State>();
        internal readonly List<Transition> transitions = new List<Transition>();

        public RuntimeAnimatorController AddState(string name, float length = 0f, string next = null, string endEvent = null, params Type[] behaviours)
        {
            states.Add(new State { name = name, length = length, next = next, endEvent = endEvent, behaviours = behaviours });
            return this;
        }

        /// <summary>From null means from any state; the trigger, if any, is consumed.</summary>
        public RuntimeAnimatorController AddTransition(string from, string to, string trigger, params (string, bool)[] conditions)
        {
            transitions.Add(new Transition { from = from, to = to, trigger = trigger, conditions = conditions });
            return this;
        }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public AnimatorUpdateMode updateMode;
        public float speed = 1f;
        Dictionary<string, float> floats = new Dictionary<string, float>();
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        HashSet<string> triggers = new HashSet<string>();
        Dictionary<Type, StateMachineBehaviour> behaviours = new Dictionary<Type, StateMachineBehaviour>();
        RuntimeAnimatorController.State current;
        string pendingPlay;
        float stateTime;
        bool enabledBefore;

        internal override void OnCloned(Component original)
        {
            floats = new Dictionary<string, float>(floats);
            bools = new Dictionary<string, bool>(bools);
            triggers = new HashSet<string>(triggers);
            behaviours = new Dictionary<Type, StateMachineBehaviour>();
            current = null;
            enabledBefore = false;
        }

        internal override void OnEngineEnable()
        {
            if (enabledBefore)
            {
                floats.Clear(); bools.Clear(); triggers.Clear();
                current = null; pendingPlay = null; stateTime = 0f;
            }
            enabledBefore = true;
        }

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }
        public void SetTrigger(string name) { triggers.Add(name); }
        public void ResetTrigger(string name) { triggers.Remove(name); }
        public void Play(string stateName) { pendingPlay = stateName; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return Info(current);
        }

        AnimatorStateInfo Info(RuntimeAnimatorController.State s)
        {
            if (s == null) return new AnimatorStateInfo();
            return new AnimatorStateInfo { stateName = s.name, length = s.length, normalizedTime = s.length > 0f ? stateTime / s.length : 0f };
        }

        internal static void UpdateAll()
        {
            foreach (Animator a in Engine.FindActive(typeof(Animator)).ToArray())
            {
                if (!a.enabled || a.runtimeAnimatorController == null) continue;
                try { a.Step((a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * a.speed); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        RuntimeAnimatorController.State Find(string name) { return runtimeAnimatorController.states.FirstOrDefault(s => s.name == name); }

        void Step(float dt)
        {
            var ctrl = runtimeAnimatorController;
            if (current == null && ctrl.states.Count > 0) { Enter(ctrl.states[0]); return; }
            if (pendingPlay != null)
            {
                var target = Find(pendingPlay);
                pendingPlay = null;
                if (target != null) { Switch(target); return; }
            }
            foreach (var t in ctrl.transitions)
            {
                if (t.from == null ? t.to == current.name : t.from != current.name) continue;
                if (t.trigger != null && !triggers.Contains(t.trigger)) continue;
                if (t.conditions.Any(c => GetBool(c.Item1) != c.Item2)) continue;
                if (t.trigger != null) triggers.Remove(t.trigger);
                Switch(Find(t.to));
                return;
            }
            if (dt <= 0f) return;
            float before = stateTime;
            stateTime += dt;
            foreach (var b in Behaviours(current)) b.OnStateUpdate(this, Info(current), 0);
            if (current.length > 0f && before < current.length && stateTime >= current.length)
            {
                var ended = current;
                if (ended.endEvent != null) SendMessage(ended.endEvent);
                if (ended == current && ended.next != null) Switch(Find(ended.next));
                else if (ended == current) stateTime = current.length;
            }
        }

        void Switch(RuntimeAnimatorController.State to)
        {
            var from = current;
            foreach (var b in Behaviours(from)) b.OnStateExit(this, Info(from), 0);
            Enter(to);
        }

        void Enter(RuntimeAnimatorController.State s)
        {
            current = s;
            stateTime = 0f;
            foreach (var b in Behaviours(s)) b.OnStateEnter(this, Info(s), 0);
        }

        IEnumerable<StateMachineBehaviour> Behaviours(RuntimeAnimatorController.State s)
        {
            if (s == null || s.behaviours == null) yield break;
            foreach (var type in s.behaviours)
            {
                StateMachineBehaviour b;
                if (!behaviours.TryGetValue(type, out b)) behaviours[type] = b = (StateMachineBehaviour)Activator.CreateInstance(type);
                yield return b;
            }
        }
    }
}
