/*
 * Switches a toggle's look by showing one of two sprite objects: pressed when selected, normal
 * when deselected.
 */
using UnityEngine;

public class ClanToggles : MonoBehaviour
{
    public GameObject normalSprite;
    public GameObject pressedSprite;
    public UILabel label;
    
    public void Select()
    {
        normalSprite.SetActive(false);
        pressedSprite.SetActive(true);
    }

    public void Deselect()
    {
        pressedSprite.SetActive(false);
        normalSprite.SetActive(true);
    }
}
