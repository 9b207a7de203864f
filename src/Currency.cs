/// <summary>
/// What an offer is paid with.
/// </summary>
public enum Currency {
    coins,
    money,
    free,
    video
}
