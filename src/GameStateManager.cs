/// <summary>
/// Игровые состояния. Используем для того, чтобы вычислять, когда мы на паузе, а когда нет.
/// </summary>
public static class GameStateManager  {

	private static bool mIsPaused;
	/// <summary>
	/// A plain flag only; setting it does not change Time.timeScale.
	/// </summary>
	public static bool isPaused
    {
        get { return mIsPaused; }
        set {
            mIsPaused = value;
        }
    }
    
    /// <summary>
    /// Сбросить все во время запуска.
    /// </summary>
    public static void SetDefault() {
        // The game starts paused.
        isPaused = true;
    }

}
