/*
 * Drives a general confirm dialog. Callers set the title, description and button captions through
 * the setters, and the cancel button can be styled red or green. Reset removes the click handlers
 * from both OK and cancel, restores the red cancel look and mirrors OK against cancel, so callers
 * add their handlers again after each Reset.
 */
using UnityEngine;

public class AlertDialog : Dialog {
	public UILabel title;
	public UILabel description;
	public UILabel okLabel;
	public UILabel cancelLabel;
	public UIButton okButton;
	public UIButton cancelButton;
	public UIButton closeButton;


	private static readonly string btnred = "btn_red";
	private static readonly string btnGreen = "btn_green";
	private Color redLabelEffectColor = new Color32(92,12,18,255);
	private Color greenLabelEffectColor = new Color32(12,92,24,255);

	/// <summary>
	/// Registers three base Dialog modes: force show, queue first and queue last.
	/// </summary>
	public override void InitDialogMode () {
		this.dialogModes.Add(Dialog.MODE_TYPE_FORCE_SHOW);
		this.dialogModes.Add(Dialog.MODE_TYPE_QUEUE_FIRST);
		this.dialogModes.Add(Dialog.MODE_TYPE_QUEUE_LAST);
	}

	// Use this for initialization
	void Start () {
		this.gameScene = GameScene.instance;
	}

	public void setTitle(string text) {
		this.title.text = text;
	}
	
	public void setDescription(string text) {
		this.description.text = text;
	}
	
	public void setOkLabelText(string text) {
		this.okLabel.text = text;
	}
	
	public void setCancelLabelText(string text) {
		this.cancelLabel.text = text;
	}

	public void Reset(){
		this.okButton.onClick.Clear ();
		this.cancelButton.onClick.Clear ();
		this.ChangeToPassiveCancel ();
		// OK takes the negated x of cancel and keeps its own y; e.g. cancel at x=120 puts OK at
		// x=-120.
		this.okButton.transform.localPosition = new Vector2 (-this.cancelButton.transform.localPosition.x, this.okButton.transform.localPosition.y);
	}

	public void ChangeToPassiveCancel(){
		this.cancelButton.normalSprite = btnred;
		// Both cancel styles use the same shadow offset of (1, 3) and differ only in sprite and
		// shadow color.
		this.cancelLabel.effectStyle = UILabel.Effect.Shadow;
		this.cancelLabel.effectColor = redLabelEffectColor;
		this.cancelLabel.effectDistance = new Vector2 (1, 3);
	}
	
	public void ChangeToGreenCancel(){
		this.cancelButton.normalSprite = btnGreen;
		this.cancelLabel.effectStyle = UILabel.Effect.Shadow;
		this.cancelLabel.effectColor = greenLabelEffectColor;
		this.cancelLabel.effectDistance = new Vector2 (1, 3);
	}

	public override void Hide () {
		base.Hide ();
	}
}
