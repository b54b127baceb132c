// Stand-in for NGUI's controls (UIButton, UIToggle, UISlider, UIInput): they keep their value and run their EventDelegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	public Color defaultColor = Color.white;
	public Color hover = Color.white;
	public Color pressed = Color.white;
	public Color disabledColor = Color.gray;
	public string pressedSprite;

	string mNormalSprite;

	// the button's own sprite shows the normal sprite
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite>();
			if (sprite != null && !string.IsNullOrEmpty(value)) sprite.spriteName = value;
		}
	}

	// a click reaches every component by message, so a switched-off button ignores it here
	void OnClick()
	{
		if (enabled && gameObject.activeInHierarchy) EventDelegate.Execute(onClick);
	}
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> live = new List<UIToggle>();

	public int group;
	public bool startsActive;
	public bool optionCanBeNone;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool isOn;
	bool begun;

	// before Start a value only sets the starting state; in a group, an option that is on turns off only when optionCanBeNone
	public bool value
	{
		get { return begun ? isOn : startsActive; }
		set
		{
			if (!begun) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable() { if (!live.Contains(this)) live.Add(this); }
	void OnDisable() { live.Remove(this); }

	void Start()
	{
		begun = true;
		isOn = !startsActive;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state)
	{
		if (isOn == state) return;
		isOn = state;
		if (state && group != 0)
			foreach (UIToggle t in live.ToArray())
				if (t != this && t && t.group == group) t.Set(false);
		EventDelegate.Execute(onChange);
	}
}

public class UISlider : MonoBehaviour
{
	float mValue = 1f;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	// 0..1; a change runs onChange
	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UIInput : MonoBehaviour
{
	string mValue = "";

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public bool hideInput;
	public bool isSelected { get; set; }

	// the typed text; a change runs onChange
	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			EventDelegate.Execute(onChange);
		}
	}
}
