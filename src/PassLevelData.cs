/*
 * Serializable progress for one level: its difficulty name, level number and earned stars, saved
 * as JSON dictionary values keyed by level number.
 */
using System;
using UnityEngine;

[Serializable]
public class PassLevelData {

    public string DifficultyType;
    public int LevelIndex;
    public int StarNum;

    public PassLevelData(string type, int index,int starNum) {
        DifficultyType = type;
        LevelIndex = index;
        this.StarNum = starNum;
    }
    
}
