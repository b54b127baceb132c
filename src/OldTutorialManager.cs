/*
 * Holds a fixed list of tutorial entries for levels 1 to 10 and returns the entry that matches the
 * user's current level. ShowTutorial only records in PreferenceManager that the old tutorial has
 * been passed. The single instance is built through the private constructor, which fills the list.
 * ClearInstance drops that instance, so the next GetInstanse call builds a fresh one.
 */
using UnityEngine;
using System.Collections.Generic;
using data;
using manager;

public class OldTutorialManager : MonoBehaviour
{
	public Texture2D[] slides = new Texture2D[ 5 ];
	private Vector2 touchDelta = new Vector2();
	private int currentSlide;
	private int RIGHT_CONST = 5;
	private int LEFT_CONST = -5;
	private IList<OldTutorialData> tutorialList = new List<OldTutorialData>();
	private static OldTutorialManager instanse = null;

	private OldTutorialManager()
	{
		InitData();
	}
	
	public static OldTutorialManager GetInstanse()
	{
		if (instanse == null) 
		{
			instanse = new OldTutorialManager();
		}
		
		return instanse;
	}

    public void InitData()
    {
        // Produces ten entries with ids 0 to 9 and levels one higher; for example, id 2 gets level
        // 3 and the description "tutorial for level3".
        for (int i = 0; i < 10; i++)
        {
            OldTutorialData data = new OldTutorialData();
            data.id = i;
            data.level = i + 1;
            data.description = "tutorial for level" + data.level;
            tutorialList.Add(data);
        }
    }

	public static void ClearInstance()
	{
		instanse = null;
	}

	private void Start()
	{
	}

	public void HideTutorial()
	{
	}

	public void ShowTutorial()
	{
		// The flag is written only when it is not already set, so repeated calls leave preferences
		// untouched.
		if ( !manager.PreferenceManager.getInstance().IsOldTutorialPassed() )
		{
			manager.PreferenceManager.getInstance().SetOldTutorialPassed( true );
		}
	}

	public OldTutorialData GetTutorialDesc()
	{
		OldTutorialData desc = null;
		// Returns the first entry whose level equals the user's level, or null when the level is
		// outside 1 to 10.
		for(int i = 0; i < tutorialList.Count;i++)
		{
			if(DataManager.GetInstanse().userData.level == tutorialList[i].level)
			{
				desc = tutorialList[i];
				break;
			}
		}
		return desc;
	}

	private void Update()
	{
	}
}
