// The level scenes of the player: "world{W}_Level{L}" and "world{W}_Level1_Cinematic".
using UnityEngine;

public static partial class Scenes
{
    private static void LevelScene(string name)
    {
    }
}
