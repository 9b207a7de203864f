/// <summary>
/// What killed the player; the names are sent to analytics.
/// </summary>
public enum DeathType {
    none,
    car,
    explosion,
    sniper,
    water,
    minigame
}
