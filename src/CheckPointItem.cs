using UnityEngine;

/// <summary>
/// Holds only the index of a checkpoint; it has no behavior.
/// </summary>
public class CheckPointItem : MonoBehaviour {

    public int pointIndex;

    public CheckPointItem()
    {
    }

	void Start()
    {

    }

	// Update is called once per frame
	void Update()
    {

    }

}
