/*
 * Picks code-lock mini-game settings from an inspector list. Tutorial entries are served first,
 * one per call in list order, tracked by a counter in the save data. After that, non-tutorial
 * entries are drawn at random without repeats until all have been used, and then the pool refills.
 * Each pick also records its list index as MiniGameManager's current difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MGCodeLockPreferences : Singleton<MGCodeLockPreferences> {

    public const int NUMBERS_MAX = 10;
    public const int SPECIAL_CHAR_MAX = 6;

    public List<Settings> settings = new List<Settings>();

        [System.Serializable]
    public class Settings {
        public int numbersCount;
        public int specialCharCount;
        public int time;
        public bool tutorial;

        public MiniGame.Reward[] rewards;
    }

    private List<int> generatedSettings;
    public Settings GenerateSettings() {
        //Probala tutorija
        int tutorialCount = 0;
        // tutorialCount is each tutorial entry's rank among tutorial entries, and the entry whose
        // rank equals the played count is returned. For example, with tutorials at indices 0 and 3
        // and one already played, index 3 has rank 1 and is returned.
        for (int i = 0; i < settings.Count; i++) {
            if (settings[i].tutorial) {
                if (Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedCodeLock == tutorialCount) {
                    Singleton<GameSettings>.Instance.data.miniGames.tutorialPlayedCodeLock += 1;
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
        // Needs at least one non-tutorial entry; if the pool is empty, indexing generatedSettings
        // throws.
        int rand = UnityEngine.Random.Range(0, generatedSettings.Count);
        Debug.Log("Generated minigame difficulty:" + generatedSettings[rand]);

        Settings result = settings[generatedSettings[rand]];
        Singleton<MiniGameManager>.Instance.currentDifficulty = generatedSettings[rand];
        generatedSettings.RemoveAt(rand);


        return result;
    }
}
