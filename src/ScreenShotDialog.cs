/*
 * Shows a photo texture with an OK button; Start binds the button to Hide, and the two setters
 * fill the label and the photo.
 */
using UnityEngine;

public class ScreenShotDialog : Dialog {
  public UILabel okLabel;
  public UIButton okButton;
  public UISprite background;
  public UITexture photo;

  public ScreenShotDialog() {

  }

  void Start(){
    gameScene = GameScene.instance;
    EventDelegate.Add(okButton.onClick, Hide);
  }

  public void setOkLabelText(string text){
    okLabel.text = text;
  }
  public void setSprite(Texture2D texture){
    photo.mainTexture = texture;
  }
}
