/*
 * Plain data types for saved progress: a World holds a name, visibility and unlock flags plus an
 * array of Level records with per-level unlocks, best time and highest medal.
 */
using UnityEngine;

public class DataWrapper
{
    public enum Medal
    {
        None,
        Bronze,
        Silver,
        Gold,
        Platinum
    }
    
    // Hierarchy of classes
    // World > Level
    public struct Level
    {
        public GameObject levelObject;
        public bool isUnlocked;
        public bool flowerUnlocked;
        public bool techUnlocked;
        public int bestTime;
        public int highestMedal;
 
    }
    public struct World
    {
        public bool isVisible;
        public bool isUnlocked;
        public string name;
        public Level[] levels;
    }
}
