/*
 * Fills a carousel card's text, sprites and star row from a CarouselCardData, then defers loading
 * the large dog image until the card is first sorted. SortCarouselCards does nothing before Init
 * has created the star list. On its first call after Init it asks AssetManager to load the image,
 * with ImgDownloadComplete as the callback.
 */
using System;
using System.Collections.Generic;
using data;
using DG.Tweening;
using manager;
using UnityEngine;
using util;
using UnityEngine.UI;
using TMPro;
using constants;

public class CarouselCard : MonoBehaviour
{
    public TextMeshPro title;
    public TextMeshPro nameText;
    public SpriteRenderer background;
    public SpriteRenderer dogImage;
    public SpriteRenderer geneImage;
    public GameObject starContainer;
    public SpriteRenderer blackCard;
    /// <summary>
    /// Star x offsets, spreading from the centre outward: 0, then ±0.4, then ±0.8.
    /// </summary>
    private static float[] starCoords = new float[] {0, 0.4f, -0.4f, 0.8f, -0.8f};
    private static float[] cardOpacities = new float[] {0, 0.2f, 0.4f, 0.6f, 1, 0.6f};
    
    public bool isTheOne = false;
    public CarouselCardData carouselCardData;
    private Texture2D dogTexture;
    private bool downloadImage = false;

    private List<SpriteRenderer> stars;
    

    public void Init(CarouselCardData carouselCardData) {
        this.carouselCardData = carouselCardData;
        this.title.SetText(carouselCardData.title);
        this.nameText.SetText(carouselCardData.specieName);
        this.background.sprite = AssetManager.GetInstance().CarouselResources["background_" + carouselCardData.rarity];
        this.geneImage.sprite = AssetManager.GetInstance().CarouselResources["color_gene_" + carouselCardData.geneId];
        this.blackCard.sprite = Resources.Load<Sprite>("CarouselAtlas/black_card");

        // Even rarities move the star container to x = -35, keeping its y.
        if (this.carouselCardData.rarity % 2 == 0) {
            this.starContainer.transform.localPosition = new Vector3(-35, this.starContainer.transform.localPosition.y, 0);
        }

        this.stars = new List<SpriteRenderer>();
        int i = 0;
        // Children are activated and placed in order until the count reaches rarity; rarity 3
        // gives stars at 0, 0.4 and -0.4 and leaves later children untouched.
        foreach (Transform child in this.starContainer.transform) {
            stars.Add(child.GetComponent<SpriteRenderer>());
            child.gameObject.SetActive(true);
            child.localPosition = new Vector3(starCoords[i++], child.localPosition.y, 0);

            if (this.stars.Count == this.carouselCardData.rarity) {
                break;
            }
        }
        // The image download waits for SortCarouselCards and runs once per Init.
        this.downloadImage = true;
        this.blackCard.gameObject.SetActive(false);
    }

    public void ImgDownloadComplete(String path) {
        // Any exception while reading the cached texture or building the sprite is logged, not
        // rethrown.
        try {
            this.dogTexture = loader.DataLoader.getInstance().textures[path];
            this.dogImage.sprite = Sprite.Create(dogTexture, new Rect(0.0f, 0.0f, dogTexture.width, dogTexture.height), new Vector2(0.5f, 0.5f));
            this.dogImage.transform.localScale = new Vector2(45, 45);
            this.dogImage.transform.position.Set(-7f, 0f, 0f);
        } catch(Exception e) {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
        }
    }

    public void SortCarouselCards() {
        if (this.stars != null) {
            // Order is one minus the world z truncated to int; z = 3.7 gives -3 + 1 = -2. The
            // background sits one lower so the other sprites draw over it.
            int sortOrder = -(int)(this.transform.position.z * 1) + 1;
            this.title.sortingOrder = sortOrder;
            this.nameText.sortingOrder = sortOrder;
            this.background.sortingOrder = sortOrder - 1;
            this.dogImage.sortingOrder = sortOrder;
            this.geneImage.sortingOrder = sortOrder;
            this.blackCard.sortingOrder = sortOrder;

            foreach (SpriteRenderer star in this.stars) {
                star.sortingOrder = sortOrder;
            }
            if (this.downloadImage) {
                AssetManager.GetInstance().LoadImage(Util.getLoadUrlByType("dog_big", this.carouselCardData.dogId + ""), Util.getLoadPathByType("dog_big"), ImgDownloadComplete);
                // Cleared right after the request so repeated sorting does not reload the image.
                this.downloadImage = false;
            }
        }
    }
}
