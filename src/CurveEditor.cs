/*
 * Holds two AnimationCurve fields for editing in the Unity Inspector.
 */
using UnityEngine;

public class CurveEditor : MonoBehaviour
{
    public AnimationCurve customCurve;
    public AnimationCurve customCurveTest;
}
