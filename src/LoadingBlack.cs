/*
 * Loading screen that rotates a caption from LOADING_TEXTS and animates a trailing dot label each
 * frame. Update advances both timers by Time.deltaTime. The caption changes on a randomized
 * interval, and the dots cycle on a fixed half-second tick. onLoadingBlackHide notifies the hide
 * listeners once.
 */
using UnityEngine;
using System.Linq;

public class LoadingBlack : MonoBehaviour
{
    readonly float MIN_TIME = 2f;
    readonly float MAX_TIME = 8f;
    readonly int DOT_LABEL_LIMIT = 3;
    public UILabel loadingLabel;
    public UILabel dotLabel;
    public bool isOpen;
    private float currontTime;
    private int textIndex;
    /// <summary>
    /// Not readonly: it starts at 4 seconds for the first caption, and each change then replaces it
    /// with a random delay between MIN_TIME and MAX_TIME.
    /// </summary>
    float LABEL_CHANGE_TIME = 4.0f;

    readonly float DOT_ANIM_TIME = 0.5f;
    float dotCurrTime;

    private bool isInputsDisabled = true;
    private string[] LOADING_TEXTS = { "Waking of the barks", "Taking dogs for a walk", "Putting dog food in the bowls", "Cleaning up dog hairs from everywhere", "Gathering toys from around the house",
"Playing with dogs", "Feeding the puppies", "Asking Oliver for much more food", "Redecorating the rooms" };

    public event Dialog.DialogAction onHide;

    /// <summary>
    /// dismiss
    /// </summary>
    public void onLoadingBlackHide()
    {
        if (onHide != null)
        {
            onHide();
            onHide = null;
        }
    }

    public void Start()
    {
        currontTime = 0.0f;
        textIndex = 0;
    }
	
    public void Update()
    {
        if (currontTime >= LABEL_CHANGE_TIME)
        {
            currontTime = 0.0f;
            // Wraps before indexing. With nine captions, index 9 resets to 0 and the list repeats
            // in order.
            if (textIndex >= (LOADING_TEXTS.Length))
            {
                textIndex = 0;
            }

            loadingLabel.text = LOADING_TEXTS[textIndex];
            textIndex++;
            LABEL_CHANGE_TIME = UnityEngine.Random.Range(MIN_TIME, MAX_TIME);
        }

        currontTime += Time.deltaTime;

        DotAnimation();
    }

    public void DotAnimation()
    {
        // Every 0.5 s a dot is added until three are shown, and the next tick clears the label.
        // The cycle runs empty, one, two, three dots over 2 s.
        if (dotCurrTime >= DOT_ANIM_TIME && dotLabel.text.Length < DOT_LABEL_LIMIT)
        {
            dotCurrTime = 0.0f;
            dotLabel.text = dotLabel.text + ".";
        }
        else if (dotCurrTime >= DOT_ANIM_TIME && dotLabel.text.Length == DOT_LABEL_LIMIT)
        {
            dotCurrTime = 0.0f;
            dotLabel.text = string.Empty;
        }

        dotCurrTime += Time.deltaTime;
    }

    /// <summary>
    /// On tap screen ans button
    /// </summary>
    private void OnTouchDown()
    {
    }
}
