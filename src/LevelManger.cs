using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManger : MonoBehaviour
{
    public static LevelManger ins;
    void Awake()
    {
        ins = this;
    }

    // Saves the stars of the level being played and unlocks the one after it.
    public void LevelCompleted(int stars)
    {
        int level = PlayerPrefs.GetInt("CurrentLevel");
        PlayerPrefs.SetInt("Level" + level + "Stars", stars);
        if (PlayerPrefs.GetInt("UnlockedLevels") <= level)
            PlayerPrefs.SetInt("UnlockedLevels", level + 1);
    }
}
