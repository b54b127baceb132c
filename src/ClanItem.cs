/*
 * Fills one clan row from a ClanData: the icon sprite (only when icon isn't null), the name, the
 * access text, the level, and a members label made from the member count and the configured
 * maximum.
 */
using UnityEngine;
using data;
using util;

public class ClanItem : MonoBehaviour {

	public UISprite clanImage;
	public UILabel clanName;
	public UILabel clanAccess;
	public UILabel clanMembersCount;
	public UILabel clanLevel;
	
	public ClanData clanData;

	void Start () {
		
	}
	
	public void InitClanItem(ClanData clanData) {
		this.clanData = clanData;
        if (clanData.icon != null)
        {
            clanImage.spriteName = clanData.icon;
        }
		clanName.text = clanData.name;
		clanAccess.text = clanData.getClanAccessability();
		// Example: 12 members with a configured maximum of 30 shows "12/30".
		clanMembersCount.text = clanData.getMembersDataList().Count.ToString() + "/" + DataManager.GetInstanse().userData.configData.maxMembersInClan.ToString();
		clanLevel.text = clanData.clanLevel.ToString();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
