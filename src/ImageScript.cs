/*
 * When a press lands on this object's collider, OnMouseDown starts the ad's action through
 * adDialog.PlayNow.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ImageScript : MonoBehaviour
{
    public AdDialogScript adDialog;
    void Start()
    {
    }
    void OnMouseDown()
    {
        adDialog.PlayNow();
    }
}
