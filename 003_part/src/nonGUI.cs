/*
 * Declares two serializable enums; the star members hold explicit counts of 0, 1, 5 and 20.
 */
using UnityEngine;

[System.Serializable]
public enum musicTracksEnum {NONE, MENU, INGAME};
[System.Serializable]
public enum starIntensityEnum {NONE, ONESTAR = 1, FEWSTARS = 5, MANYSTARS = 20};
