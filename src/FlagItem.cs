/*
 * Flag button whose Init(3) stores imageId "3" and sets its normal sprite to "flag-3".
 */
using UnityEngine;

public class FlagItem : MonoBehaviour
{
    public UISprite image;

    public string imageId { get; set; }

    public void Init(int index)
    {
        imageId = index.ToString();
        GetComponent<UIButton>().normalSprite = "flag-" + imageId;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
