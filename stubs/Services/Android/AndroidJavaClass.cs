// Stand-in for Unity's Java bridge (UnityEngine.AndroidJavaClass): a Java class, named by its full class name.
namespace UnityEngine
{
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
