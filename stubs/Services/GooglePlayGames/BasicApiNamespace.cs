// Stand-in for Google Play Games' namespace GooglePlayGames.BasicApi, which the game only names in a using
// (CompleteAchievements.cs). A namespace with no type does not reach a referencing assembly, so it holds this marker.
namespace GooglePlayGames.BasicApi
{
    internal static class NamespaceMarker
    {
    }
}
