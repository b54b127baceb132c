/*
 * A food pellet that sinks toward GameScene's bottom line with a sideways wobble, a random depth
 * drift and a growing spin. Once it reaches the bottom it stops; after 15 seconds at rest it fades
 * out over one second, then removes itself from GameScene.foodList and is destroyed. While state
 * is STATE_EATING, Update does nothing, so it neither moves nor counts toward the fade.
 */
using data;
using UnityEngine;

public class FoodItem : MonoBehaviour {
    float delta = 0.009f;
    float foodSpeed = 0.005f;
    float xDelta, yDelta, zDelta;
    Vector2 vec;
    Vector3 vecPos = new Vector3();

    public static readonly int STATE_DROP = 1;
    public static readonly int STATE_REST = 2;
    public static readonly int STATE_EATING = 3;
    public static readonly int STATE_DELETE = 4;
    public static readonly int STATE_INVALID = -1;

    float timerDelate = 0;
    readonly float TIME_FOOD_DELETE = 15;
    Vector3 vecRotate = new Vector3();

    public bool stopMove { get; set; }
    public int state { get; set; }

    void Start() {
        state = STATE_INVALID;
        vec = new Vector2(0, GameScene.instance.bottomItemsY);
        // Integer Random.Range excludes its upper bound, so the speed is 0.002 or 0.003.
        foodSpeed = (float)Random.Range(2, 4) / 1000.0f;
        state = STATE_DROP;
    }

    void Update() {
        if (state != STATE_EATING) {
            MoveFood();
            // The timer only counts after the pellet has stopped, and the fade starts on the frame
            // it reaches 15 s.
            if (stopMove && timerDelate <= TIME_FOOD_DELETE) {
                timerDelate += Time.deltaTime;

                if (timerDelate >= TIME_FOOD_DELETE) {
                    iTween.FadeTo(gameObject, iTween.Hash("alpha", 0f, "time", 1f, "oncomplete", "OnFadeToComplete"));
                    state = STATE_DELETE;
                }
            }
        }
    }
    /// <summary>
    /// iTween calls this by name when the fade ends, so the name must match the "oncomplete"
    /// string.
    /// </summary>
    public void OnFadeToComplete() {
        GameScene.instance.foodList.Remove(gameObject);
        Destroy(gameObject);
    }
    void MoveFood() {

        if (!stopMove) {

            // The same wobble as the bubble: xDelta swings between about -0.009 and 0.009. At each
            // turn, where xDelta steps past the new target, zDelta gets a fresh random depth
            // drift.
            if (xDelta > delta) {
                xDelta -= 0.0003f;
                delta = -0.009f;
                if (xDelta < delta) {
                    zDelta = Random.Range(-0.005f, 0.005f);
                }
            }
            else if (xDelta < delta) {
                xDelta += 0.0003f;
                delta = 0.009f;
                if (xDelta > delta) {
                    zDelta = Random.Range(-0.005f, 0.005f);
                }
            }

            // yDelta keeps decreasing, so the pellet sinks faster every frame until it stops.
            yDelta -= foodSpeed * Time.deltaTime;
            vecPos.Set(gameObject.transform.position.x + xDelta, gameObject.transform.position.y + yDelta, gameObject.transform.position.z + zDelta);
            gameObject.transform.position = vecPos;

            // Stopping at or below bottomItemsY ends all movement, including the spin, and starts
            // the resting timer.
            if (gameObject.transform.position.y <= vec.y) {
                stopMove = true;
            }

            // vecRotate.z accumulates, and Rotate applies the whole amount every frame, so the
            // spin speeds up over time.
            vecRotate.Set(0, 0, vecRotate.z + Time.deltaTime / (float)Random.Range(1.5f, 2.5f));
            transform.Rotate(vecRotate);
        }
    }
}
