/*
 * Downloads an ad's icon and turns the icon component into a sized, positioned, clickable sprite.
 * The work happens in the DownLoadAdIcon callback, which the Download coroutine calls on the main
 * thread. It ends by setting ready, which enables clicks and the auto-show check in AdIconScript.
 */
using UnityEngine;
using util;

public class AdImagesDataLoader {
    
    private static AdImagesDataLoader instance;
    
    private AdImagesDataLoader() {
    }
    
    public static AdImagesDataLoader GetInstance() {
        if (instance == null) {
            instance = new AdImagesDataLoader();
        }
        return instance;
    }
    
    
    public delegate void DownloadCompleted(string path);

    public void getAdIconsAndImages(AdData adData, bool isDynamic) {
        if (Debug.isDebugBuild) {
            Debug.Log("getadiconsandimages");
        }
        APIManager.GetInstance().DownLoadAdIcon(adData.iconUrl, path => {
            if (Debug.isDebugBuild) {
                Debug.Log("download ad icon complete");
            }
            AdIconScript component = AdManager.GetInstance().adIcon;
            component.adTexture = APIManager.GetInstance().textures[path];
            component.GetComponent<SpriteRenderer>().sprite= Sprite.Create(component.adTexture, new Rect(0, 0, component.adTexture.width, component.adTexture.height), new Vector2(0.5f,0.5f));
            
            BoxCollider col = component.gameObject.GetComponent<BoxCollider>();
            
            // The icon is 0.64 by 0.64 world units at camera size 3 and grows with the camera, so
            // size 6 gives 1.28 units, which is 128 px at a PIXEL_TO_UNIT of 100.
            Vector3 adIconSize = new Vector2(0.64f, 0.64f) * (Camera.main.orthographicSize) / AdIconScript.DEFAULT_CAMERA_SIZE;
            
            Vector2 adIconPixelSize = (Vector2)adIconSize * AdConstants.PIXEL_TO_UNIT;
            
            // The scale fits the texture to that pixel size at 100 pixels per unit, so a 256 px
            // texture gets 128 / 256 = 0.5.
            component.gameObject.transform.localScale = new Vector3(adIconPixelSize.x/component.adTexture.width, adIconPixelSize.y/component.adTexture.height, 1);
            
            Vector2 adIconScreenSize = Camera.main.WorldToScreenPoint(adIconSize) - Camera.main.WorldToScreenPoint(Vector2.zero);
            
            // The icon sits 3/5 of its screen width in from the left edge and one icon height
            // above mid-screen, converted back to world space, after which z is set to 0.
            component.transform.position = Util.GetWorldPositionOnPlane(new Vector3(adIconScreenSize.x * 3f / 5f, Screen.height/2 + adIconScreenSize.y), 0.0f);
            component.transform.position = new Vector3(component.transform.position.x, component.transform.position.y, 0);
            float width = component.adTexture.width;
            float height = component.adTexture.height;
            
            // The collider is sized in local units from the texture, so after the scale above it
            // matches the sprite as shown.
            col.size = new Vector3(width/AdConstants.PIXEL_TO_UNIT, height/AdConstants.PIXEL_TO_UNIT);
            
            adData.setIcon(AdManager.GetInstance().adIcon.adTexture);
            component.ready = true;
        });
    }
}
