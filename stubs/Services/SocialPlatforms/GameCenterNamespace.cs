// Stand-in for Unity's Game Center namespace (UnityEngine.SocialPlatforms.GameCenter), which the game only names
// in a using (CompleteAchievements.cs). A namespace with no type does not reach a referencing assembly, so it holds this marker.
namespace UnityEngine.SocialPlatforms.GameCenter
{
    internal static class NamespaceMarker
    {
    }
}
