/*
 * Flies a pooled grenade between two points. Init stores the start, the target and their
 * difference, and resets time. Each Update places it at the start minus the difference scaled by
 * the curves, with positionY shaping the height on its own. Time advances three times faster than
 * real time, and the grenade is released to the pool once time passes 3.
 */
using UnityEngine;

public class Grenade : MonoBehaviour {

    public AnimationCurve position;
    public AnimationCurve positionY;
    
    private Vector3 fromPosition;
    private Vector3 toPosition;
    private Vector3 diffPosition;
    
    public float time = 0.0f;
    private bool isRunning;
    // Use this for initialization
    void Start () 
    {
    }
    
    void Update()
    {
        if (isRunning)
        {
            transform.position  = new Vector3(fromPosition.x - diffPosition.x * position.Evaluate(time), fromPosition.y - diffPosition.y * positionY.Evaluate(time), fromPosition.z - diffPosition.z * position.Evaluate(time));
            time += Time.deltaTime * 3.0f;
        }

        if (time > 3.0f)
        {
            isRunning   = false;
            Singleton <ObjectPoolManager>.Instance.grenadePool.Release(gameObject);
        }
    }

    public void Init(Vector3 from, Vector3 to)
    {
        time            = 0.0f;

        diffPosition    = from - to;
        fromPosition    = from;
        toPosition      = to;
        isRunning       = true;
    }
}
