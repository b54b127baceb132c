/*
 * Fills a UISlider through fixed stages: 0.2, 0.9 and 1.0, lasting 2, 1 and 1 seconds. Start sets
 * curStep to -1, so nothing moves until the first changeStep call. Each call moves to the next
 * stage, and Update then fills toward that stage's end at a steady rate. changeSliderValue lets a
 * caller add a fraction of the current stage instead.
 */
using UnityEngine;

public class ProgressBar : MonoBehaviour {
	public float[] steps
	{
		get;
		set;
	}
	
	public float[] stepTimes
	{
		get;
		set;
	}
	
	private float stepStart = 0;
	private float stepEnd = 0;
	private int curStep = 0;
	
	public bool startLoading
	{
		get;
		set;
	}
	
	private bool canSlide;
	private float stepProgressLength;
	
	private UISlider slider;
	// Use this for initialization
	void Start () {
		slider = this.gameObject.GetComponent<UISlider>();
		slider.value = 0;
		// Assigned in Start, so any steps or stepTimes set before Start are replaced.
		steps = new float [] {0.2f, 0.9f, 1.0f};
		stepTimes = new float [] {2f, 1f, 1f};
		curStep = -1;
		stepStart = 0;
		stepEnd = 0;
		stepProgressLength = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (curStep >= 0 && slider.value <= stepEnd && canSlide)
		{
			float passTime = Time.deltaTime;
			float stepTime = stepTimes[curStep];
			// The rate is the stage span divided by its time. Stage 0 covers 0.2 in 2 s, or 0.1
			// per second, which is about 0.0017 per frame at 60 fps. The step below keeps the
			// value from passing stepEnd.
			float increaseValue = passTime * (stepEnd - stepStart) / stepTime;
			
			if (slider.value + increaseValue > stepEnd)
				increaseValue = stepEnd - slider.value;
			
			slider.value += increaseValue;
		}
	}
	
	/// <summary>
	/// Snaps the slider to the end of the previous stage, then targets the next one; after the last
	/// stage it does nothing. Passing false stops Update, so the value changes only through
	/// changeSliderValue.
	/// </summary>
	public void changeStep (bool canMoveSlider = true)
	{
		if (curStep + 1 < steps.Length)
		{
			slider.value = stepEnd;
			curStep ++;
			stepStart = stepEnd;
			stepEnd = steps[curStep];
			// Equals stepEnd - stepStart because of the snap. For stage 1 that is 0.7, so
			// changeSliderValue(0.5) adds 0.35.
			stepProgressLength = stepEnd - slider.value;
			canSlide = canMoveSlider;
		}
	}
	
	public void changeSliderValue(float percentage)
	{
		slider.value += percentage * stepProgressLength;
	}
}
