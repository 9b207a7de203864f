/*
 * Chooses fuses mini-game settings from the inspector list and reports the chosen index to
 * MiniGameManager as currentDifficulty. Tutorial-flagged entries come first, one per call and in
 * list order, counted by tutorialPlayedFuses in the save data. Once all of them are played, picks
 * come from a pool of non-tutorial indices; each index is removed when drawn, and the pool refills
 * when empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGFusesPreferences : Singleton<MGFusesPreferences> {

    public const int SOCKETS_MAX = 8;
    public const int FUSES_MAX = 16;
    public const int COLOR_MAX = 9;

    public List<Settings> settings = new List<Settings>();

    [System.Serializable]
    public class Settings {
        public int socketCount;
        public int fuseCount;
        public int colorCount;
        public int time; //in seconds
        public bool tutorial;

        public MiniGame.Reward[] rewards;
    }

    private List<int> generatedSettings;
    public Settings GenerateSettings() {
        //Probala tutorija
        int tutorialCount = 0;
        for (int i=0; i<settings.Count; i++) {
            if (settings[i].tutorial) {
                // Matches the nth tutorial entry to the count already played: with none played,
                // the first tutorial entry is returned and the count becomes 1.
                if (Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedFuses == tutorialCount) {
                    Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedFuses += 1;
                    Singleton<MiniGameManager>.Instance.currentDifficulty = i;
                    return settings[i];
                } else {
                    tutorialCount++;
                }
            }
        }

        if (generatedSettings == null || (generatedSettings != null && generatedSettings.Count == 0)) {
            generatedSettings = new List<int>();
            for (int i = 0; i < settings.Count; i++) {
                if (!settings[i].tutorial) {
                    generatedSettings.Add(i);
                }
            }
        }
        // Integer Random.Range excludes its upper bound, so rand is always a valid pool index. The
        // pool is kept only in memory and is not saved.
        int rand = UnityEngine.Random.Range(0, generatedSettings.Count);
        Debug.Log("Generated minigame difficulty:"+ generatedSettings[rand]);
        
        Settings result = settings[generatedSettings[rand]];
        Singleton<MiniGameManager>.Instance.currentDifficulty = generatedSettings[rand];
        generatedSettings.RemoveAt(rand);


        return result;
    }

    
}
