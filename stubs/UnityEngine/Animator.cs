// Stand-in for UnityEngine.Animator. There are no clips: it keeps the state the code sets (state played,
// triggers fired, parameters) so it can be read back; a played state runs for one second of scaled time.
// Animation events are never sent (a test may send one with SendMessage).
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float normalizedTime;
        public string stateName;

    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        public readonly List<string> Triggers = new List<string>();
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState = "";
        private float stateStart;

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer)
        {
            Play(stateName, layer, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            CurrentState = stateName;
            stateStart = Time.time - normalizedTime;
        }

        public void SetTrigger(string name)
        {
            Triggers.Add(name);
            parameters[name] = true;
        }

        public void SetBool(string name, bool value)
        {
            parameters[name] = value;
        }

        public bool GetBool(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is bool && (bool)v;
        }

        public void SetFloat(string name, float value)
        {
            parameters[name] = value;
        }

        public float GetFloat(string name)
        {
            object v;
            return parameters.TryGetValue(name, out v) && v is float ? (float)v : 0f;
        }

        public void SetInteger(string name, int value)
        {
            parameters[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { normalizedTime = (Time.time - stateStart) * speed, stateName = CurrentState };
        }
    }
}
