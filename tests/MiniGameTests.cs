using System.Linq;
using UnityEngine;
using Xunit;

public class MiniGameTests {
    [Fact]
    public void Explore() {
        Boot.ToMainMenu();
        Boot.Data.rank = 2;
        MiniGamePreferences.Instance.rankFuses = 99;
        var bomb = new GameObject("b").AddComponent<BaseBomb>();
        MiniGameManager.Instance.Activate(bomb);
        System.Console.WriteLine(Boot.Run("wait 1", "show", "tap UiCodeButton#1.OnPointerDown", "wait 4", "show", "tap UiCodeButton#1.OnPointerDown", "tap UiCodeButton#2.OnPointerDown"));
        var l = (UiMiniGameCodeLock)MiniGameManager.Instance.currentMiniGame;
        foreach (var ch in l.code) Boot.Run("tap UiCodeButton#" + (1 + "0123456789#$%&@*".IndexOf(ch)) + ".OnPointerDown");
        MiniGamePreferences.Instance.rankFuses = 0;
        MiniGamePreferences.Instance.rankCodeLock = 99;
        MiniGameManager.Instance.Activate(bomb);
        System.Console.WriteLine(Boot.Run("wait 5", "show", "drag UiFuse#1 UiFuseSocket#1"));
    }
}
