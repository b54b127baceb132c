/*
 * Shows or hides a single bubble marker over a nest or basket in the scene. Each Show method takes
 * a world position; ShowBubble converts it to a 2D UI position and reveals the bubble only in
 * interaction mode, hiding it otherwise. ShowEmptyNest adds breeding conditions, ShowReadyBasket
 * adds the basket marker, and ShowBreedDialog opens the quest dialog on its breed tab.
 */
using UnityEngine;
using manager;
using util;


public class NestBubble : MonoBehaviour
{

    private GameScene scene;

    void Start()
    {
        scene = GameScene.instance;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void ShowBubble(Vector3 pos)
    {
        // Outside interaction mode every show request hides the bubble. On show, scale is reset to
        // one and the basket marker turned off, so a marker left from an earlier basket call goes
        // away.
        if ((GameModeManager.instance.IsInteractionMode()))
        {
            gameObject.SetActive(true);
            bubblePos = Util.ConvertPositionFrom3DTo2D(pos);
            transform.localScale = Vector3.one;
            BasketReadyContainer.gameObject.SetActive(false);
            setBubblePosition(bubblePos);
        }
        else
        {
            HideBubble();
        }
    }

    public void HideBubble()
    {
        gameObject.SetActive(false);
    }

    public void setBubblePosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void ShowEmptyNest(Vector3 pos)
    {
        // Stays hidden when the breed manager has no nest. Otherwise the bubble shows only when
        // the nest allows it and the current cage has birds that can breed.
        bool showBubbleFlag = false;

        if (QuestsBreedManager.GetInstance().nest != null)
        {
            showBubbleFlag = QuestsBreedManager.GetInstance().nest.canShowBubble;
        }


        if (DataManager.GetInstanse().GetUserCurCage().HaveBirdsToBreed() && showBubbleFlag)
        {
            ShowBubble(pos);
        }
        else
        {
            HideBubble();
        }

    }

    public void ShowBreedDialog()
    {
        DialogManager.GetInstance().ShowQuestsStoryDialog(false);
        GameScene.instance.questStoryDialog.CheckBreedTab();
        GameScene.instance.questStoryDialog.InitBreedTab();
    }

    public void ShowReadyNest(Vector3 pos)
    {
        ShowBubble(pos);
    }

    public void ShowReadyBasket(Vector3 pos)
    {
        ShowBubble(pos);
        // The basket marker is turned on after ShowBubble, which turns it off for every other bubble.
        BasketReadyContainer.gameObject.SetActive(true);
    }

    public UISprite BasketReadyContainer;
    private Vector3 bubblePos;
}
