using manager;
using UnityEngine;

public class CarouselColliderScript: MonoBehaviour 
{

    public static CarouselColliderScript instance;
    public Carousel.InertialMotor inertialMotor;

    public CarouselCard currentCard;

    // Start is called before the first frame update
    void Start()
    {
        // The most recently started instance becomes the static one.
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void HideCarousel() {
        // Destroy is deferred to the end of the frame, so the cards still exist during Reset.
        foreach (Transform child in inertialMotor.transform) {
            GameObject.Destroy(child.gameObject);
        }
        inertialMotor.Reset();
        GameScene.instance.carouselDialog.Hide();
    }
}
