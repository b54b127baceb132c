/*
 * Spawns a small bubble at a random spot low in the view, then moves it upward each frame with a
 * side-to-side wobble until it rises above y = 7, where it destroys itself.
 */
using UnityEngine;

public class BubbleItem : MonoBehaviour {
	float delta = 0.009f;
	float bubbleSpeed = 0.005f;
	float xDelta;
	float yDelta;
	Vector2 vecPos = new Vector2();
	
	public static readonly int STATE_DROP = 1;
	public static readonly int STATE_REST = 2;
	public static readonly int STATE_EATING = 3;
	public static readonly int STATE_DELETE = 4;
	public static readonly int STATE_INVALID = -1;
	
	float timerDelate = 0;
	readonly float TIME_FOOD_DELETE = 20;
	
	Vector2 startVec;

    public int state { get; set; }
    // Use this for initialization

    void Start() {
        transform.position = new Vector2(50, 1);
        // Integer Random.Range excludes its upper bound, so the speed is 0.002 or 0.003.
        bubbleSpeed = (float)Random.Range(2, 4) / 1000.0f;
        startVec = new Vector2(Random.Range(-4.5f, 4.5f), Random.Range(-2f, -1.8f));
        transform.position = startVec;
        float transformValue = Random.Range(0.1f,0.13f);
        transform.localScale = new Vector2(transformValue, transformValue);
    }

    // Update is called once per frame
    void Update() {
        MoveBubble();
    }
	void MoveBubble() {
		
        // xDelta steps 0.0003 per frame toward delta, and delta flips sign each time xDelta passes
        // it, so the drift swings between about -0.009 and 0.009 per frame.
        if (xDelta > delta) {
            xDelta -= 0.0003f;
            delta = -0.009f;
        }
        else if (xDelta < delta) {
            xDelta += 0.0003f;
            delta = 0.009f;
        }

        // yDelta is added to every frame and never reset, so the bubble rises faster the longer it
        // lives.
        yDelta += bubbleSpeed * Time.deltaTime;
		
        vecPos.Set(gameObject.transform.position.x + xDelta, gameObject.transform.position.y + yDelta);
        gameObject.transform.position = vecPos;
		
		if (gameObject.transform.position.y > 7)
			Destroy(gameObject);
	}
}
