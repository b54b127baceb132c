/*
 * Announces a finished breed and, when dismissed, spins the carousel of the nest given to Init.
 */
using UnityEngine;

public class BreedCompletedDialog : Dialog
{
	public UILabel title;
	public UILabel okLabel;
	public UIButton okBtn;

	private Nest curNest;
	
	private void Start()
	{
		title.text = StringsConstants.BREED_DONE;
		okLabel.text = StringsConstants.TAP_TO_SEE_REWARD;
		// Hide here binds to this class's Hide, so tapping OK also spins the nest's carousel.
		EventDelegate.Add(okBtn.onClick, Hide);
	}

	public override void InitDialogMode()
	{
		dialogModes.Add(MODE_TYPE_FORCE_SHOW);

	}
	
	public void Init(Nest nest)
	{
		curNest = nest;
	}

	public void Show()
	{
		base.Show();
	}
	
	public void Hide()
	{
		base.Hide();

		// Without Init there is no nest, and the dialog just hides.
		if (curNest != null) {
			curNest.SpinCarousel(); 		
		}
	
	}
	
	private void Update()
	{
		
	}
	
}
