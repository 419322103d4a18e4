using UnityEngine;

/// <summary>
/// Every scene the scripts load by name, built in code as the Unity scene would hold it.
/// </summary>
public static partial class Scenes
{
    public static void RegisterAll()
    {
        Host.RegisterScene("Main", MainScene);
        // InfoScene has no script of its own.
        Host.RegisterScene("InfoScene", () => Kit.MainCamera(new Vector3(0, 1, -10)));
        Host.RegisterScene("Collection", Collection);
        Host.RegisterScene("RoboScene", RoboScene);
        Host.RegisterScene("T-RexScene", TRexScene);
        Host.RegisterScene("ARScene", ARScene);
        Host.RegisterScene("RoboARScene", RoboARScene);
        Host.RegisterScene("T-RexARScene", TRexARScene);
        Host.RegisterScene("CattleCatcherScene", CattleCatcherScene);
        Host.RegisterScene("BerryRacer", BerryRacer);
        Host.RegisterScene("WhoopeeTimer", WhoopeeTimer);
        Host.RegisterScene("PocketBellScene", PocketBellScene);
        Host.RegisterScene("TestScene", TestScene);
    }
}
