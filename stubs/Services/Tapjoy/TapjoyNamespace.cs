// Stand-in for the Tapjoy plugin's namespace `Tapjoy`, which the game only names in a using (TutorialW3Level9.cs).
// A namespace with no type does not reach a referencing assembly, so it holds this marker.
namespace Tapjoy
{
    internal static class NamespaceMarker
    {
    }
}
