// Stand-ins for Unity's rendering components. Nothing is drawn: each keeps the state the code sets.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material ownMaterial;
        private Material[] ownMaterials;
        public Material sharedMaterial;

        public Material material
        {
            get
            {
                if (ownMaterial == null)
                {
                    ownMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material((Shader)null);
                }
                return ownMaterial;
            }
            set { ownMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                if (ownMaterials == null)
                {
                    ownMaterials = new Material[] { material };
                }
                return ownMaterials;
            }
            set { ownMaterials = value; }
        }

        public bool isVisible
        {
            // Unity counts a renderer as visible only when some camera sees it; here being enabled
            // and active is enough.
            get { return enabled && gameObject.activeInHierarchy; }
        }

        public Bounds bounds
        {
            // Unity gives the mesh's world-space bounds; here the box is centred on the position
            // and sized by the scale.
            get { return new Bounds(transform.position, transform.lossyScale); }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshFilter : Component
    {
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }
}
