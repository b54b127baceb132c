/*
 * Announces a finished quest. Start fills fixed labels and wires the OK button to Hide, and
 * InitQuestName shows the quest title with a daily or regular quest icon.
 */
using manager;
using util;

public class QuestCompleteDialog : Dialog
{
	public UILabel title;
	public UILabel okLabel;
	public UILabel questTitle;
	public UIButton okBtn;
	public UISprite questIcon;

	private static readonly string DAILY_QUEST_ICON_NAME = "dailyQuestIcon";
	private static readonly string QUEST_ICON_NAME = "questCompleteIcon";

	void Start()
	{
		title.text = StringsConstants.QUEST_COMPLETED_NEW_LINE;
		okLabel.text = StringsConstants.TAP_TO_SEE_REWARD;
		EventDelegate.Add (okBtn.onClick, new EventDelegate.Callback (Hide));
	}

	public override void InitDialogMode () 
	{
		dialogModes.Add(MODE_TYPE_QUEUE_LAST);
	}

	/// <summary>
	/// Only isDailyQuest picks the icon sprite; the quest data supplies just the title.
	/// </summary>
	public void InitQuestName(data.QuestData questData, bool isDailyQuest)
	{
		questTitle.text = questData.Title;
		if (isDailyQuest) {
			questIcon.spriteName = DAILY_QUEST_ICON_NAME;
		} else {
			questIcon.spriteName = QUEST_ICON_NAME;
		}
	}

	void Update () 
	{

	}
}
