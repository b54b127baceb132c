/*
 * Shows an elixir claim screen. InitElixirClaim finds the elixir's data by ID and picks the
 * background, foreground and middle sprites by appending its group ID to base names. The middle is
 * tinted by elixir ID and the title formatted with the elixir's name.
 */
using UnityEngine;
using util;
using data;
using manager;

public class ElixirClaimDialog : Dialog
{
    public UISprite elixirBg;
    public UISprite elixirBgMiddle;
    public UISprite elixirBF;
    public UISprite specialElixirImage;
    public UILabel title;
    private int lightningId = 20;
    private int fireId = 10;
    private int frozenId = 9;
    private static readonly string specialElixirName = "specialElixir-";
    void Start()
    {

    }

    public void InitElixirClaim(int elixirId)
    {
        ElixirData elixirData = Util.GetElixirDataById(elixirId);
        elixirBg.spriteName = StringsConstants.elixir_bg_name + elixirData.groupId;
        elixirBF.spriteName = StringsConstants.elixir_fg_name + elixirData.groupId;
        elixirBgMiddle.spriteName = StringsConstants.elixir_color_name + elixirData.groupId;
        elixirBgMiddle.color = Util.GetElixirColor(elixirData.id);
        title.text = string.Format(StringsConstants.CONGRATS_ELXIR, Util.GetElixirNameById(elixirData.id));
    }

    /// <summary>
    /// IDs equal to frozenId, lightningId or fireId hide elixirBg and show a dedicated sprite named
    /// by ID, e.g. fireId 10 gives "specialElixir-10". Any other ID shows elixirBg again and hides
    /// that sprite.
    /// </summary>
    public void SetSpecialElixirImage(ElixirData elixirData)
    {
        if (elixirData.id == frozenId || elixirData.id == lightningId || elixirData.id == fireId)
        {
           elixirBg.gameObject.SetActive(false);
           specialElixirImage.gameObject.SetActive(true);
           specialElixirImage.spriteName = specialElixirName + elixirData.id.ToString();
        }else{
           elixirBg.gameObject.SetActive(true);
           specialElixirImage.gameObject.SetActive(false);
        }
    }

    public override void Show()
    {
        base.Show();
    }

    void Update()
    {

    }
}
