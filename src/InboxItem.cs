using UnityEngine;

/// <summary>
/// Holds the widgets and clan data for one inbox row. It has no logic of its own.
/// </summary>
public class InboxItem : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {

    }

    public UISprite clanImage;
    public UILabel userName;
    public UILabel message;

    public data.ClanData clanData;
}
