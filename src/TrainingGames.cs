/*
 * Runs a gesture training mini-game. While the component is enabled it receives recognised
 * gestures, logs them and passes them to CheckGesture, which finds the dog object and stores it in
 * MiniGamesManager. CheckGameOver counts finished rounds and reopens the gesture buttons until
 * three have been played. InitDog moves that dog to the placeholder's transform.
 */
using UnityEngine;

public class TrainingGames : MonoBehaviour {

    public GameObject guesturesContainer;
    public UIButton squareGuestureBtn;
    public UIButton circleGuestureBtn;
    public UIButton lineGuestureBtn;
  
    public GameObject dog;

    public TrainingItem currontTrainingItem {
        get;
        set;
    }

    private int gameCount, trueAnswer;
    private readonly int GAME_MAX_COUNT = 3;

    private void OnEnable()
    {
        // Subscribed on enable and removed on both disable and destroy. Removing a handler that is
        // not attached has no effect.
        GestureRecognizer.GestureBehaviour.OnGestureRecognition += OnGestureRecognition;
    }

    private void OnDisable()
    {
        GestureRecognizer.GestureBehaviour.OnGestureRecognition -= OnGestureRecognition;
    }

    void OnDestroy()
    {
        GestureRecognizer.GestureBehaviour.OnGestureRecognition -= OnGestureRecognition;
    }

    void OnGestureRecognition(GestureRecognizer.Gesture g, GestureRecognizer.Result r)
    {
        UnityEngine.Debug.Log("----------gesture is " + r.Name);
        CheckGesture(r);
    }

    public void InitCurrontTrainingItem(TrainingItem trainingItem) {
        currontTrainingItem = trainingItem;
        HideGuesturesContainer();
    }

    public void CheckGesture(GestureRecognizer.Result r) {
        MiniGamesManager.GetInstanse().miniGameDog = GameObject.Find("huskydog");
        if (gameCount < GAME_MAX_COUNT) {        
        }
    }

    /// <summary>
    /// The next round is shown while the count is under the limit; the count is reset to 0
    /// once it reaches GAME_MAX_COUNT.
    /// </summary>
    public void CheckGameOver() {
        // Example: starting from 0, the first two calls reach 1 and 2 and show the buttons; the
        // third reaches 3 and resets the count to 0.
        gameCount ++;
        if (gameCount < GAME_MAX_COUNT) {
            ShowGuesturesContainer();
        } else {
            gameCount = 0;
        }
    }

    public void ShowGuesturesContainer() {
        guesturesContainer.SetActive(true);
    }

    public void HideGuesturesContainer() {
        guesturesContainer.SetActive(false);
    }

    /// <summary>
    /// Uses MiniGamesManager.miniGameDog as set by CheckGesture, and gives the dog's TrainingDog a
    /// reference back to this component.
    /// </summary>
    public void InitDog() {
        MiniGamesManager.GetInstanse().miniGameDog.transform.position = dog.transform.position;
        MiniGamesManager.GetInstanse().miniGameDog.transform.localScale = dog.transform.localScale;
        MiniGamesManager.GetInstanse().miniGameDog.transform.localRotation = dog.transform.localRotation;
        MiniGamesManager.GetInstanse().miniGameDog.GetComponent<TrainingDog>().trainigGames = this;
    }
}
