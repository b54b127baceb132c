/*
 * Keeps one pause tracker that saves the time of day when the app is paused and, on resume,
 * restarts the game if more than RESTART_TIME_BY_SECONDS have passed. Before saving the time it
 * calls GameScene.instance.callSyncCage. Focus changes only update isPaused and never restart
 * anything.
 */
using UnityEngine;

using manager;

public class AppPaused : MonoBehaviour
{
    public bool isPaused = false;

    public static AppPaused instance;

    private int RESTART_TIME_BY_SECONDS = 20;
    
    //Start
    void Start () 
    {
        RESTART_TIME_BY_SECONDS = 20;
    }
    
    //Awake
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // Destroy(this) removes only this duplicate component and leaves its GameObject in
            // place.
            Destroy(this);
        }
    }
    
    //Update
    void Update () 
    {
        
    }
    
	void OnApplicationFocus(bool hasFocus){
		isPaused = !hasFocus;
	}

    void OnApplicationPause(bool pauseStatus)
    {
        isPaused = pauseStatus;

        if (isPaused)
        {
            GameScene.instance.callSyncCage();
            double sec = System.DateTime.Now.TimeOfDay.TotalSeconds;
            PreferenceManager.getInstance().SetAppPausedTime(sec.ToString());
        }
        else
        {
            double currentSeccond = System.DateTime.Now.TimeOfDay.TotalSeconds;
            double lastTimeSeconds = double.Parse(PreferenceManager.getInstance().GetAppPausedTime());
            double elapsedSeconds = currentSeccond - lastTimeSeconds;
            // Times are seconds since midnight, so resuming after midnight gives a negative gap,
            // and adding one day corrects it: paused at 86390, resumed at 5, gap 15, so no
            // restart.
            if (elapsedSeconds < 0)
                elapsedSeconds += 24 * 60 * 60;
            
            if (elapsedSeconds > RESTART_TIME_BY_SECONDS)
            {
                GlobalScene.instance.CleareRunnables();
                GlobalScene.RestartGame();
            }
        }
    }
}   
