/*
 * Serializable record pairing a numeric id with a difficulty name string.
 */
using System;
using UnityEngine;

[Serializable]
public class DifficultyType {

    public int Id;
    public string Difficulty;

}
