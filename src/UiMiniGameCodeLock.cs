/*
 * Runs the code-lock minigame. Generate builds a random code string from chosen number and special
 * symbols, and keypad buttons feed symbols in one at a time through CheckCode and PutCode.
 * codeIndex counts the symbols entered correctly so far. A wrong symbol rewinds it to 0 and fades
 * pressed buttons from negative, while the last right symbol fades them from positive and calls
 * Succeed. Generate does not reset codeIndex; Activate does.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UiMiniGameCodeLock : MiniGame
{
    public AudioSource aSource;
    public MGCodeLockPreferences.Settings settings { get; set; }
    public string[] numbers;
    public string[] specials;
    public UiCodeButton[] codeButtons;

    public string code;
    int codeIndex;
    List<int> generatedNumbers;
    List<int> generatedSpecials;
    List<string> generatedCode;

    #region implemented abstract members of MiniGame

    public override void Activate()
    {
        base.Activate();
        codeIndex = 0;  
    }

    public override void Generate()
    {
        settings = Singleton<MGCodeLockPreferences>.Instance.GenerateSettings();

        UnityEngine.Debug.Log("MG CODE LOCK settings tutorial:" + settings.tutorial);

        time = settings.time;
        timeMax = settings.time;

        generatedNumbers = new List<int>();
        for (int i = 0; i < numbers.Length; i++)
        {
            generatedNumbers.Add(i);
        }
        // Keeps indices by removing NUMBERS_MAX minus numbersCount random ones, so exactly
        // numbersCount remain only when numbers holds NUMBERS_MAX entries. The survivors keep
        // their original order; e.g. ten entries and a count of 4 mean six removals.
        for (int i = 0; i < (MGCodeLockPreferences.NUMBERS_MAX - settings.numbersCount); i++)
        {
            int rand = Random.Range(0, generatedNumbers.Count);
            generatedNumbers.RemoveAt(rand);
        }

        generatedSpecials = new List<int>();
        for (int i = 0; i < specials.Length; i++)
        {
            generatedSpecials.Add(i);
        }
        for (int i = 0; i < (MGCodeLockPreferences.SPECIAL_CHAR_MAX - settings.specialCharCount); i++)
        {
            int rand = Random.Range(0, generatedSpecials.Count);
            generatedSpecials.RemoveAt(rand);
        }

        // Symbols are joined numbers first, then specials, and only mixed by the loop below.
        generatedCode = new List<string>();
        for (int i = 0; i < generatedNumbers.Count; i++)
        {
            generatedCode.Add(numbers[generatedNumbers[i]]);
        }
        for (int i = 0; i < generatedSpecials.Count; i++)
        {
            generatedCode.Add(specials[generatedSpecials[i]]);
        }

        //Second iterration to scramble
        for (int i = 0; i < 10; i++)
        {
            // Each pass moves one random element to the end, changing the order but never the set
            // of symbols.
            int rand = Random.Range(0, generatedCode.Count);
            string tmp = generatedCode[rand];
            generatedCode.RemoveAt(rand);
            generatedCode.Add(tmp);
        }

        // The symbols are concatenated with no separator. CheckCode compares single characters, so
        // the positions line up with the entries only when each symbol is one character long.
        code = string.Join(string.Empty, generatedCode.ToArray());
        UnityEngine.Debug.Log("Generated Code " + code);
    }

    protected override void GameUpdate()
    {
    }

    public override void Succeed()
    {
        base.Succeed();
        Singleton<UiManager>.Instance.screenMiniGames.Succeed();
    }

    public override void Fail()
    {
        base.Fail();
        // On failure only buttons pressed in this attempt fade back, starting from the negative
        // color; codeIndex is left as it is here.
        for (int i = 0; i < codeButtons.Length; i++)
        {
            if (codeButtons[i].used)
            {
                codeButtons[i].ClearColor(false);
            }
        }
    }

    #endregion

    public bool CheckCode(string input)
    {
        // Compares only the first character of input with the character at codeIndex, and needs
        // codeIndex below code.Length and a non-empty input. E.g. code "7#2", codeIndex 1 and
        // input "#" return true.
        char expectedChar = code.Substring(codeIndex, 1).ToCharArray()[0];
        if (expectedChar.Equals(input.ToCharArray()[0]))
        {
            return true;
        }
        return false;
    }

    public void PutCode(string input)
    {
        // Advances on a match. After the last symbol, every pressed button fades from positive and
        // Succeed runs; the click sound still plays with a random pitch from 0.8 to 1.2.
        if (CheckCode(input))
        {
            UnityEngine.Debug.Log("RightCode");
            codeIndex++;
            if (codeIndex >= code.Length)
            {
                for (int i = 0; i < codeButtons.Length; i++)
                {
                    if (codeButtons[i].used)
                    {
                        codeButtons[i].ClearColor(true);
                    }
                }
                Succeed();
            }

            aSource.pitch = UnityEngine.Random.Range(0.8f, 1.2f);
            aSource.Play();
        }
        else
        {
            // A wrong symbol restarts entry from the first symbol without calling Fail.
            codeIndex = 0;
            for (int i = 0; i < codeButtons.Length; i++)
            {
                if (codeButtons[i].used)
                {
                    codeButtons[i].ClearColor(false);
                }
            }

            Singleton<AudioManager>.Instance.PlayOneShotSound(AudioManager.SoundType.Wrong);
        }
    }
}
