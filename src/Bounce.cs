using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the player from tile to tile on swipes or the D-pad: one hop of one tile per input, onto the ground only and
/// not through a closed gate. A hop into water costs armor and, after the splash, puts the player back where it began.
/// </summary>
public class Bounce : MonoBehaviour {
    public enum Direction {
        NONE,
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

    public static Bounce instance;

    /// <summary>
    /// Current move; NONE stops it.
    /// </summary>
    public Direction direction;
    /// <summary>
    /// Seconds a hop takes.
    /// </summary>
    public float hopTime = 0.15f;
    /// <summary>
    /// Pixels a finger must travel for a swipe.
    /// </summary>
    public float swipeLength = 50f;

    private Player player;
    private Vector3 from;
    private Vector3 to;
    /// <summary>
    /// Seconds into the hop under way; below 0 when standing.
    /// </summary>
    private float hop = -1f;
    private Vector2 touchStart;
    private int movesGame;

    void Awake() {
        instance = this;
        player = GetComponent<Player>();
    }

    void Update() {
        if (Input.touchCount > 0 && !Singleton<GameSettings>.Instance.data.options.dpad) {
            Touch touch = Input.GetTouch(0);
            Vector2 d = touch.position - touchStart;
            if (touch.phase == TouchPhase.Began) {
                touchStart = touch.position;
            } else if (touch.phase == TouchPhase.Ended && (Mathf.Abs(d.x) >= swipeLength || Mathf.Abs(d.y) >= swipeLength)) {
                Move(Mathf.Abs(d.x) > Mathf.Abs(d.y) ? (d.x > 0f ? Direction.RIGHT : Direction.LEFT) : (d.y > 0f ? Direction.UP : Direction.DOWN));
            }
        }

        if (hop >= 0f) {
            // A move set to NONE (the gate reached) ends the hop on its tile at once.
            hop = direction == Direction.NONE ? hopTime : hop + Time.deltaTime;
            transform.position = Vector3.Lerp(from, to, hop / hopTime);
            if (hop >= hopTime) Land();
        }
    }

    /// <summary>
    /// Starts a hop one tile towards d while the player may move, the run is on and no hop is under way.
    /// </summary>
    public void Move(Direction d) {
        if (player.canMove && !GameStateManager.isPaused && hop < 0f) Hop(d);
    }

    /// <summary>
    /// A hop up; forced, it goes also while the run is still paused (out of the headquarters).
    /// </summary>
    public void MoveUp(bool force) {
        if (force) {
            Hop(Direction.UP);
        } else {
            Move(Direction.UP);
        }
    }

    /// <summary>
    /// Stands the player still in the middle of the headquarters, the gate line it reached.
    /// </summary>
    public void RestartHeadquarters() {
        Stand(new Vector3(0.5f, 0f, Mathf.Round(transform.position.z)));
    }

    /// <summary>
    /// A new run: the player stands at start and no move of this game is counted yet.
    /// </summary>
    public void Restart(Vector3 start) {
        movesGame = 0;
        Stand(start);
    }

    void Stand(Vector3 position) {
        StopCoroutine("IE_BackOnShore");
        hop = -1f;
        direction = Direction.NONE;
        transform.position = position;
    }

    /// <summary>
    /// Off the ground or into a closed gate (Obstacle) there is no hop; a hop counts for the Moves quests.
    /// </summary>
    void Hop(Direction d) {
        Vector3 target = transform.position + (d == Direction.UP ? new Vector3(0f, 0f, 1f) : d == Direction.DOWN ? new Vector3(0f, 0f, -1f)
            : d == Direction.LEFT ? new Vector3(-1f, 0f, 0f) : new Vector3(1f, 0f, 0f));
        Collider tile = GroundGeneration.TileAt(target);
        if (tile == null || tile.tag == "Obstacle") return;

        from = transform.position;
        to = target;
        hop = 0f;
        direction = d;
        Singleton<QuestManager>.Instance.IncreaseValue(Quest.Type.Moves, 1);
        Singleton<QuestManager>.Instance.SetValue(Quest.Type.MovesOneGame, ++movesGame);
    }

    void Land() {
        hop = -1f;
        direction = Direction.NONE;
        Collider tile = GroundGeneration.TileAt(to);
        if (tile != null && tile.tag == "Water") {
            player.FellIntoWater(tile.GetComponent<Line>().materialObjects);
            StartCoroutine("IE_BackOnShore");
        }
    }

    IEnumerator IE_BackOnShore() {
        yield return new WaitForSeconds(1.5f);
        if (GameMaster.Instance.health > 0) {
            transform.position = from;
            player.canMove = true;
            player.animationController.Reset();
        }
    }
}
