/*
 * Sets limit to 1 before handing off to JumpableItem's Start.
 */
using item;
using UnityEngine;

public class SofaItem : JumpableItem
{
    public override void Start()
    {
        limit = 1;
        base.Start();
    }
}
