/*
 * Holds the configured levels, their loading textures and the start and end scene names, and
 * filters the levels by computer availability.
 */
using System.Collections.Generic;
using UnityEngine;

public class LevelDataManager : MonoBehaviour
{
    public LevelData[] levels;
    public Texture2D[] loadingTexture;
    public string startScene;
    public string endScene;

    public LevelData[] getAvailableLevels()
    {
        List<LevelData> availables = new List<LevelData>();
        foreach (LevelData level in levels)
        {
            // When MainData.isComputer is false every level passes; otherwise only levels marked
            // computerAvailable pass, kept in their original order.
            if (!MainData.isComputer || level.computerAvailable)
            {
                availables.Add(level);
            }
        }
        return availables.ToArray();
    }

    [System.Serializable]
    public class LevelData
    {
        public string name;
        public Texture2D thumb;

        public bool computerAvailable = true;
    }
}
