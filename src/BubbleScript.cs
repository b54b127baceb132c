/*
 * Positions a bubble at a world point with its depth fixed at bubbleZ.
 */
using UnityEngine;

public class BubbleScript : MonoBehaviour {

    public static readonly float bubbleZ = 0.4f;

    public void SetBubblePosition(Vector3 pos)
    {
        pos.z = bubbleZ;
        this.transform.position = pos;
    }
}
