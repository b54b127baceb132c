/*
 * A dialog that formats a countdown and narrows its background as the time gets shorter. Show only
 * opens the base dialog. Hide disposes claimTimer when isFirstTime is false and otherwise just
 * hides.
 */
using UnityEngine;
using data;
using item;
using manager;
using util;

public class ProducerItemDialog : Dialog {
	//Variables
	public UISprite background;
	public UISprite arrow;
	public UILabel timerLbl;
	
	private int defaultSize;
	private int delta;

	private Timer claimTimer;
	
	private bool isFirstTime = true;

	public ProducerItemDialog ()
	{

	}
	public void Show (item.ProducerItem item)
	{
		base.Show();
	}

	/// <summary>
	/// Splits seconds into hours, minutes and seconds. For example, 3725 gives "1h 2m 5s" at full
	/// width, 125 gives "2m 5s" at defaultSize - delta, 5 gives "5s" at defaultSize - 2*delta, and
	/// 0 gives an empty string.
	/// </summary>
	public string SecondsToFormattedTime (int time)
	{
		string timeStr;
		int seconds = time;
		int hours = seconds / 3600;
		seconds -= hours * 3600;
		int minutes = seconds / 60;
		seconds -= minutes * 60;
		
		timeStr = (hours + "h " + minutes + "m " + seconds + "s");
		
		if (hours == 0) {
			background.width = defaultSize - delta;
			timeStr = minutes + "m " + seconds + "s";
			if (minutes == 0) {
				background.width = defaultSize - 2 * delta;
				timeStr = seconds + "s";
				if (seconds == 0) {
					timeStr = string.Empty;
				}
			}
		}
		
		return timeStr;
	}

	
	public override void Hide ()
	{
		if (!isFirstTime) {
			claimTimer.Dispose(gameScene);
		}
		base.Hide();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
