/*
 * Counts a label from one integer to another over a number of seconds, then writes the final value
 * and removes itself. Set must run before the first Update.
 */
using UnityEngine;

public class TextUpdater : MonoBehaviour
{
	
	private UILabel _label;
	private int _initialValue;
	private int _finalValue;
	private string _format;
	private int _duration;
	private float timeElapsed;
	
	public void Set(UILabel label, int initialValue, int finalValue, int duration, string format = null)
	{
		_label = label;
		_initialValue = initialValue;
		_finalValue = finalValue;
		_duration = duration;
		_format = format;
		_label.text = _initialValue.ToString(_format);
	}
	
	void Update ()
	{
		timeElapsed += Time.deltaTime;
		if (timeElapsed > _duration)
		{
			_label.text = _finalValue.ToString(_format);
			Destroy(this);
			return;
		}
		// For example, from 0 to 100 over 2 seconds, 0.5 seconds in gives 25. The float is
		// formatted with the same format string.
		float changingValue = Mathf.Lerp(_initialValue, _finalValue, timeElapsed / _duration);
		_label.text = changingValue.ToString(_format);
	}
}
