/*
 * A full-screen ad dialog that shows the ad's image over the scene, blocks input to everything
 * else while open, and opens the ad's link on demand. The first Show queues the image download,
 * and its callback builds the sprite, scales it and adds its click collider; later Shows reuse
 * that setup. While the dialog is open, the UI root is hidden and every enabled BoxCollider or
 * BoxCollider2D in the scene is switched off and remembered. Hide only flags the close, and Update
 * carries it out by restoring those colliders and the UI root.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using util;

public class AdDialogScript : MonoBehaviour {
    
    public BoxCollider closeBtnCollider;
    private bool isReady = false;
    private Vector2 imageSize;
    public SpriteRenderer imageRenderer;
    private AdData data;
    private GameObject uiRoot;
    
    public static AdDialogScript instance;
    private AdIconScript adIcon;
    public bool IsOpen { get; set; }
    
    private bool isFirstTime = true;
    
    private IList<GameObject> objects = new List<GameObject>(); 
    
    
    void Start() {
        adIcon = AdManager.GetInstance().adIcon;
        // Places the close button at the top-right screen corner, pulled in by half its collider
        // size (scaled by its x scale) so that it sits fully on screen; the next line forces z to
        // 0.
        closeBtnCollider.gameObject.transform.position = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)) - closeBtnCollider.size * closeBtnCollider.gameObject.transform.localScale.x / 2;
        closeBtnCollider.gameObject.transform.position = new Vector3(closeBtnCollider.gameObject.transform.position.x, closeBtnCollider.gameObject.transform.position.y, 0);
    }
    
    
    public void Show() {
        if(IsOpen) {
            return ;
        }
        // On the first Show, hiding the UI root and colliders happens in LoadImage's callback
        // after the download finishes; IsOpen is already true by then, so the callback does it.
        if(isFirstTime) {
            uiRoot = GameObject.Find("UI Root (2D)");
            Init(AdManager.GetInstance().adData);  
            isFirstTime = false;
        }
        else {
            uiRoot.SetActive(false);
            disableColliders();
            // disableColliders also switches off the close button, so it is turned back on here.
            closeBtnCollider.enabled = true;
        }
        IsOpen = true;
        gameObject.SetActive(IsOpen);
        
    }
    
    /// <summary>
    /// BoxCollider is checked first, and an object that has one is not checked for BoxCollider2D.
    /// Only colliders that were enabled are recorded, so enableColliders does not turn on any that
    /// were off before.
    /// </summary>
    void disableColliders() {
        BoxCollider collider;
        BoxCollider2D collider2D;
        foreach (GameObject obj in FindObjectsOfType<GameObject>()) {
            
            collider = obj.GetComponent<BoxCollider>();
            if (collider != null) {
                if (collider.enabled) {
                    objects.Add(obj);
                    collider.enabled = false;
                }
                continue;
            }
            collider2D = obj.GetComponent<BoxCollider2D>();
            if (collider2D != null) {
                if (collider2D.enabled) {
                    objects.Add(obj);
                    collider2D.enabled = false;
                }
            }
            
        }
    }
    
    void enableColliders() {
        BoxCollider collider;
        BoxCollider2D collider2D;
        GameObject gameObj;
        for(int i = 0; i < objects.Count; i++) {
            gameObj = objects[i];
            // Objects destroyed while the dialog was open compare equal to null in Unity and are
            // skipped.
            if (gameObj != null) {
                collider = gameObj.GetComponent<BoxCollider>();
                if (collider != null) {
                    if (!collider.enabled) {
                        collider.enabled = true;
                    }
                }
                else {
                    collider2D = gameObj.GetComponent<BoxCollider2D>();
                    if (collider2D != null) {
                        if (!collider2D.enabled) {
                            collider2D.enabled = true;
                        }
                    }
                }
            }
            
        }
        objects.Clear();
    }
    
    /// <summary>
    /// Closing is deferred to the next Update through isReady.
    /// </summary>
    public void Hide() {
        if (!IsOpen) {
            return;
        }
        isReady = true;
    }
    
    public void PlayNow() {
        AdManager.GetInstance().SetRewardTimer();
        
        if (Debug.isDebugBuild) {
            Debug.Log("playnow = " + this.data.actionUrl);
        }
        // Stores the ad id under AdManager.AD_APP_ID before leaving the app, then removes the icon
        // and closes the dialog.
        PlayerPrefs.SetString(AdManager.AD_APP_ID, this.data.id.ToString());
        Application.OpenURL(this.data.actionUrl);
        AdManager.GetInstance().DestroyAdIcon();
        Hide();
    }
        
    public void Init(AdData adData) {
        this.data = adData;
        LoadImage();
    }
    
    public void LoadImage() {
        
        APIManager.GetInstance().Download(this.data.imageUrl, AdConstants.SHOP_BACKGROUND_PATH, path=> {
            Texture2D texture = APIManager.GetInstance().textures[path];
            this.data.setImage(texture);
            
            imageRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));
            
            Vector2 size = Camera.main.ScreenToWorldPoint(new Vector2(Screen.width, Screen.height)) - Camera.main.ScreenToWorldPoint(Vector2.zero);
            
            // The scale makes the sprite, at Sprite.Create's default 100 pixels per unit, span
            // size in local units. For a screen 8 units wide and a 1600 px texture, 8 * 100 / 1600
            // = 0.5; the texture's native 16 units are halved to 8.
            imageRenderer.gameObject.transform.localScale = new Vector3(size.x * AdConstants.PIXEL_TO_UNIT / texture.width, size.y * AdConstants.PIXEL_TO_UNIT / texture.height, 1);
            if (IsOpen) {
                uiRoot.SetActive(false);
                disableColliders();
            }
            BoxCollider b;
            b = imageRenderer.gameObject.AddComponent<BoxCollider>();
            // The image collider leaves a margin of one close-button size on every side, divided
            // by the scale to get local units. With size.x 8, a close-button width of 0.5 and
            // scale 0.5, the width is (8 - 1) / 0.5 = 14.
            b.size = new Vector3((size.x - closeBtnCollider.size.x * 2) / imageRenderer.gameObject.transform.localScale.x, (size.y - closeBtnCollider.size.y * 2) / imageRenderer.gameObject.transform.localScale.y);
            
            
            closeBtnCollider.enabled = true;
        });
    }
    
    /// <summary>
    /// Carries out the close that Hide requested.
    /// </summary>
    public void Update() {
        if (isReady) {
            enableColliders();
            IsOpen = false;
            gameObject.SetActive(false);
            uiRoot.SetActive(true);
            isReady = false;
        }
    }
}
