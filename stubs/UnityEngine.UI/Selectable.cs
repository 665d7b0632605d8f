// Stand-ins for UnityEngine.UI selectables and layout: buttons keep their interactable state.
namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
    }

    public class CanvasScaler : Behaviour
    {
        public float matchWidthOrHeight;
    }
}
