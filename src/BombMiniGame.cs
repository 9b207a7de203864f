/// <summary>
/// A bomb defused through a mini game: stepping on it opens one (GameMaster.ActivateMiniGame) instead of
/// defusing it by standing; collecting the mini game's rewards defuses it.
/// </summary>
public class BombMiniGame : BaseBomb {
    public override void StartDefusing() {
        if (isDefused) return;
        GameMaster.Instance.ActivateMiniGame(this);
    }
}
