/// <summary>
/// What hit the player; the names are sent to analytics.
/// </summary>
public enum InjureType {
    none,
    car,
    explosion,
    sniper,
    water,
    minigame
}
