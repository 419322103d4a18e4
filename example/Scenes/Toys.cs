using UnityEngine;

public static partial class Scenes
{
    static void BerryRacer() { }
    static void WhoopeeTimer() { }
    static void PocketBellScene() { }
    static void TestScene() { }
}
