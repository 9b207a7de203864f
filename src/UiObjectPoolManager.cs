/*
 * Builds two object pools in Awake, one for bomb timers and one for bonus bomb timers, each from
 * its own prefab under its own container. ReleaseAll hands every object of both pools back at
 * once.
 */
using UnityEngine;

/// <summary>
/// Содержит пулы повторяющихся объектов.
/// </summary>
public class UiObjectPoolManager : Singleton<UiObjectPoolManager>
{
    public Transform bombTimerContainer;
    public GameObject bombTimerPrefab;
    /// <summary>
    /// These are replaced by new pools in Awake rather than set in the Inspector.
    /// </summary>
    [HideInInspector]
    public Pool bombTimerPool;
    public Transform bonusBombTimerContainer;
    public GameObject bonusBombTimerPrefab;
    [HideInInspector]
    public Pool bonusBombTimerPool;

    #region Unity Methods

    private void Awake()
    {
        //pools initialization
        bombTimerPool = new Pool();
        // Each pool is given its prefab and container through Init before Populate fills it.
        bombTimerPool.Init(bombTimerPrefab, 2, bombTimerContainer);
        bombTimerPool.Populate();

        bonusBombTimerPool = new Pool();
        bonusBombTimerPool.Init(bonusBombTimerPrefab, 2, bonusBombTimerContainer);
        bonusBombTimerPool.Populate();
    }

    #endregion

    #region API Methods

    /// <summary>
    /// Освобождает все созданные объекты.
    /// </summary>
    public void ReleaseAll()
    {
        bombTimerPool.ReleaseAll();
        bonusBombTimerPool.ReleaseAll();
    }

    #endregion
}
