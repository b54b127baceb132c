/*
 * Pop-up shown for a collected dog, with its name, gene, rarity stars and the overall collection
 * progress. The fixed labels are set once in Start. Init fills the gene and name labels from
 * BirdData, then updates the progress bar, the gene icon and the single matching star container.
 * Like the daily reward dialog, it registers the queue-last and force-show modes.
 */
using System;
using manager;
using UnityEngine; 

public class DogCollectedDialog : Dialog
{
	/// <summary>
	/// Rarity ids matched in ShowStartByRarity, each with its own star container.
	/// </summary>
	private static readonly int RARITY_ONE = 1;
	private static readonly int RARITY_TWO = 2;
    private static readonly int RARITY_THREE = 3;
    private static readonly int RARITY_FOUR = 4;
    private static readonly int RARITY_FIVE = 5;

    public UILabel dogsCollectedLabel;
    public UILabel newLabel;
    public UILabel progressLabel;
    public UILabel geneLabel;
    public UILabel dogNameLabel;

	public UISprite geneImage;

    public UISlider progress;

	public GameObject mainContainer;
	public GameObject oneRarityContainer;
	public GameObject twoRarityContainer;
    public GameObject threeRarityContainer;
    public GameObject fourRarityContainer;
    public GameObject fiveRarityContainer;


    void Start()
    {
        this.dogsCollectedLabel.text = StringsConstants.DOGS_COLLECTED;
        this.newLabel.text = StringsConstants.NEW.ToUpper() + "!";
    }

    public override void InitDialogMode()
    {
        dialogModes.Add(MODE_TYPE_QUEUE_LAST);
        dialogModes.Add(MODE_TYPE_FORCE_SHOW);
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
    }

    public void Init(data.BirdData birdData)
    {        
        // The gene label gets the gene name and the name label gets the title.
        this.geneLabel.text = birdData.geneName;
        this.dogNameLabel.text = birdData.title.ToUpper();

        SetProgress();
        SetGeneImage(birdData);
        ShowStartByRarity(birdData);
    }

    public void ShowStartByRarity(data.BirdData birdData)
    {
        // All containers are hidden first so that only one shows; an id outside 1 to 5 leaves
        // every container hidden.
        HideStarsContainers();

        if (birdData.rarityID == RARITY_ONE) {
            ShowOneStarContainer();
        } else if (birdData.rarityID == RARITY_TWO) {
            ShowTwoStarContainer();
        } else if(birdData.rarityID == RARITY_THREE) {
            ShowThreeStarContainer();
        } else if(birdData.rarityID == RARITY_FOUR) {
            ShowFourStarContainer();
        } else if (birdData.rarityID == RARITY_FIVE) {
            ShowFiveStarContainer();
        }
    }

    public void ShowOneStarContainer()
    {
        this.oneRarityContainer.SetActive(true);
    }

    public void ShowTwoStarContainer()
    {
        this.twoRarityContainer.SetActive(true);
    }

    public void ShowThreeStarContainer()
    {
        this.threeRarityContainer.SetActive(true);
    }

    public void ShowFourStarContainer()
    {
        this.fourRarityContainer.SetActive(true);
    }

    public void ShowFiveStarContainer()
    {
        this.fiveRarityContainer.SetActive(true);
    }

    public void HideStarsContainers()
    {
        this.oneRarityContainer.SetActive(false);
        this.twoRarityContainer.SetActive(false);
        this.threeRarityContainer.SetActive(false);
        this.fourRarityContainer.SetActive(false);
        this.fiveRarityContainer.SetActive(false);
    }

    public void SetProgress()
    {
        // Counts unlocked and owned pets against every pet in the shop.
        int currentProgress = ShopDataManager.GetInstance().GetUnlockedAndOwnedPetsCount();
        int maxProgress = ShopDataManager.GetInstance().allShopBirds.Count;

        this.progressLabel.text = currentProgress + "/" + maxProgress;
        // The float cast keeps the fraction: 12 of 40 gives 0.3, where integer division would give
        // 0.
        this.progress.value = currentProgress / (float)maxProgress;
    }

    public void SetGeneImage(data.BirdData birdData)
    {
        // Uses the same "gene_" plus id sprite naming as the collection cards.
        this.geneImage.spriteName = "gene_" + birdData.geneId;
    }

    // Update is called once per frame
    void Update()
    {
        // Calls Dialog.Update, which is empty in the base class.
        base.Update();
    }
}
