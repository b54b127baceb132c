/*
 * Groups animation actions into a tree in which a category's value is the highest value among its
 * children, so a parent can compare whole branches. The constructor links every child back to this
 * category and remembers the child flagged as default. UpdateValue recomputes scores from the
 * bottom up. UpdateCategoriesBack then walks down, giving each sub-category the best score it
 * competes against outside itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionCategory : IAction, IAnimAction
{
	public IList<IAnimAction> childActions;
	public AnimAction defaultAction;

	/// <summary>
	/// This is the highest value the category must beat: the larger of the max passed in and the
	/// values of its siblings, set by UpdateCategoriesBack.
	/// </summary>
	public float valueBack;
	public ActionCategory (string name, IList<IAnimAction> list)
	{
		this.actionName = name;
		this.childActions = list;
		if (childActions != null)
		{
			for(int i = 0; i < childActions.Count; i++)
			{
				childActions[i].parentAction = this;
				// If several children are flagged default, the last one in the list wins.
				if (childActions[i] is AnimAction && ((AnimAction)childActions[i]).isDefaultAction)
				{
					defaultAction = childActions[i] as AnimAction;
				}
			}
		}
	}

	#region IAction implementation

	public GameScene gameScene { get; set; }
	public DogAI dog { get; set; }

	public string actionName { get; set; }

	public int layerIndex { get; set; }

	public ActionCategory parentAction { get; set; }

    #endregion

    #region IAnimAction Impl

    public float value { get; set; }

    public void UpdateValue()
    {
        value = 0;
        for (int i = 0; i < childActions.Count; i++)
        {
            float val;
            if (childActions[i] is AnimAction)
            {
                AnimAction anim = childActions[i] as AnimAction;

                // An action that cannot run now counts as zero, so it never raises the category's
                // score.
                if (!anim.CanDo ())
				{
					val = 0;
				}
				else
                {
                    val = anim.value;
                }
            }
            else
            {
                ActionCategory category = childActions[i] as ActionCategory;
                category.UpdateValue();
                val = category.value;
            }
            if (val > value)
            {
                value = val;
            }
        }
    }

    public void UpdateCategoriesBack(float max = 0)
    {
        valueBack = max;
        for (int i = 0; i < childActions.Count; i++)
        {
            if (childActions[i] is AnimAction)
                continue;
            // Example: the max passed in is 0.5 and the sibling values are 0.3 and 0.8, so this
            // child category receives 0.8.
            float pValue = max;
            for (int j = 0; j < childActions.Count; j++)
            {
                if (i == j || (childActions[j] is AnimAction && !(childActions[j] as AnimAction).CanDo()))
                    continue;
                float v = childActions[j].value;
                if (v > pValue)
                    pValue = v;
            }
            (childActions[i] as ActionCategory).UpdateCategoriesBack(pValue);
        }
    }

    #endregion
}
