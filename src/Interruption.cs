/*
 * Interruption action carrying a list named canNotInterruptActions. When the dog data's
 * interruptionsList has an entry under this action's name, its values are copied in as strings and
 * the action's own name is appended.
 */
using System;
using System.Collections.Generic;

public class Interruption : GlobalAction
{
    public IList<string> canNotInterruptActions = new List<string>();
    public Interruption(DogAI dogAI, GameScene scene, String name, int layer)
        : base(dogAI, scene, name, layer)
    {
        if (dog.dogData.interruptionsList.Contains(actionName))
        {
            List<object> canNotInterrupts = (List<object>)dog.dogData.interruptionsList[actionName];
            for (int i = 0; i < canNotInterrupts.Count; i++)
            {
                canNotInterruptActions.Add(canNotInterrupts[i].ToString());
            }
            canNotInterruptActions.Add(actionName);
        }
    }
}
