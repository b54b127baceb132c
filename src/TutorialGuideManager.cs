using UnityEngine;

/// <summary>
/// Slides the guide character in, then scales in the speech bubble, then types out the text.
/// </summary>
public class TutorialGuideManager : MonoBehaviour
{
    public static readonly string sadMode = "sad";
    public static readonly string happyMode = "happy";
    public static readonly string infoMode = "character_";
    private static TutorialGuideManager instanse;

    public GameObject tutorialGuideCOntainer;
    public UISprite tutorialBubbleCOntainer;
    public UISprite guide;
    public UILabel tutorialBubbleText;

    private GameScene gameScene;

    private int charsPerSecond = 60;

    /// <summary>
    /// getInstance looks up the copy placed in the scene, which is the usable one.
    /// </summary>
    private TutorialGuideManager()
    {
    }

    public static TutorialGuideManager getInstance()
    {
        if (instanse == null)
        {
            instanse = FindObjectOfType<TutorialGuideManager>();
        }

        return instanse;
    }

    /// <summary>
    /// The guide tween's finish starts the bubble, and the bubble's finish starts the text.
    /// Each call replaces the handlers, and both lists are cleared on close.
    /// </summary>
    public void ShowGuide(string text, string guideImageName)
    {
        guide.spriteName = guideImageName;
        gameScene.isTutorialGuideOpen = true;
        tutorialBubbleCOntainer.GetComponent<TweenScale>().delay = 0;
        tutorialGuideCOntainer.GetComponent<TweenPosition>().delay = 0;
        tutorialGuideCOntainer.GetComponent<TweenPosition>().Play();

        EventDelegate.Set(tutorialGuideCOntainer.GetComponent<TweenPosition>().onFinished, delegate { ShowBubble(); });
        EventDelegate.Set(tutorialBubbleCOntainer.GetComponent<TweenScale>().onFinished,
            delegate { ShowBubbleText(text); });
    }

    public void ShowBubble()
    {
        tutorialBubbleCOntainer.GetComponent<TweenScale>().Play();
    }

    /// <summary>
    /// A TypewriterEffect is added only if the label has none, and its speed is set.
    /// </summary>
    public void ShowBubbleText(string bubbleText)
    {
        TypewriterEffect typewriter = tutorialBubbleText.gameObject.GetComponent<TypewriterEffect>();
        if (typewriter == null)
        {
            typewriter = tutorialBubbleText.gameObject.AddComponent<TypewriterEffect>();
        }
        typewriter.charsPerSecond = charsPerSecond;
        tutorialBubbleText.text = bubbleText;
    }

    /// <summary>
    /// The bubble shrinks at once while the guide waits 0.3 s, so the bubble is gone before the
    /// character slides out.
    /// </summary>
    public void CloseGuideTutorial()
    {
        gameScene.isTutorialGuideOpen = false;
        tutorialGuideCOntainer.GetComponent<TweenPosition>().onFinished.Clear();
        tutorialBubbleCOntainer.GetComponent<TweenScale>().onFinished.Clear();
        tutorialBubbleCOntainer.GetComponent<TweenScale>().delay = 0;
        tutorialGuideCOntainer.GetComponent<TweenPosition>().delay = 0.3f;
        tutorialBubbleCOntainer.GetComponent<TweenScale>().PlayReverse();
        tutorialGuideCOntainer.GetComponent<TweenPosition>().PlayReverse();
        Destroy(tutorialBubbleText.gameObject.GetComponent<TypewriterEffect>());
        tutorialBubbleText.text = string.Empty;
    }

    private void Start()
    {
        gameScene = GameScene.instance;
    }

    private void Update()
    {
    }
}
