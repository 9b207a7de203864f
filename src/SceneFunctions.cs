using UnityEngine;

/// <summary>
/// Creates objects for other components (the pools).
/// </summary>
public class SceneFunctions : Singleton<SceneFunctions> {

    public GameObject InstantiatePrefab(GameObject prefab, Transform parent) {
        return Instantiate(prefab, parent);
    }
}
