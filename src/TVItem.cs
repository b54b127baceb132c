/*
 * Shows the TV as on by tinting its material magenta and as off by restoring the colour read at
 * Start; the on state lives in the inherited on flag.
 */
using UnityEngine;

public class TVItem : WatchableItem
{
    private Color defaultColor;
    public override void Start()
    {
        base.Start();
        defaultColor = GetComponent<MeshRenderer>().material.color;
    }
    
    public override void TurnWatchableItemOn()
    {
        on = true;
        
        GetComponent<MeshRenderer>().material.color = Color.magenta;
    }

    public override void TurnWatchableItemOff()
    {
        // Turning off is refused while any watch point is force-busy; otherwise the watch points
        // are reset to defaults.
        var turnOff = false;
        for (int i = 0; i < watchPoints.Count; i++)
        {
            if (watchPoints[i].IsForceBusy())
            {
                turnOff = watchPoints[i].IsForceBusy();
            }
        }

        if (turnOff) return;
        on = false;
        GetComponent<MeshRenderer>().material.color = defaultColor;
        
        SetWatchPointsToDefaults();
    }

    public override bool IsWatchableItemOn()
    {
        return on;
    }
}
