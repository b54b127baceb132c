/*
 * Base for exclusive game modes, with the active one in the static curGameMode. StartMode ends the
 * current mode, hides objectsToHideOnStart, shows objectsToShowOnStart and runs operationsOnStart;
 * EndMode reverses both lists and runs operationsOnEnd. Subclasses fill the lists and actions in
 * their constructors and can veto a start through CanStartMode.
 */
using manager;

using util;

using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class GameMode {
	public static GameMode  curGameMode;


	public GameScene gameScene;
	protected Action operationsOnStart;
	protected Action operationsOnEnd;
	/// <summary>
	/// Entries may be GameObjects, toggled with SetActive, or MonoBehaviours, toggled with enabled;
	/// other objects are passed over.
	/// </summary>
	protected IList<System.Object> objectsToShowOnStart = new List<System.Object>();
	protected IList<System.Object> objectsToHideOnStart = new List<System.Object>();

	public bool blockDialogs = false;
	public GameMode(GameScene scene){
		this.gameScene = scene;
	}
	
	public virtual bool CanStartMode(){
		return true;
	}
	
	public virtual void CloseUpStarted(){}
	public virtual void CloseUpEnded(){}

	public virtual void StartMode(){
		// Starting the active mode again, or a vetoed one, does nothing and the current mode keeps
		// running.
		if (GameMode.curGameMode == this || !CanStartMode()) {
			return;
		}
		if (GameMode.curGameMode != null) {
			GameMode.curGameMode.EndMode ();
		}

		// Set before the toggling and operationsOnStart, so code run there sees this mode as
		// current.
		GameMode.curGameMode = this;
		for(int i = 0; i < objectsToHideOnStart.Count; i++){
			GameObject go = objectsToHideOnStart[i] as GameObject;
			MonoBehaviour mb = objectsToHideOnStart[i] as MonoBehaviour;
			if(go != null){
				go.gameObject.SetActive(false);
			}else if(mb != null){
				mb.enabled = false;
			}
		}

		for(int i = 0; i < objectsToShowOnStart.Count; i++){
			GameObject go = objectsToShowOnStart[i] as GameObject;
			MonoBehaviour mb = objectsToShowOnStart[i] as MonoBehaviour;
			if(go != null){
				go.gameObject.SetActive(true);
			}else if(mb != null){
				mb.enabled = true;
			}
		}
		if (operationsOnStart != null) {
			operationsOnStart ();
		}
	}
	
	/// <summary>
	/// curGameMode is left as it is here; it changes only when another mode starts.
	/// </summary>
	public virtual void EndMode(){
		for(int i = 0; i < objectsToHideOnStart.Count; i++){
			GameObject go = objectsToHideOnStart[i] as GameObject;
			MonoBehaviour mb = objectsToHideOnStart[i] as MonoBehaviour;
			if(go != null){
				go.gameObject.SetActive (true);
			}else if(mb != null){
				mb.enabled = true;
			}
		}

		for(int i = 0; i < objectsToShowOnStart.Count; i++){
			GameObject go = objectsToShowOnStart[i] as GameObject;
			MonoBehaviour mb = objectsToShowOnStart[i] as MonoBehaviour;

			if(go != null){
				go.gameObject.SetActive(false);
			}else if(mb != null){
				mb.enabled = false;
			}
		}

		if (operationsOnEnd != null) {
			operationsOnEnd();
		}
	}
}
