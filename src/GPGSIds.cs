/*
 * Holds string identifiers for achievements and leaderboards, plus two lookup tables that map
 * readable names to those constants. modeLeaderboards maps a game mode name to its leaderboard
 * identifier and covers only the Rally, Asphalt and Offroad modes, while achievements maps each
 * achievement's display title to its identifier. Both dictionaries use the default string
 * comparer, so callers must pass keys with the exact spelling and case, such as "E=mc2" or
 * "Driveline Elit". The constants are compile-time values copied into calling code, whereas the
 * dictionaries are built once when the class is first used.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GPGSIds
{
    public const string achievement_first_cup = "ACHIEVEMENT_FIRST_CUP_ID";
    public const string achievement_cup_lover = "ACHIEVEMENT_CUP_LOVER_ID";
    public const string achievement_road_warrior = "ACHIEVEMENT_ROAD_WARRIOR_ID";
    public const string achievement_drift_master = "ACHIEVEMENT_DRIFT_MASTER_ID";
    public const string achievement_punctual = "ACHIEVEMENT_PUNCTUAL_ID";
    public const string achievement_tortoise = "ACHIEVEMENT_TORTOISE_ID";
    public const string achievement_drunk = "ACHIEVEMENT_DRUNK_ID";
    public const string achievement_endless_circulation = "ACHIEVEMENT_ENDLESS_CIRCULATION_ID";
    public const string achievement_emc = "ACHIEVEMENT_EMC_ID";
    public const string achievement_driveline_elit = "ACHIEVEMENT_DRIVELINE_ELIT_ID";
    public const string achievement_driveline_master = "ACHIEVEMENT_DRIVELINE_MASTER_ID";
    public const string achievement_rally_racer = "ACHIEVEMENT_RALLY_RACER_ID";
    public const string achievement_overtake = "ACHIEVEMENT_OVERTAKE_ID";
    public const string achievement_speedy_traveler = "ACHIEVEMENT_SPEEDY_TRAVELER_ID";
    public const string achievement_precision_drive = "ACHIEVEMENT_PRECISION_DRIVE_ID";

    public const string leaderboard_rally = "LEADERBOARD_RALLY_ID";
    public const string leaderboard_asphalt = "LEADERBOARD_ASPHALT_ID";
    public const string leaderboard_offroad = "LEADERBOARD_OFFROAD_ID";
    public const string leaderboard_drift = "";
    public const string leaderboard_overtake = "";

    /// <summary>
    /// Public, static and not readonly, so any code can add, remove or replace entries, and every
    /// caller sees those changes.
    /// </summary>
    public static Dictionary<string, string> modeLeaderboards = new Dictionary<string, string>{
        {"Rally", leaderboard_rally},
        {"Asphalt", leaderboard_asphalt},
        {"Offroad", leaderboard_offroad}
    };

    /// <summary>
    /// Keys are display titles, not identifiers; indexing with a title that is not listed throws
    /// KeyNotFoundException, so ContainsKey or TryGetValue is needed for names that may be unknown.
    /// </summary>
    public static Dictionary<string, string> achievements = new Dictionary<string, string>{
        {"First Cup",achievement_first_cup},
        {"Cup Lover", achievement_cup_lover},
        {"Road Warrior", achievement_road_warrior},
        {"Drift Master", achievement_drift_master},
        {"Punctual", achievement_punctual},
        {"Tortoise",achievement_tortoise},
        {"Drunk", achievement_drunk},
        {"Endless Circulation", achievement_endless_circulation},
        {"E=mc2", achievement_emc},
        {"Driveline Elit", achievement_driveline_elit},
        {"Driveline Master", achievement_driveline_master},
        {"Rally Racer", achievement_rally_racer},
        {"Overtake", achievement_overtake},
        {"Speedy Traveler", achievement_speedy_traveler},
        {"Precision Drive",achievement_precision_drive}
    };
}
