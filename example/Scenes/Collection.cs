using UnityEngine;

public static partial class Scenes
{
    static void Collection() { }
    static void RoboScene() { }
    static void TRexScene() { }
    static void ARScene() { }
    static void RoboARScene() { }
    static void TRexARScene() { }
}
