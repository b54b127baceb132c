/*
 * Shows one dog requirement of a quest: its level, a sprite named from the gene id, and one star
 * per rarity point. Init stores the requirement and runs both builders. The stars are cleared
 * before being rebuilt, so repeated calls do not add up.
 */
using UnityEngine;
using data;
using System;

public class NextQuestItem : MonoBehaviour
{

    public UISprite geneImage;
    public UILabel level;
    public UILabel levelText;
    public QuestData.QuestInputReqData dogData;

    public UIGrid starGrid;
    public GameObject starPrefab;

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Init(QuestData.QuestInputReqData data)
    {
        dogData = data;

        level.text = data.level.ToString();
        levelText.text = StringsConstants.LEVEL;

        SetGeneImage(data);

        CreateStarView(data);

    }

    public void SetGeneImage(QuestData.QuestInputReqData data)
    {
        // The sprite name comes from the gene id, e.g. gene 4 gives "gene_4".
        geneImage.spriteName = "gene_" + data.geneId;
    }

    public void CreateStarView(QuestData.QuestInputReqData data)
    {
        ClearStarView();

        // rarityId is the star count: rarity 3 adds three stars, and zero or less adds none.
        for (int i = 0; i < data.rarityId; i++)
        {
            CreateStarItem();
        }
    }

    public void CreateStarItem()
    {
        try
        {
            // Added at the prefab's own scale, then halved.
            GameObject startRow = NGUITools.AddChildOriginalScale(starGrid.gameObject, starPrefab);
            UISprite start = startRow.GetComponent<UISprite>();
            start.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log(e.Message);
            UnityEngine.Debug.Log(e.StackTrace);
            throw e;
        }
        starGrid.Reposition();
    }

    public void ClearStarView()
    {
        while (starGrid.transform.childCount > 0)
        {
            NGUITools.Destroy(starGrid.transform.GetChild(0).gameObject);
        }
    }

}
