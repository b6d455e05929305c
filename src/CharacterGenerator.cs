/*
 * Builds a weighted pool of characters from a JSON resource and draws random characters from it.
 * InitPercentages reads a list of character, percentage and proportion entries and adds each
 * character to the pool once per tenth of a percent. RandomCharacter loads the default resource on
 * first use, then picks a uniform index into the pool, so each character's chance follows its
 * share of the pool. The list and pool are static and shared by every caller.
 */
using Template.Helpers;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public static class CharacterGenerator {

    public class CharacterPercentage {

        public char character;
        public float percentage;
        public float proportion;

        public CharacterPercentage() { }
        public CharacterPercentage(char letter, float percentage, float proportion) {
            this.character = letter;
            this.percentage = percentage;
            this.proportion = proportion;
        }
    }

    public static List<CharacterPercentage> characterPercentageList;
    public static List<char> characterPool;

    public static void InitPercentages(bool debug) {
        InitPercentages("Text/character_percentages", debug);
    }

    /// <summary>
    /// A missing or empty resource, or JSON that gives null, only logs a warning and leaves the
    /// previous list and pool as they were.
    /// </summary>
    public static void InitPercentages(string filePath, bool debug) {
        string jsonText = Tools.LoadResourceTextAsset(filePath, false, false);
        if (!string.IsNullOrEmpty(jsonText)) {
            if (debug) {
                Debug.Log("Loaded character percentages json:\n" + jsonText);
            }
            characterPercentageList = JsonConvert.DeserializeObject<List<CharacterPercentage>>(jsonText);
            if (characterPercentageList != null) {
                float[] characterPercentages = characterPercentageList.Select(p => p.percentage).ToArray();
                int[] totalCharacters = new int[characterPercentageList.Count];
                for (int i = 0; i < characterPercentageList.Count; i++) {
                    // Each percentage becomes a copy count rounded to the nearest integer, e.g.
                    // 12.34 gives 123 copies and 0.04 gives 0, so very small percentages drop out
                    // of the pool.
                    totalCharacters[i] = (int)Mathf.Round(characterPercentages[i] * 10f);
                }
                characterPool = new List<char>();
                for (int i = 0; i < characterPercentageList.Count; i++) {
                    for(int j = 0; j < totalCharacters[i]; j++) {
                        characterPool.Add(characterPercentageList[i].character);
                    }
                }
            }
            else {
                Debug.LogWarning("Error loading json to Character Percentage List");
            }
        }
        else {
            Debug.LogWarning(filePath + " not found");
        }
    }

    /// <summary>
    /// Reloading happens only when the list is null or empty; a space is returned when loading left
    /// no pool.
    /// </summary>
    public static char RandomCharacter() {
        if (characterPercentageList == null || !characterPercentageList.Any()) {
            InitPercentages(false);
        }
        if (characterPool == null) {
            return ' ';
        }

        // Random.Range with int bounds excludes the upper bound, so the index stays within 0 to
        // Count - 1.
        int randomIndex = Random.Range(0, characterPool.Count);
        return characterPool[randomIndex];
    }

    public static List<char> ReturnCharacterList() {
        // Needs InitPercentages to have set the list first, because it reads the list directly.
        return characterPercentageList.Select(item => item.character).ToList();
    }
}
