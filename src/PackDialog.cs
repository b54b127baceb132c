/*
 * Runs the pack-opening dialog. InitRewardView stores the rewards, queues the chest image load and
 * shows the pack floating along a named path. Update starts the queued load. When it completes,
 * the pack texture is set and the tap button appears. Tapping opens the pack once per Show: the
 * cards are built at screen centre and fanned out behind the first one, which is scaled up.
 * RemoveRewardItem flies a card off and re-fans the rest, and removing the last card hides the
 * dialog.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using loader;
using manager;
using System;

public class PackDialog : Dialog {
	/// <summary>
	/// Static flags, so every PackDialog shares them. Show sets both flags to true, and each
	/// reverse-animation completion sets isCanClick back to true.
	/// </summary>
	public static bool isCanClick   = true;
	public static bool isCanOpenPack = true;

	public GameObject shineImage;
	public UISprite shineSquareImage;
	public UITexture packTexture;
	public UIButton tapToOpenBtn;
	public UILabel tapToOpenLabel;

	public GameObject packContainer;
	public GameObject rewardsContainer;

	private ChestData curChestData;
	public GameObject rewardItemPrefab;
	/// <summary>
	/// Set by InitChestImageLoad and cleared by the next Update, so each request starts one image
	/// load from Update.
	/// </summary>
	private bool downloadImageChest = false;

	public GameObject gridView;
	public UIPanel gridPanel;

	private List<PackRewardItem> rewardItemList = new List<PackRewardItem>();

	private string imgUrlChest = string.Empty;
	private string pathChest = string.Empty;

	public UILabel successLabel;
	public ParticleSystem particleSystem;
	/// <summary>
	/// Name of the iTweenPath that the pack texture floats along while it waits to be opened.
	/// </summary>
	private string tweenPathName   = "pack_idle";
	public GameObject rapPrefab;

	void Start () {
		EventDelegate.Add(tapToOpenBtn.onClick, delegate() {
			// Cleared on the first tap, so later taps in the same showing do not rebuild the
			// cards.
			if (isCanOpenPack) {
				isCanOpenPack = false;
				ShowRewardsContainer();
			}
		});

		tapToOpenLabel.text = StringsConstants.TAP_TO_OPEN;
		successLabel.text = StringsConstants.SUCCESS;
	}

	public void PlayRectangleParticle()
	{
		shineImage.SetActive(true);
		shineImage.GetComponent<ParticleSystem>().Play();
	}

	public void StopRectangleParticle()
	{
		shineImage.GetComponent<ParticleSystem>().Stop();
	}

	/// <summary>
	/// Turns off instant reward granting and adds the force-show and queue-last modes of the base
	/// dialog.
	/// </summary>
	public override void InitDialogMode(){
		instantlyGiveReward = false;
		dialogModes.Add ( MODE_TYPE_FORCE_SHOW );
		dialogModes.Add ( MODE_TYPE_QUEUE_LAST );
	}

	public override void Show(){
		base.Show ();
		dontCloseInBack = true;
		// Resetting these flags on each Show lets a reused dialog be opened again.
		isCanOpenPack = true;
		isCanClick  = true;
	}

	public void ShowSuccessLabel() {
		successLabel.gameObject.SetActive(true);
	}

	public void HideSuccessLabel() {
		successLabel.gameObject.SetActive(false);
	}

	public void ShowSpikeParticles() {
		HideShineImage();
		particleSystem.gameObject.SetActive(true);
		// The card sound starts 0.13 s after the spike particles appear.
		Invoke("CardOpenSound", 0.13F);
	}

	public void ShowShineImage() {
		Invoke("PlayRectangleParticle", 0.9F);
	}

	public void HideShineImage() {
		shineImage.SetActive(false);
	}

	public void HideSpikeParticles() {
		particleSystem.gameObject.SetActive(false);
	}

	public void ShowPackContainer() {
		// All containers are reset first and the tap button is hidden, so only the pack shows
		// until its image has loaded.
		ResetContainersView();
		HideEffectAndOpenButton ();
		packContainer.SetActive(true);

		Hashtable ht = new Hashtable();
		// The path is looked up by name, then the pack ping-pongs along it linearly, taking 5 s
		// each way.
		ht.Add("path", iTweenPath.GetPath(tweenPathName));
		ht.Add("easetype", iTween.EaseType.linear);
		ht.Add("looptype", iTween.LoopType.pingPong);
		ht.Add("time", 5);
		iTween.MoveTo(packTexture.gameObject, ht);

		// This clears every registered path, not only this one, once the path's points have been
		// handed to the tween.
		if (iTweenPath.paths.ContainsKey(tweenPathName)) {
			iTweenPath.paths.Clear ();
		}


	}

	public void HidePackContainer() {
		packContainer.SetActive(false);
	}

	public void ShowRapParticle()
	{
		rapPrefab.SetActive(true);

		// The rap effect switches itself off after 1 s.
		Invoke("HideRapParticle", 1F);
	}

	public void HideRapParticle()
	{
		rapPrefab.SetActive(false);
	}

	/// <summary>
	/// The order matters. The containers are reset, then the spikes start (which also hides the
	/// shine and schedules the sound). Old cards are destroyed before new ones are built and fanned
	/// out.
	/// </summary>
	public void ShowRewardsContainer() {
		ResetContainersView();

		rewardsContainer.SetActive(true);

		ShowSpikeParticles();
		ClearRewardView();
		CreateRewardsList();
		AnimateCards();

		// The first card is scaled up only when there are two or more rewards. With one reward,
		// CreateRewardItem has already set up its buttons.
		if (rewardDataList.Count > 1) {
			ScaleUpFirstCard();
		}
	}

	public void HideRewardsContainer() {
		rewardsContainer.SetActive(false);
	}

	public void ResetContainersView() {
		HideSpikeParticles();
		HidePackContainer();
		HideRewardsContainer();
	}

	public override void InitRewardView (List<RewardData> rewardList) {
		// The first reward's containerData must be a ChestData. A different type makes the cast
		// throw, and a null value leaves the image load unqueued.
		curChestData = ( ChestData ) rewardList[ 0 ].containerData;
		rewardDataList = rewardList;
		// The scene reference is needed later by CardOpenSound.
		gameScene = GameScene.instance;

		if( curChestData != null )
			InitChestImageLoad( curChestData.Url, curChestData.Path );
		
		ShowPackContainer();
	}

	public void CreateRewardsList() {
		for (int i = 0; i < rewardDataList.Count; i++) {
			CreateRewardItem(rewardDataList[i], i);
		}
	}

	public void ClearRewardView() {
		rewardItemList.Clear();
		// Destroys child 0 repeatedly until the grid has no children left.
		while (gridView.transform.childCount > 0) {
			NGUITools.Destroy(gridView.transform.GetChild(0).gameObject);
		}
	}

	public void CardOpenSound()
	{
		if(gameScene.clickSoundSource == null ) {
			gameScene.clickSoundSource = Camera.main.GetComponent( typeof(AudioSource) ) as AudioSource;
		}
		
		SoundManager.getInstance().playSound( SoundManager.FAIRY, gameScene.clickSoundSource, false );
	}

	public void CreateRewardItem(RewardData data, int index) {
			try {
				Camera uiCamera = InputController.GetInstance().uiCamera;

				PackRewardItem rewardItemScript          = NGUITools.AddChild(gridView, rewardItemPrefab).GetComponent<PackRewardItem>();
				// Every card starts at the screen centre, converted to world space through the UI
				// camera.
				Vector2 newPosition                      = new Vector2(Screen.width / 2, Screen.height / 2);
				newPosition                              = (Vector2)uiCamera.ScreenToWorldPoint(newPosition);
				rewardItemScript.transform.position      = newPosition;

				// Depth and sorting order are shifted by one minus the index, so earlier cards
				// draw above later ones. For example, index 0 gets +1, index 1 is unchanged and
				// index 2 gets -1.
				rewardItemScript.GetComponent<UIPanel>().depth = rewardItemScript.GetComponent<UIPanel>().depth - (index - 1);
				rewardItemScript.GetComponent<UIPanel>().sortingOrder = rewardItemScript.GetComponent<UIPanel>().sortingOrder - (index - 1);
				rewardItemScript.Init(data, index);
				rewardItemList.Add(rewardItemScript);

				if (rewardItemScript.rewardData.type.Equals(RewardManager.TYPE_CARD)) {
					// Only the front card gets its buttons. If the pet is unlocked, the
					// already-have view shows instead. If the pet is locked but the player owns
					// one or more of it, neither view is shown.
					if (index == 0) {
						if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(rewardItemScript.curShopDogData.BirdId)) {
							if (DataManager.GetInstanse().GetDogsCountByID(rewardItemScript.curShopDogData.BirdId) == 0) {
								rewardItemScript.ShowButtonsContainer();
							}
						} else {
							rewardItemScript.ShowAlreadyHaveDogContainer();
						}
					}
				}
			} catch ( Exception ex ) {
				Debug.Log( ex.Message );
				Debug.Log( ex.StackTrace );

				throw ex;
			}
	}

	/// <summary>
	/// Runs after a card is removed. Each remaining card i rotates to -(i*10) degrees, moves 0.15
	/// left and grows by 0.1. For example, the card at i = 2 moves in 0.28 s. Each move ends by
	/// calling OnCardReverseComplete with that card.
	/// </summary>
	public void AnimateCardsReverse(PackRewardItem packRewardItem) {
		for (int i = 0; i < rewardItemList.Count; i++) { 
			GameObject rewardItemGameObject                                                                          = rewardItemList[i].gameObject; // iTween.RotateTo
			GameObject itemGameObject = rewardItemList[i].gameObject; // iTween.MoveTo
			Vector2 itemEndPos = new Vector2(itemGameObject.transform.position.x - 0.15F, itemGameObject.transform.position.y);

			Hashtable rotateToData                                                                                                  = new Hashtable();    
			rotateToData.Add("rotation", new Vector3(0, 0, -(i * 10)));
			rotateToData.Add("easetype", iTween.EaseType.easeInOutCubic);
			rotateToData.Add("time", 0.3F);
			iTween.RotateTo(rewardItemGameObject, rotateToData);

			Hashtable moveToData                                                                                                    = new Hashtable();
			moveToData.Add("x", itemEndPos.x);
			moveToData.Add("y", itemEndPos.y);
			moveToData.Add("easetype", iTween.EaseType.easeInOutCubic);
			moveToData.Add("time", 0.3F - i * 0.01F);
			moveToData.Add("oncomplete", "OnCardReverseComplete");
			moveToData.Add("onCompleteTarget", gameObject);
			moveToData.Add("onstarttarget", gameObject);
			moveToData.Add("oncompleteparams", rewardItemList[i]);
			iTween.MoveTo(itemGameObject, moveToData);

			Hashtable scaleToData                                                                                                   = new Hashtable();    
			scaleToData.Add("scale", new Vector3(rewardItemGameObject.transform.localScale.x + 0.1F, rewardItemGameObject.transform.localScale.y + 0.1F, rewardItemGameObject.transform.localScale.z + 0.1F));
			scaleToData.Add("easetype", iTween.EaseType.easeInOutCubic);
			scaleToData.Add("time", 0.1F - i * 0.01F);
			iTween.ScaleTo(rewardItemGameObject, scaleToData);
		}
	}

	/// <summary>
	/// Returns the smallest original index among the remaining cards, which is the front card. It
	/// returns 0 when the list is empty.
	/// </summary>
	public int GetMinIndexFromPackItemsList() {
		int minIndex = 0;
		for (int i = 0; i < rewardItemList.Count; i++) {
			if(i == 0) {
				minIndex = rewardItemList[i].index;
			}
			if(rewardItemList[i].index < minIndex) {
				minIndex = rewardItemList[i].index;
			}
		}
		return minIndex;
	}

	public void OnCardReverseComplete(PackRewardItem packRewardItem) {
		// Only the front card gets the buttons or the already-have view. For example, after card 0
		// is removed, card 1 becomes the minimum.
		if(GetMinIndexFromPackItemsList() == packRewardItem.index && packRewardItem.rewardData.type.Equals(RewardManager.TYPE_CARD)) {
			if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(packRewardItem.curShopDogData.BirdId)) {
				if (DataManager.GetInstanse().GetDogsCountByID(packRewardItem.curShopDogData.BirdId) == 0) {
					packRewardItem.InvokeButtonsContainer(packRewardItem.curShopDogData);
				}
			} else {
				packRewardItem.ShowAlreadyHaveDogContainer();
			}
		}

		isCanClick = true;
	}

	public void AnimateCards() {
		// Card 0 stays centred. Each later card i shifts right by i*0.15, turns -(i*5) degrees and
		// shrinks by i*0.1. For example, card 3 moves +0.45, turns -15 degrees and shrinks by 0.3,
		// with a delay and duration of 0.13 s.
		for (int i = 1; i < rewardItemList.Count; i++) { 
		    GameObject rewardItemGameObject     = rewardItemList[i].gameObject; // iTween.RotateTo
			GameObject itemGameObject = rewardItemList[i].gameObject; // iTween.MoveTo
			Vector2 itemEndPos = new Vector2( itemGameObject.transform.position.x + ( ( i ) * 0.15f ), itemGameObject.transform.position.y );

			Hashtable rotateToData                                                                                                  = new Hashtable();    
			rotateToData.Add("rotation", new Vector3(0, 0, -(i * 5)));
			rotateToData.Add("easetype", iTween.EaseType.linear);
			rotateToData.Add("time", 0.3F);
			iTween.RotateTo(rewardItemGameObject, rotateToData);

			Hashtable moveToData                                                                                                    = new Hashtable();
			moveToData.Add("x", itemEndPos.x);
			moveToData.Add("y", itemEndPos.y);
			moveToData.Add("easetype", iTween.EaseType.linear);
			moveToData.Add("time", 0.1F + i * 0.01F);
			moveToData.Add("delay", 0.1F + i * 0.01F);
			iTween.MoveTo(itemGameObject, moveToData);

			Hashtable scaleToData                                                                                                   = new Hashtable();
			scaleToData.Add("scale", new Vector3(rewardItemGameObject.transform.localScale.x - (i*0.1F), rewardItemGameObject.transform.localScale.y - (i*0.1F), rewardItemGameObject.transform.localScale.z - (i*0.1F)));
			scaleToData.Add("easetype", iTween.EaseType.linear);
			scaleToData.Add("time", 0.1F + i * 0.01F);
			iTween.ScaleTo(rewardItemGameObject, scaleToData);
		}
	}

	public void ScaleUpFirstCard() {
		// Only index 0 is acted on, and nothing happens when the list is empty. The card grows by
		// 0.1 after a 0.15 s delay, and then its buttons are set up by the same rules
		// CreateRewardItem uses.
		for (int i = 0; i < rewardItemList.Count; i++) {
			if (i == 0) {
				GameObject gObj = rewardItemList[i].gameObject;

				Hashtable hash                                                                                                          = new Hashtable();
				hash.Add("scale", new Vector3(gObj.transform.localScale.x + 0.1F, gObj.transform.localScale.y + 0.1F, gObj.transform.localScale.z + 0.1F));
				hash.Add("easetype", iTween.EaseType.linear);
				hash.Add("time", 0.15F);
				hash.Add("delay", 0.15F);
				hash.Add("loopType", iTween.LoopType.none);
				iTween.ScaleTo(gObj, hash);

				if (rewardItemList[i].rewardData.type.Equals(RewardManager.TYPE_CARD)) {
					if (!DataManager.GetInstanse().userData.CheckIfPetIsUnlocked(rewardItemList[i].curShopDogData.BirdId)) {
						if (DataManager.GetInstanse().GetDogsCountByID(rewardItemList[i].curShopDogData.BirdId) == 0) {
							rewardItemList[i].ShowButtonsContainer();
						}
					} else {
						rewardItemList[i].ShowAlreadyHaveDogContainer();
					}
				}
			}
		}
	}
	public void ScaleDownFirstCard() {
		
		for (int i = 0; i < rewardItemList.Count; i++) {
			if (i == 0) {
				GameObject gObj = rewardItemList[i].gameObject;

				Hashtable hash                                                                                                          = new Hashtable();
				// Returns the front card to unit scale after a 0.4 s delay.
				hash.Add("scale", new Vector3(1f, 1f, 1f));
				hash.Add("easetype", iTween.EaseType.linear);
				hash.Add("time", 0.3F);
				hash.Add("delay", 0.4F);
				iTween.ScaleTo(gObj, hash);
			}
		}
	}
	

	public void InitChestImageLoad( string imgUrl, string path )
	{
		downloadImageChest = true;
		imgUrlChest   = imgUrl;
		pathChest     = path;
	}

	public void ImgDownloadCompleteChest( string path )
	{
		// Falls back to a UITexture on this object. If there is none, the method returns and the
		// tap button stays hidden.
		if (packTexture == null) {
			packTexture = GetComponent<UITexture>();
			if (packTexture == null) {
				return;
			}
		}
		// The texture is read from the loader's cache using the path that the completion callback
		// supplies.
		packTexture.mainTexture = DataLoader.getInstance().textures[ path ];
		PlayRectangleParticle ();
		ShowEffectAndOpenButton();
	}

	public void ShowEffectAndOpenButton() {
		tapToOpenBtn.gameObject.SetActive(true);
	}

	public void HideEffectAndOpenButton() {
		tapToOpenBtn.gameObject.SetActive(false);
	}

	public void RemoveRewardItem(PackRewardItem packRewardItem) {
		RemoveCardSound();

		// When the last card is removed, the dialog hides, and Hide destroys the card.
		if(rewardItemList.Count == 1) {
			Hide();
		}else{
			// The card is removed from the list before the reverse fan, so only the remaining
			// cards re-fan and the front index is computed from them.
			rewardItemList.Remove(packRewardItem);
			AnimateToTopBeforePackItemDestroy(packRewardItem);
			AnimateCardsReverse(packRewardItem);
			rewardDataList.Remove(packRewardItem.rewardData);
		}
	}

	public void AnimateToTopBeforePackItemDestroy(PackRewardItem packRewardItem) {
		Hashtable hash                                                                                                          = new Hashtable();
		// The card flies to world point (30, 100) over 0.8 s and is destroyed on arrival.
		hash.Add("x", 30);
		hash.Add("y", 100);
		hash.Add("easetype", iTween.EaseType.easeInOutCubic);
		hash.Add("time", 0.8F);
		hash.Add("oncomplete", "OnCardToTopComplete");
		hash.Add("onCompleteTarget", gameObject);
		hash.Add("onstarttarget", gameObject);
		hash.Add("oncompleteparams", packRewardItem);
		iTween.MoveTo(packRewardItem.gameObject, hash);
	}

	public void OnCardToTopComplete(PackRewardItem packRewardItem) {
		NGUITools.Destroy(packRewardItem.gameObject);
	}

	public void RemoveCardSound()
	{
		// The audio source is cached on the dialog's own field, whereas CardOpenSound caches it on
		// the game scene.
		if(clickSoundSource == null ) {
			clickSoundSource = Camera.main.GetComponent( typeof(AudioSource) ) as AudioSource;
		}

		SoundManager.getInstance().playSound( SoundManager.ROOM_TRANSITION_SOUND, clickSoundSource, false );
	}

	public void ResetGridPosition() {
		gridPanel.GetComponent<UIScrollView>().ResetPosition();
	}

	void Update() {
		if (downloadImageChest) {
			// Starts the queued load once. ImgDownloadCompleteChest runs when the download
			// finishes.
			AssetManager.GetInstance().LoadImage( imgUrlChest, pathChest, new AssetManager.DownloadCompleted( ImgDownloadCompleteChest ) );
			downloadImageChest = false;
		}

		// Escape rebuilds the cards from the current rewardDataList without checking
		// isCanOpenPack.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			ShowRewardsContainer();
		}
	}

	public override void Hide() {
		base.Hide();
		// Destroys the cards and drops the texture, so the next showing starts empty.
		ClearRewardView();
		packTexture.mainTexture = null;
	}
}
