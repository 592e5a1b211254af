/*
 * Declares the enums for horse characteristics, mission settings and mission types; HorseCaracMax
 * and SETTINGMAX come after the real values.
 */
using UnityEngine;

public enum HorseCarac
{
    Vitesse,
    Endurance,
    Saut,
    HorseCaracMax,
    Aucun
};

public enum MissionSetting
{
    EUR,
    USA,
    SETTINGMAX
};
public enum MissionType
{
    Collect,
    Course,
    Carto,
    PromenadeMax,
    CSO,
    Cross
};
