// Stand-in for the Unity engine: the Animator with its controller (states, transitions, float parameters) from prefab data, and StateMachineBehaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    // Created per Animator and state from the type names the controller lists for that state.
    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// Only float greater-than and less-than tests exist in this stub; Unity's conditions also test
    /// bools, ints and triggers.
    /// </summary>
    public enum AnimatorConditionMode { Greater, Less }

    // The controller as prefab data holds it, inline in the Animator component (see AnimatorControllerData's fields).
    [Serializable]
    public class AnimatorControllerData
    {
        public string defaultState;
        public List<AnimatorParameterData> parameters = new List<AnimatorParameterData>();
        public List<AnimatorStateData> states = new List<AnimatorStateData>();
        public List<AnimatorTransitionData> transitions = new List<AnimatorTransitionData>();
    }

    [Serializable]
    public class AnimatorParameterData
    {
        public string name;
        public float value;
    }

    [Serializable]
    public class AnimatorStateData
    {
        public string name;
        public float length = 1f;
        public List<string> behaviours = new List<string>();
    }

    // from: a state name, or "Any" (or none) for any state. exitTime: normalized time the state must reach (negative: none).
    [Serializable]
    public class AnimatorTransitionData
    {
        public string from;
        public string to;
        public float exitTime = -1f;
        public List<AnimatorConditionData> conditions = new List<AnimatorConditionData>();
    }

    [Serializable]
    public class AnimatorConditionData
    {
        public string parameter;
        public AnimatorConditionMode mode;
        public float threshold;
    }

    // Enters the default state when it starts running (again), then each frame advances the current state's
    // time, calls OnStateUpdate and takes the first transition whose conditions hold (any-state ones first).
    public class Animator : Behaviour
    {
        public AnimatorControllerData controller;

        sealed class State
        {
            internal AnimatorStateData data;
            internal readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        AnimatorControllerData builtFrom;
        Dictionary<string, State> states;
        State current;
        float time;
        int lastFrame = int.MinValue;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        /// <summary>
        /// Any name is stored silently here, whereas Unity warns that the parameter does not exist
        /// when the controller has no parameter of that name.
        /// </summary>
        public void SetFloat(string name, float value) { floats[name] = value; }

        float Float(string name)
        {
            float v;
            if (floats.TryGetValue(name, out v)) return v;
            var p = controller == null || controller.parameters == null ? null : controller.parameters.FirstOrDefault(x => x.name == name);
            return p == null ? 0f : p.value;
        }

        public void Play(string stateName)
        {
            var s = StateNamed(stateName);
            if (s == null) { Debug.LogWarning("Animator.GotoState: State could not be found"); return; }
            if (!Running()) { current = null; lastFrame = Time.frameCount - 1; }
            if (s != current) Switch(s);
        }

        // Whether the machine ran in this frame or the last one; otherwise it was off and starts over.
        bool Running() { return current != null && (lastFrame == Time.frameCount || lastFrame == Time.frameCount - 1); }

        State StateNamed(string name)
        {
            if (states == null || builtFrom != controller) Build();
            State s;
            return name != null && states.TryGetValue(name, out s) ? s : null;
        }

        void Build()
        {
            builtFrom = controller;
            states = new Dictionary<string, State>();
            if (controller == null || controller.states == null) return;
            foreach (var d in controller.states)
            {
                var s = new State { data = d };
                if (d.behaviours != null)
                    foreach (var typeName in d.behaviours)
                    {
                        var type = Prefab.FindType(typeName);
                        if (type == null || !typeof(StateMachineBehaviour).IsAssignableFrom(type))
                            Debug.LogError("Animator: no StateMachineBehaviour type " + typeName);
                        else s.behaviours.Add((StateMachineBehaviour)Activator.CreateInstance(type, true));
                    }
                states[d.name] = s;
            }
        }

        AnimatorStateInfo Info()
        {
            float len = current.data.length;
            return new AnimatorStateInfo { normalizedTime = len > 0 ? time / len : 0f };
        }

        void Call(int hook)
        {
            var info = Info();
            foreach (var b in current.behaviours.ToArray())
            {
                try
                {
                    // Every hook gets layer 0 because this stub runs a single layer, whereas
                    // Unity's Animator can run several layers, each passing its own index.
                    if (hook == 0) b.OnStateEnter(this, info, 0);
                    else if (hook == 1) b.OnStateUpdate(this, info, 0);
                    else b.OnStateExit(this, info, 0);
                }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        void Switch(State next)
        {
            if (current != null) Call(2);
            current = next;
            time = 0f;
            if (current != null) Call(0);
        }

        protected internal override void EngineUpdate()
        {
            if (!Running())
            {
                lastFrame = Time.frameCount;
                current = null;
                if (controller != null) Switch(StateNamed(controller.defaultState) ?? (states.Count > 0 ? StateNamed(controller.states[0].name) : null));
                return;
            }
            lastFrame = Time.frameCount;
            time += Time.deltaTime;
            var was = current;
            Call(1);
            if (destroyed || current != was) return;
            var t = NextTransition();
            // The switch happens at once here, whereas Unity's transitions can blend over a
            // duration during which both states run.
            if (t != null) Switch(StateNamed(t.to));
        }

        AnimatorTransitionData NextTransition()
        {
            if (controller.transitions == null) return null;
            string now = current.data.name;
            float normalized = Info().normalizedTime;
            foreach (bool anyState in new[] { true, false })
                foreach (var t in controller.transitions)
                {
                    bool fromAny = string.IsNullOrEmpty(t.from) || t.from == "Any";
                    if (fromAny != anyState || (!fromAny && t.from != now) || (fromAny && t.to == now)) continue;
                    bool hasConditions = t.conditions != null && t.conditions.Count > 0;
                    if (t.exitTime < 0 && !hasConditions) continue;
                    if (t.exitTime >= 0 && normalized < t.exitTime) continue;
                    if (hasConditions && !t.conditions.All(c => c.mode == AnimatorConditionMode.Greater ? Float(c.parameter) > c.threshold : Float(c.parameter) < c.threshold)) continue;
                    if (StateNamed(t.to) == null) { Debug.LogWarning("Animator: transition to unknown state " + t.to); continue; }
                    return t;
                }
            return null;
        }
    }
}
