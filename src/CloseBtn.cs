/*
 * When a mouse or touch release lands on this object's collider, OnMouseUp closes the ad dialog
 * through adDialog.Hide.
 */
using UnityEngine;
public class CloseBtn : MonoBehaviour
{
    public AdDialogScript adDialog;
    void Start()
    {
    }
    void OnMouseUp()
    {
       adDialog.Hide();
    }
}
