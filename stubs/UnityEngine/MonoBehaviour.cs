// Stand-in for UnityEngine.MonoBehaviour: the life cycle (Awake, OnEnable, Start, OnDisable, OnDestroy,
// found by reflection as Unity does), coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awakened;
        internal bool started;
        private bool onEnableCalled;

        internal void Activate()
        {
            if (!awakened)
            {
                awakened = true;
                EngineHost.CallMethod(this, "Awake", null);
            }
            if (enabled && !destroyed && gameObject.activeInHierarchy && !onEnableCalled)
            {
                onEnableCalled = true;
                EngineHost.CallMethod(this, "OnEnable", null);
            }
        }

        internal void Deactivate()
        {
            if (onEnableCalled)
            {
                onEnableCalled = false;
                EngineHost.CallMethod(this, "OnDisable", null);
            }
            EngineHost.StopCoroutines(this);
        }

        internal void EnabledChanged(bool value)
        {
            if (value)
            {
                Activate();
            }
            else if (onEnableCalled)
            {
                onEnableCalled = false;
                EngineHost.CallMethod(this, "OnDisable", null);
            }
        }

        internal void Teardown()
        {
            if (destroyed)
            {
                return;
            }
            if (onEnableCalled)
            {
                onEnableCalled = false;
                EngineHost.CallMethod(this, "OnDisable", null);
            }
            if (awakened)
            {
                EngineHost.CallMethod(this, "OnDestroy", null);
            }
            EngineHost.StopCoroutines(this);
            EngineHost.CancelInvokes(this);
            destroyed = true;
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineHost.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        /// <summary>
        /// When the call gives back no IEnumerator, this returns null without a message; Unity logs
        /// that the coroutine could not be started.
        /// </summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = EngineHost.CallMethod(this, methodName, value) as IEnumerator;
            return routine == null ? null : EngineHost.StartCoroutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, -1f);
        }

    }
}
