/*
 * Shows a titled popup over a roulette egg and hides it when a touch lands on no circle collider.
 * Show places it just above the given egg, and Update tests the first touch every frame while any
 * touch is down.
 */
using UnityEngine;

public class RouletteEggDialog : Dialog
{

    public UILabel title;
    private Collider2D[] touchedColliders;

    public RouletteEggDialog()
    {

    }

    void Start()
    {

    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            // The hit buffer is sized to the scene's object count and is reallocated only when
            // that count changes; with zero objects nothing can be hit, so the dialog hides.
            if (touchedColliders == null || touchedColliders.Length != gameScene.allObjects.Count)
            {
                touchedColliders = new Collider2D[gameScene.allObjects.Count];
            }
            Touch touch = Input.touches[0];
            Vector2 touchPosition = InputController.GetInstance().uiCamera.ScreenToWorldPoint(touch.position);
            // Only the first touch is tested, converted through the UI camera; any
            // CircleCollider2D under it keeps the dialog open.
            int count = Physics2D.OverlapPointNonAlloc(touchPosition, touchedColliders);
            bool hit = false;
            for (int i = 0; i < count; i++)
            {
                if (touchedColliders[i] is CircleCollider2D)
                {
                    hit = true;
                    break;
                }
            }

            if (!hit)
            {
                Hide();
            }
        }
    }

    public void Show(string title, GameObject egg)
    {
        base.Show();
        gameScene = GameScene.instance;
        // The anchor sits 0.02 right of and 0.28 above the egg; it goes to the UI camera's
        // viewport and back to world space before rouletteEggDialogScript is moved there.
        Vector2 eggPosition = new Vector2(egg.transform.position.x + 0.02f, egg.transform.position.y + 0.28f);
        Vector2 eggViewportPosition = InputController.GetInstance().uiCamera.WorldToViewportPoint(eggPosition);
        Vector2 newPositionForDialog = InputController.GetInstance().uiCamera.ViewportToWorldPoint(eggViewportPosition);

        gameScene.rouletteEggDialogScript.transform.position = newPositionForDialog;
        this.title.text = title;
    }
}
