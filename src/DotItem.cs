/*
 * Holds the toggle of one dot indicator, assigned in the inspector.
 */
using DG.Tweening;
using UnityEngine;

public class DotItem : MonoBehaviour
{
    public UIToggle dotToggleBtn;
}
