/*
 * Sets limit to 2 before base.Start runs, so base.Start sees that value.
 */
using UnityEngine;
using util;
using DG.Tweening;

public class BedItem : JumpableItem
{

    public BedItem()
    {
    }

    public override void Start()
    {
        limit = 2;
        base.Start();
    }
}
