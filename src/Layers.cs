/*
 * Resolves named physics layers to their indices once, when the class is first used, and offers
 * checks that treat a layer and its Refresh counterpart as the same group.
 */
using UnityEngine;

public class Layers
{
    /// <summary>
    /// NameToLayer returns -1 for a name not defined in the project's layers, so that field then
    /// holds -1.
    /// </summary>
    public static int roadLayer = LayerMask.NameToLayer("Road");
    public static int opponent = LayerMask.NameToLayer("Opponent");
    public static int ghost = LayerMask.NameToLayer("Ghost");
    public static int playerLayer = LayerMask.NameToLayer("Player");
    public static int aiLayer = LayerMask.NameToLayer("AI");
    public static int aiRefreshLayer = LayerMask.NameToLayer("AIRefresh");
    public static int playerRefreshLayer = LayerMask.NameToLayer("PlayerRefresh");
    public static int UI = LayerMask.NameToLayer("UI");
    public static int waypoint = LayerMask.NameToLayer("Waypoint");
    public static int lapTrigger = LayerMask.NameToLayer("LapTrigger");
    public static int offroad = LayerMask.NameToLayer("Offroad");
    public static int defaultLayer = LayerMask.NameToLayer("Default");
    public static int car = LayerMask.NameToLayer("Car");
    public static int replayCameraTrigger = LayerMask.NameToLayer("ReplayCameraTrigger");
    public static int wheel = LayerMask.NameToLayer("Wheel");
    public static int onlyPlayerInteraction = LayerMask.NameToLayer("OnlyPlayerInteraction");
    public static int plant = LayerMask.NameToLayer("Plant");
    public static int duba = LayerMask.NameToLayer("Duba");


    public static bool isPlayerLayer(int layer)
    {
        // Example: if both player names were undefined, both fields would be -1, and
        // isPlayerLayer(-1) would return true.
        return layer == playerLayer || layer == playerRefreshLayer;
    }

    public static bool isAILayer(int layer)
    {
        return layer == aiLayer || layer == aiRefreshLayer;
    }
}
