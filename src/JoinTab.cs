/*
 * Holds inspector references for a clan-join tab; its Start and Update methods do nothing.
 */
using UnityEngine;
using data;
using Random = UnityEngine.Random;

public class JoinTab : MonoBehaviour 
{
	public GameObject gridView;

	public GameObject clanItemPrefab;

	private UIGrid uiGrid;

	private ClanItem clanItem;

	public Camera uiCamera;

	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
}
