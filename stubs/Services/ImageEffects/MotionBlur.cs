// Stand-in for Unity Standard Assets' camera effect (UnityStandardAssets.ImageEffects.MotionBlur): nothing is
// rendered, so only the inherited `enabled` is kept.
namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : UnityEngine.MonoBehaviour
    {
    }
}
