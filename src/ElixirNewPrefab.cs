/*
 * Shows an elixir group's sprite: SetSprite(2) sets "questionElixir2" and stores 2 as groupId.
 */
using UnityEngine;

public class ElixirNewPrefab : MonoBehaviour
{
    public UISprite bg;
    public UISprite selector;
    public int groupId;

    public static readonly string bgName = "questionElixir";

    public void SetSprite(int groupId)
    {
        bg.spriteName = bgName + groupId;
        this.groupId = groupId;
    }
}
