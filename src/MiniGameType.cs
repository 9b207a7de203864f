/// <summary>
/// The mini-games a bomb can be defused with.
/// </summary>
public enum MiniGameType {
    Fuses,
    CodeLock
}
