// Stand-in for UnityEngine.AsyncOperation of a scene load: progress climbs to 0.9 over a few frames and the
// scene activates once allowSceneActivation is true.
namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        public bool allowSceneActivation = true;
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }
}
