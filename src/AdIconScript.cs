/*
 * A clickable ad icon that opens the full-screen ad dialog and lets other threads queue work onto
 * Unity's main thread. Once AdImagesDataLoader marks it ready, Update decides a single time, using
 * a stored per-ad count, whether to auto-open the dialog after a Timer; clicks can open it at any
 * time after that. Delegates passed to RunOnMainThread are collected under a lock and run at the
 * next Update.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using manager;
using util;

public class AdIconScript : MonoBehaviour {
    
    public delegate void Runnable();
    
    /// <summary>
    /// RunnableList is touched only in Update, while temporaryRunnable is the locked hand-off list
    /// that other threads write to.
    /// </summary>
    private IList<Runnable> RunnableList = new List<Runnable>();
    private IList<Runnable> temporaryRunnable = new List<Runnable>();
    
    public bool ready = false;
    public GameScene gameScene;
    
    
    public Texture2D adTexture;
    private AdDialogScript adDialogScript;
    private bool timerSeted = false;
    
    public static readonly int DEFAULT_CAMERA_SIZE = 3;
    
    void Start() {
        gameScene = GameScene.instance;
    }
    
    /// <summary>
    /// Creates the dialog from the prefab on first use and scales it by orthographicSize / 3, so a
    /// camera size of 6 doubles it. If a loading dialog is open, Show waits for that dialog's
    /// onHide instead.
    /// </summary>
    public void ShowAdDialog() {
        if (adDialogScript == null) {
            adDialogScript = ((GameObject)Instantiate(Resources.Load("Prefabs/AdDialog"))).GetComponent<AdDialogScript>();
            AdDialogScript.instance = adDialogScript; 
            adDialogScript.gameObject.transform.localScale *= (Camera.main.orthographicSize / DEFAULT_CAMERA_SIZE);
        }
        if (gameScene.loadingDialog.isOpen) {
            gameScene.loadingDialog.onHide += adDialogScript.Show;
        }
        else if (gameScene.loadingBlackDialog.isOpen) {
            gameScene.loadingBlackDialog.onHide += adDialogScript.Show;
        }
        else {
            adDialogScript.Show();
        }
    }
    
    public void OnMouseDown() { 
        if (!ready) {
            return;
        }
        ShowAdDialog();
    }
    
    void Update() {
        // timerSeted makes this decision only once per icon instance.
        if ((ready) && (!timerSeted)) {
            timerSeted = true;
            AdData adData = AdManager.GetInstance().adData;
            int count = PreferenceManager.getInstance().GetInterstatialAdCount(adData.id);
            if (Debug.isDebugBuild) {
                Debug.Log("count = " + count); 
            }
            if (Debug.isDebugBuild) {
                Debug.Log("PreferenceManager.getInstance().IsTutorialPassed() = " + PreferenceManager.getInstance().IsOldTutorialPassed());
            }
            // Auto-show happens while the stored count is at most fullscreenCount and no tutorial
            // or alert dialog is open. The count is raised before scheduling, so with
            // fullscreenCount 2 the counts 0, 1 and 2 pass and the ad shows automatically at most
            // three times. The Timer removes itself from GameScene after firing.
            if (count <= adData.fullscreenCount) {
                if ((GameScene.instance.tutorialDialogScript == null) || (!GameScene.instance.tutorialDialogScript.IsOpen)) {
                    if ((GameScene.instance.alertDialogScript == null) || (!GameScene.instance.alertDialogScript.IsOpen)) {
                        PreferenceManager.getInstance().SetInterstatialAdCount(adData.id, ++count);
                        Timer timer = new Timer(5f, false, true);
                        timer.completeTimerHandler += () => {
                            ShowAdDialog();
                            GameScene.instance.RemoveUpdateable(timer);
                        };
                        GameScene.instance.AddUpdateable(timer);
                    }
                }
            }
        }
        
        // Moves pending delegates out under the lock, then runs them without holding it, so other
        // threads are not blocked meanwhile; delegates queued during the run wait for the next
        // frame.
        if (temporaryRunnable != null) {
            lock (temporaryRunnable) {
                for (int i = 0; i < temporaryRunnable.Count; i++) {
                    RunnableList.Add(temporaryRunnable[i]);
                }
                temporaryRunnable.Clear();
            }
        }
        if (RunnableList != null) {
            for (int i = 0; i < RunnableList.Count; i++) {
                RunnableList[i]();
            }
            RunnableList.Clear();
        }
    }
    
    public void RunOnMainThread (Runnable run) {
        lock (temporaryRunnable) {
            // Delegate equality means the same method on the same target, queued twice before a
            // frame, runs only once.
            if (!temporaryRunnable.Contains(run)) {
                temporaryRunnable.Add(run);
            }
        }
    }
}
