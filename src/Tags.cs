/*
 * Holds tag names as constants so that code comparing or searching GameObject tags uses one
 * spelling. Each value must match a tag defined in the Unity project exactly, including case.
 */
using UnityEngine;

public class Tags
{
    //General
    public const string offroad = "Offroad";
    public const string asfalt = "Asfalt";
    public const string untagged = "Untagged";
    public const string waypointCircuit = "WaypointCircuit";


    // Radar
    public const string radar = "Radar";
    public const string checkpointsParent = "CheckpointsParent";
    public const string playerRadar = "PlayerRadar";
    public const string car = "Car";

    //Car Tags
    public const string player = "Player";
    public const string AI = "AI";

    /// <summary>
    /// Uses Unity's built-in Respawn tag. untagged, mainCamera, player and finish likewise use the
    /// built-in Untagged, MainCamera, Player and Finish tags, and Camera.main finds cameras by the
    /// MainCamera tag.
    /// </summary>
    public const string spawnpoint = "Respawn";
    public const string overtakeSpawnpoint = "OvertakeSpawnpoint";
    public const string UI = "UI";
    public const string waypoint = "Waypoint";
    public const string mainCamera = "MainCamera";
    public const string assist = "Assist";

    //Floor Tags
    public const string wood = "Wood";
    public const string metal = "Metal";
    public const string snow = "Snow";
	public const string lapTrigger = "LapTrigger";

    public const string ghost = "Ghost";
    public const string overtakeAIparent = "OvertakeAIs";
	public const string cup = "Cup";
	public const string finish = "Finish";
}
