/*
 * Explains egg types. Each of five handlers writes a fixed description and swaps the preview
 * texture, loaded by name from Resources under Graphic/Mainview. Show always starts on the first
 * egg's text and image.
 */
using UnityEngine;

public class EggTypesDialog : Dialog
{
    public UILabel desc;
    public UITexture child;
    public UIToggle egg1;
    public UIToggle egg2;
    public UIToggle egg3;
    public UIToggle egg4;
    public UIToggle egg5;

    public override void Show()
    {
        base.Show();
        Egg1Handler();

    }

    public void Hide()
    {
        base.Hide();
    }

    public void Egg1Handler()
    {
        desc.text = "Dog will look identhical to the one of the parents";
        LoadChildImage("bird_male");
    }
    public void Egg2Handler()
    {
        desc.text = "Dog will inherit colors from both parents";
        LoadChildImage("bird_yellow");

    }
    public void Egg3Handler()
    {
        desc.text = "Dog will inherit mixed colors of the parents";
        LoadChildImage("bird_blue");

    }
    public void Egg4Handler()
    {
        desc.text = "Dog will have exotic colors unrelated to it's parents";
        LoadChildImage("bird_violet");

    }
    public void Egg5Handler()
    {
        desc.text = "COMING SOON!";
        LoadChildImage("question_mark");

    }

    /// <summary>
    /// The preview is reset first; if no texture exists under that name, the cast yields null and
    /// the preview stays empty.
    /// </summary>
    public void LoadChildImage(string childName)
    {
        ResetTexture(child);
        child.mainTexture = Resources.Load("Graphic/Mainview/" + childName) as Texture;
    }

    /// <summary>
    /// Besides clearing the texture, every child of its GameObject is destroyed, so nothing
    /// attached earlier remains over the new image.
    /// </summary>
    public void ResetTexture(UITexture texture)
    {
        texture.mainTexture = null;
        while (texture.transform.childCount > 0)
        {
            NGUITools.Destroy(texture.transform.GetChild(0).gameObject);
        }
    }

}
