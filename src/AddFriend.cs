/*
 * Unity component holding one button reference, with an empty Start callback.
 */
using UnityEngine;
using manager;
using data;

public class AddFriend : MonoBehaviour
{
    public UIButton addBtn;

    void Start()
    {
    }
}
