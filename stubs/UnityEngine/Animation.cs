// Stand-in for the Unity engine, which can't run here: Animator parameters, speed, layer weights
// and IK values, and a RuntimeAnimatorController that is a plain list of states with their
// StateMachineBehaviours and transitions on the parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum AvatarIKGoal { LeftFoot, RightFoot, LeftHand, RightHand }

    public struct AnimatorStateInfo
    {
        private readonly float stateLength;
        internal AnimatorStateInfo(float length) { stateLength = length; }
        public float length { get { return stateLength; } }
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>A list of states; the first is entered first.</summary>
    public class RuntimeAnimatorController : Object
    {
        public readonly List<AnimatorState> states = new List<AnimatorState>();

        public AnimatorState AddState(string name, float length, params Type[] behaviours)
        {
            AnimatorState state = new AnimatorState { name = name, length = length, behaviours = behaviours };
            states.Add(state);
            return state;
        }
    }

    public class AnimatorState
    {
        public string name;
        public float length;
        public Type[] behaviours;
        public readonly List<AnimatorTransition> transitions = new List<AnimatorTransition>();

        /// <summary>A transition to target once condition holds and exitTime seconds were spent here.</summary>
        public AnimatorState AddTransition(AnimatorState target, Func<Animator, bool> condition, float exitTime = 0f)
        {
            transitions.Add(new AnimatorTransition { target = target, condition = condition, exitTime = exitTime });
            return this;
        }
    }

    public class AnimatorTransition
    {
        public AnimatorState target;
        public Func<Animator, bool> condition;
        public float exitTime;
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        private RuntimeAnimatorController controller;
        [NonSerialized] private Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] private HashSet<string> triggers = new HashSet<string>();
        [NonSerialized] private HashSet<string> triggersRead;
        [NonSerialized] private Dictionary<int, float> layerWeights = new Dictionary<int, float>();
        [NonSerialized] private Dictionary<string, object> ik = new Dictionary<string, object>();
        [NonSerialized] private List<StateMachineBehaviour>[] behaviours = new List<StateMachineBehaviour>[0];
        [NonSerialized] private int current = -1;
        [NonSerialized] private double enteredAt;

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return controller; }
            set
            {
                controller = value;
                current = -1;
                behaviours = value == null ? new List<StateMachineBehaviour>[0] : value.states
                    .Select(s => s.behaviours.Select(t => (StateMachineBehaviour)ScriptableObject.CreateInstance(t)).ToList()).ToArray();
            }
        }

        internal override void OnCopied() { runtimeAnimatorController = controller; }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            return behaviours.SelectMany(b => b).OfType<T>().FirstOrDefault();
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(current < 0 ? 1f : controller.states[current].length);
        }

        public void SetBool(string name, bool value) { triggers.Remove(name); parameters[name] = value; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public void SetTrigger(string name) { triggers.Add(name); }

        /// <summary>A trigger reads as true until a transition uses it.</summary>
        public bool GetBool(string name)
        {
            if (triggers.Contains(name))
            {
                triggersRead?.Add(name);
                return true;
            }
            return parameters.TryGetValue(name, out object v) && v is bool b && b;
        }

        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        public float GetLayerWeight(int layerIndex) { return layerWeights.TryGetValue(layerIndex, out float w) ? w : layerIndex == 0 ? 1f : 0f; }
        public void SetLayerWeight(int layerIndex, float weight) { layerWeights[layerIndex] = weight; }

        public void SetLookAtWeight(float weight) { ik["LookAtWeight"] = weight; }
        public void SetLookAtPosition(Vector3 position) { ik["LookAtPosition"] = position; }
        public void SetIKPositionWeight(AvatarIKGoal goal, float value) { ik[goal + "PositionWeight"] = value; }
        public void SetIKRotationWeight(AvatarIKGoal goal, float value) { ik[goal + "RotationWeight"] = value; }
        public void SetIKPosition(AvatarIKGoal goal, Vector3 position) { ik[goal + "Position"] = position; }
        public void SetIKRotation(AvatarIKGoal goal, Quaternion rotation) { ik[goal + "Rotation"] = rotation; }

        /// <summary>
        /// One step of the state machine: enter the first state, take the first transition whose
        /// condition holds, then update the current state. Nothing moves while time stands still.
        /// </summary>
        internal void Evaluate()
        {
            if (controller == null || controller.states.Count == 0 || Time.deltaTime <= 0f) return;
            if (current < 0) Enter(0);
            AnimatorState state = controller.states[current];
            foreach (AnimatorTransition t in state.transitions)
            {
                if (Time.timeExact - enteredAt + 1e-6 < t.exitTime) continue;
                triggersRead = new HashSet<string>();
                bool holds = t.condition(this);
                HashSet<string> used = triggersRead;
                triggersRead = null;
                if (!holds) continue;
                triggers.ExceptWith(used);
                foreach (StateMachineBehaviour b in behaviours[current]) b.OnStateExit(this, Info(), 0);
                Enter(controller.states.IndexOf(t.target));
                break;
            }
            foreach (StateMachineBehaviour b in behaviours[current]) b.OnStateUpdate(this, Info(), 0);
        }

        private AnimatorStateInfo Info() { return GetCurrentAnimatorStateInfo(0); }

        private void Enter(int index)
        {
            current = index;
            enteredAt = Time.timeExact;
            foreach (StateMachineBehaviour b in behaviours[current]) b.OnStateEnter(this, Info(), 0);
        }
    }
}
