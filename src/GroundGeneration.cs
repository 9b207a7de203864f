using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the level's lines, units, friends and time coins, segment by segment. A level is a row of lines ahead of
/// the player, one unit apart on z (ground, road or water), closed by its gate line; a line's tiles are 1 unit wide,
/// from x -6.5 to 6.5.
/// </summary>
public class GroundGeneration : Singleton<GroundGeneration> {
    /// <summary>
    /// True while the ground is being rebuilt.
    /// </summary>
    public bool isRestart;

    public GameObject groundPrefab;
    public GameObject roadPrefab;
    public GameObject waterPrefab;
    public GameObject gatePrefab;
    /// <summary>
    /// A line-wide trigger for a step of the tutorial.
    /// </summary>
    public GameObject triggerPrefab;

    /// <summary>
    /// Lines of a level with its gate; the first is ground, and water never follows water.
    /// </summary>
    public int linesPerLevel = 10;
    public float roadChance = 0.35f;
    public float waterChance = 0.15f;
    public int coinsPerLevel = 4;
    public int timeCoinsPerLevel = 2;
    /// <summary>
    /// Chance of a magnet on a level, once the Magnet power-up has a level.
    /// </summary>
    public float magnetChance = 0.3f;
    /// <summary>
    /// A sniper on each level from sniperLevel on, a grenadier from grenadierLevel on.
    /// </summary>
    public int sniperLevel = 2;
    public int grenadierLevel = 3;
    /// <summary>
    /// Gate countdown: base seconds plus seconds for each line between the player and the gate.
    /// </summary>
    public float timeBase = 5f;
    public float timePerLine = 1.5f;
    /// <summary>
    /// Seconds a flash grenade stuns the units.
    /// </summary>
    public float stunTime = 6f;

    /// <summary>
    /// The ground's lines, from the back.
    /// </summary>
    public List<Line> lines = new List<Line>();
    private int passedLevel;

    /// <summary>
    /// The ground of the first run is there from the scene's load on.
    /// </summary>
    void Start() {
        Build(Singleton<GameSettings>.Instance.firstLevelDifficulty);
    }

    public void GenerateStart() {
        Build(GameMaster.Instance.level);
    }

    /// <summary>
    /// Adds the next level's lines behind the gate reached; delay seconds later the levels before it go.
    /// </summary>
    public void Generate(float delay) {
        passedLevel = GameMaster.Instance.level;
        AddLevel(passedLevel + 1);
        StartCoroutine("IE_Remove", delay);
    }

    IEnumerator IE_Remove(float delay) {
        yield return new WaitForSeconds(delay);
        float z = lines.Find(l => l.level >= passedLevel).transform.position.z;
        foreach (Collectable item in FindObjectsOfType<Collectable>()) {
            if (item.transform.position.z < z) item.Deactivate();
        }
        ObjectPoolManager pools = Singleton<ObjectPoolManager>.Instance;
        foreach (BaseUnit unit in FindObjectsOfType<BaseUnit>()) {
            if (unit.transform.position.z < z) (unit is Sniper ? pools.sniperPool : pools.grenadierPool).Release(unit.gameObject);
        }
        foreach (Line line in lines.FindAll(l => l.level < passedLevel)) {
            foreach (ObjectGeneration lane in line.GetComponentsInChildren<ObjectGeneration>()) lane.ReleaseAllCars();
            Destroy(line.gameObject);
        }
        lines.RemoveAll(l => l.level < passedLevel);
    }

    /// <summary>
    /// A new ground: everything pooled back, the start line with the player on it, then the level.
    /// </summary>
    void Build(int level) {
        StopCoroutine("IE_Remove");
        isRestart = true;
        foreach (Line line in lines) {
            // Off at once, so the new lines' tiles are not taken for the old ones' before the end of the frame.
            line.gameObject.SetActive(false);
            Destroy(line.gameObject);
        }
        lines.Clear();
        Singleton<ObjectPoolManager>.Instance.ReleaseAll();
        Singleton<UiObjectPoolManager>.Instance.ReleaseAll();
        isRestart = false;
        AddLine(groundPrefab, level - 1);
        Bounce.instance.Restart(new Vector3(0.5f, 0f, 0f));
        AddLevel(level);
    }

    /// <summary>
    /// A level's lines and pickups; the tutorial's level is all ground with the triggers of its steps.
    /// </summary>
    void AddLevel(int level) {
        bool tutorial = TutorialManager.Instance.state == TutorialManager.State.Start;
        GameObject previous = null;
        for (int i = 1; i < linesPerLevel; i++) {
            float r = Random.value;
            GameObject prefab = r < roadChance ? roadPrefab : r < roadChance + waterChance && previous != waterPrefab ? waterPrefab : groundPrefab;
            previous = tutorial || i == 1 ? groundPrefab : prefab;
            Line line = AddLine(previous, level);
            if (tutorial && i % 2 == 1 && i < 6) {
                Instantiate(triggerPrefab, line.transform, false).GetComponent<TutorialTrigger>().action = i == 1 ? TutorialTrigger.TriggerAction.TUTORIAL_VERTICAL
                    : i == 3 ? TutorialTrigger.TriggerAction.TUTORIAL_HORIZONTAL : TutorialTrigger.TriggerAction.TUTORIAL_BOMB;
            }
        }
        AddLine(gatePrefab, level);

        ObjectPoolManager pools = Singleton<ObjectPoolManager>.Instance;
        for (int i = 0; i < coinsPerLevel; i++) Put(pools.coinPool, level);
        for (int i = 0; i < timeCoinsPerLevel; i++) Put(pools.timePool, level);
        if (Singleton<PowerUpManager>.Instance.GetPowerUpValue(PowerUp.Magnet) > 0f && Random.value < magnetChance) Put(pools.magnetPool, level);
        if (level >= sniperLevel) PutUnit(pools.sniperPool, level);
        if (level >= grenadierLevel) PutUnit(pools.grenadierPool, level);
    }

    /// <summary>
    /// A line behind the last one; a water line's bridges and a road's driving direction at random.
    /// </summary>
    Line AddLine(GameObject prefab, int level) {
        Line line = Instantiate(prefab, transform, false).GetComponent<Line>();
        line.transform.position = new Vector3(0f, 0f, lines.Count == 0 ? 0f : lines[lines.Count - 1].transform.position.z + 1f);
        line.level = level;
        foreach (Transform child in line.transform) {
            if (child.tag == "Bridge") child.localPosition = new Vector3(Random.Range(-7, 7) + 0.5f, 0f, 0f);
        }
        foreach (ObjectGeneration lane in line.GetComponentsInChildren<ObjectGeneration>()) lane.switchDirection = Random.value < 0.5f;
        lines.Add(line);
        return line;
    }

    void Put(Pool pool, int level) {
        GameObject item = Place(pool, level);
        if (item != null) item.GetComponent<Collectable>().Activate();
    }

    /// <summary>
    /// A sniper or grenadier of the pool on a free tile of the level, set up for the level.
    /// </summary>
    void PutUnit(Pool pool, int level) {
        GameObject go = Place(pool, level);
        if (go == null) return;
        if (go.GetComponent<Sniper>() != null) {
            go.GetComponent<Sniper>().Init(level);
        } else {
            go.GetComponent<Grenadier>().Init(level);
        }
        go.SetActive(true);
    }

    /// <summary>
    /// An object of the pool moved onto a random free ground tile of the level's lines ahead of the player, still
    /// inactive; null when no tile is free.
    /// </summary>
    public GameObject Place(Pool pool, int level) {
        List<Vector3> free = new List<Vector3>();
        foreach (Line line in lines) {
            Vector3 p = line.transform.position;
            if (line.tiles && line.level == level && p.z > Bounce.instance.transform.position.z) {
                for (p.x = -6.5f; p.x < 7f; p.x++) {
                    if (TileAt(p) == line.GetComponent<Collider>()) free.Add(p);
                }
            }
        }
        if (free.Count == 0) return null;
        GameObject go = pool.Get();
        go.transform.position = free[Random.Range(0, free.Count)];
        return go;
    }

    /// <summary>
    /// The topmost collider of the ground layer on the tile at p (a line, or what stands on it), or null off the ground.
    /// </summary>
    public static Collider TileAt(Vector3 p) {
        RaycastHit hit;
        return Physics.Raycast(new Vector3(p.x, 3f, p.z), Vector3.down, out hit, 10f, 1) ? hit.collider : null;
    }

    /// <summary>
    /// A box from a Facebook friend on the level while a friend is not visited yet today.
    /// </summary>
    public void ActivateFriends() {
        if (Singleton<FacebookController>.Instance.friendIds.Count > Singleton<GameSettings>.Instance.data.visitedFriends.Count) {
            Put(Singleton<ObjectPoolManager>.Instance.fbBoxPool, GameMaster.Instance.level);
        }
    }

    public void PauseAllUnits() {
        foreach (Sniper sniper in FindObjectsOfType<Sniper>()) sniper.Pause();
        foreach (Grenadier grenadier in FindObjectsOfType<Grenadier>()) grenadier.Pause();
    }

    public void UnpauseAllUnits() {
        foreach (Sniper sniper in FindObjectsOfType<Sniper>()) sniper.Unpause();
        foreach (Grenadier grenadier in FindObjectsOfType<Grenadier>()) grenadier.Unpause();
    }

    public void StunAllUnits() {
        foreach (BaseUnit unit in FindObjectsOfType<BaseUnit>()) unit.Stun(stunTime);
    }

    /// <summary>
    /// Seconds for the gate countdown of the current level, by the player's distance to its gate.
    /// </summary>
    public float CalculateTimeToCheckpoint() {
        Line gate = lines.FindLast(l => l.level == GameMaster.Instance.level);
        return timeBase + timePerLine * (gate.transform.position.z - Bounce.instance.transform.position.z);
    }

    public void DisappearTimeCoins() {
        foreach (CollectableTime time in FindObjectsOfType<CollectableTime>()) time.Deactivate();
    }
}
