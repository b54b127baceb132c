/*
 * Displays one breed-log entry as a selectable tile. Init stores the log data, decorates an elixir
 * badge when an elixir id is set, and loads the child's picture. Non-egg entries download a dog
 * image by parrotId and show it when the download callback fires. Eggs instead get the placeholder
 * texture after their child objects are destroyed. Clicking the toggle's button marks the tile
 * selected.
 */
using UnityEngine;
using System;
using data;
using loader;
using manager;
using util;

public class BreedLogItem : MonoBehaviour {

    private bool isSelected;
    public UITexture child;
    public GameObject elixirObj;
    public UISprite elixirColor;
    public UISprite elixirFg;
    public UISprite elixirBg;
    public UIToggle toggle;
    public BreedLogData logData;
    public ElixirData elixirData;
    public bool isEgg;
    private BirdProperties curProp;
    private Vector3 eggScale = new Vector3(1.5f, 1.5f, 1.5f);

    // Use this for initialization
    void Start () {
        EventDelegate.Add(toggle.GetComponent<UIButton>().onClick, Select);
    }

    public void Init(BreedLogData data, bool isEgg)
    {
        logData = data;
        this.isEgg = isEgg;

        // Ids of zero or below mean there is no elixir, so the badge is hidden.
        if (logData.elixirId <= 0)
        {
            elixirObj.SetActive(false);
        }
        else
        {
            elixirData = Util.GetElixirDataById(logData.elixirId);
            // Each badge sprite name is a prefix followed by the elixir's groupId; group 3, for
            // example, appends "3".
            elixirBg.spriteName = StringsConstants.elixir_bg_name + elixirData.groupId;
            elixirFg.spriteName = StringsConstants.elixir_fg_name + elixirData.groupId;
            elixirColor.spriteName = StringsConstants.elixir_color_name + elixirData.groupId;
            elixirColor.color = Util.GetElixirColor(elixirData.id);
        }
        LoadChild(isEgg);
    }

    public void Select()
    {
        if (isSelected) return;

        isSelected = true;
    }

    public void Deselect()
    {
        isSelected = false;
    }

    private void LoadChild(bool isEgg)
    {
        try
        {
            if (!isEgg)
            {
                AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog", logData.parrotId), Util.getLoadPathByType ("dog"), new AssetManager.DownloadCompleted(ImgDownloadComplete));
            }
            else
            {
                ShowNoImage(child);
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.StackTrace);
            throw ex;
        }
    }

    public void ImgDownloadComplete(string path)
    {
        // Returns early in case the texture was destroyed before the download finished.
        if (child == null)
        {
            return;
        }
        child.mainTexture = DataLoader.getInstance().textures[path];
    }

    public void ShowNoImage(UITexture texture)
    {
        ResetTexture(texture);
        texture.mainTexture = DataLoader.getInstance().noImage;
    }

    public void ResetTexture(UITexture texture)
    {
        // Removes every child object so that only the placeholder texture remains visible.
        while (texture.transform.childCount > 0)
        {
            NGUITools.Destroy(texture.transform.GetChild(0).gameObject);
        }
    }
    
}
