// Stand-ins for UnityEngine.UI selectables and layout: buttons keep their interactable state and listeners.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public readonly ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            private readonly List<System.Action> listeners = new List<System.Action>();

            public void AddListener(System.Action call)
            {
                listeners.Add(call);
            }

            public void RemoveAllListeners()
            {
                listeners.Clear();
            }

            public void Invoke()
            {
                foreach (System.Action call in listeners.ToArray())
                {
                    call();
                }
            }
        }
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
