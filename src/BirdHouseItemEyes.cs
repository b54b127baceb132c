/*
 * Draws one blinking pair of eyes as a sprite, driven by a Timer that the game scene updates.
 */
using UnityEngine;
using util;
using DG.Tweening;

public class BirdHouseItemEyes : MonoBehaviour
{
    private GameScene gameScene;

    public SpriteRenderer sRenderer { get; set; }

    public Texture2D texture { get; set; }

    public Timer timer { get; set; }

    public bool inHouse { get; set; }

    public float width { get; set; }

    public float height { get; set; }

    private void Start()
    {
    }

	// Update is called once per frame
	private void Update() {
		
	}

    /// <summary>
    /// Hiding sets timer.seconds to 0.1 and showing sets it to a random 1.5 to 3, giving long open
    /// spells and short blinks. The scene updates the timer, not this component, so it keeps firing
    /// while the object is inactive and can turn it back on.
    /// </summary>
    private void TimerCompleteHandler()
    {
        if (gameObject.activeSelf)
        {
            gameObject.SetActive(false);
            timer.seconds = 0.1f;
        }
        else
        {
            timer.seconds = Random.Range(1.5f, 3f);
            gameObject.SetActive(true);
        }
    }

    public void InitEyes(Texture2D texture, GameScene gScene)
    {
        gameScene = gScene;
        sRenderer = gameObject.AddComponent<SpriteRenderer>();
        timer = new Timer(2f);
        timer.completeTimerHandler += TimerCompleteHandler;
        gameScene.AddUpdateable(timer);
        this.texture = texture;
        // Centre pivot at 100 pixels per unit, so a 64-pixel-wide texture gives a width of 0.64.
        sRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100);
        width = sRenderer.sprite.bounds.size.x;
        height = sRenderer.sprite.bounds.size.y;
    }
}
