/*
 * Shows a status bubble above a dog in UI space, with an icon chosen per bubble kind (hunger, sad,
 * coin, happiness, play). The coin bubble also opens a coin button. That button claims the dog's
 * CurrencyCollector wallet, plays the claim sound, and plays a coin particle whose event plays the
 * scene's coin shine. The bubble is hidden from its info button or by HideBubble, which also
 * closes the coin button.
 */
using UnityEngine;
using DG.Tweening;
using manager;

public class DogBubbleScript : BubbleScript
{
    GameScene scene;

    public UISprite bubleIcon;
    public UIButton infoBtn;
    public UILabel textLabel;

    Vector3 bubblePos;

    public GameObject coinContainer;

    void Start()
    {
        scene = GameScene.instance;
        EventDelegate.Add(infoBtn.onClick, () => { HideBubble(); });
    }

    void Update()
    {
    }

    private void ShowBubble(Vector3 pos)
    {
        gameObject.SetActive(true);
        // Converts the dog's world position into UI coordinates before placing the bubble.
        bubblePos = this.calculateBubblePosition(pos);
        transform.localScale = Vector3.one;
        this.SetBubblePosition(bubblePos);
    }

    public void HideBubble()
    {
        gameObject.SetActive(false);
        coinContainer.SetActive(false);
    }

    public void ShowHungerBubble(Vector3 dog)
    {
        ShowBubble(dog);
        bubleIcon.spriteName = "hungerIcon";
    }

    public void ShowSadBubble(Vector3 dog)
    {
        ShowBubble(dog);
        bubleIcon.spriteName = "sad";
    }

    public void ShowCoinBubble(Vector3 dog, DogAI birdController)
    {
        coinContainer.SetActive(true);
        ShowBubble(dog);
        bubleIcon.spriteName = "coin";
        if (coinContainer.GetComponent<UIButton>() != null)
        {
            // Earlier handlers are cleared so a tap claims only for the dog passed in the latest
            // call.
            coinContainer.GetComponent<UIButton>().onClick.Clear();
            EventDelegate.Add(coinContainer.GetComponent<UIButton>().onClick, () => { InitCoinButton(birdController); });
        }
    }

    public void InitCoinButton(DogAI birdController)
    {
        ClaimSound();
        if (birdController.gameObject.GetComponent<CurrencyCollector>() != null)
        {
            birdController.gameObject.GetComponent<CurrencyCollector>().ClaimWallet();

            BaseParticleSystem coinParticle =
                ParticlesManager.GetInstance().Create3DParticles(
                    ParticlesManager.Particles3DEnum.coin, birdController.transform);

            if (coinParticle != null)
            {
                coinParticle.AddParticleEvent(1, false, () =>
                {
                    scene.PlayCoinShine();
                });
            }
        }

        coinContainer.SetActive(false);
    }

    public void ClaimSound()
    {
        if (scene.clickSoundSource == null)
        {
            // Fetches the click sound source lazily from the main camera and keeps it on the scene
            // for later calls.
            scene.clickSoundSource = Camera.main.GetComponent<AudioSource>();
        }
        SoundManager.getInstance().playSound(SoundManager.COIN_CLAIM, scene.clickSoundSource, false);
    }

    public void ShowHappinessBubble(Vector3 dog)
    {
        ShowBubble(dog);
        bubleIcon.spriteName = "paw";
    }

    public void ShowPlayBubble(Vector3 dog)
    {
        ShowBubble(dog);
        bubleIcon.spriteName = "playBtn";
    }

    public Vector3 calculateBubblePosition(Vector3 pos)
    {
        // Lifts the point 0.3 world units, projects it to the screen with the main camera and back
        // to the world with the UI camera, then zeroes z to put it on the UI plane.
        pos.y += 0.3f;
        Vector3 bubblePos = InputController.GetInstance().uiCamera.ScreenToWorldPoint(Camera.main.WorldToScreenPoint(pos));
        bubblePos.z = 0;

        return bubblePos;
    }
}
