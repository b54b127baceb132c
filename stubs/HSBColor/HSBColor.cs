// Stand-in for the community HSBColor script: hue, saturation, brightness and alpha in 0..1, converted to and from Color.
using UnityEngine;

public struct HSBColor
{
	public float h, s, b, a;

	public HSBColor(float h, float s, float b, float a) { this.h = h; this.s = s; this.b = b; this.a = a; }

	public HSBColor(Color c)
	{
		float max = Mathf.Max(c.r, Mathf.Max(c.g, c.b));
		float d = max - Mathf.Min(c.r, Mathf.Min(c.g, c.b));
		b = max;
		s = max > 0f ? d / max : 0f;
		a = c.a;
		if (d <= 0f) h = 0f;
		else if (max == c.r) h = (c.g - c.b) / d;
		else if (max == c.g) h = (c.b - c.r) / d + 2f;
		else h = (c.r - c.g) / d + 4f;
		h /= 6f;
		if (h < 0f) h += 1f;
	}

	// hue wraps round, so -1/360 is read as 359/360
	public Color ToColor()
	{
		if (s <= 0f) return new Color(b, b, b, a);
		float h6 = (h - Mathf.Floor(h)) * 6f;
		int i = (int)h6 % 6;
		float f = h6 - (int)h6;
		float p = b * (1f - s), q = b * (1f - s * f), t = b * (1f - s * (1f - f));
		switch (i)
		{
			case 0: return new Color(b, t, p, a);
			case 1: return new Color(q, b, p, a);
			case 2: return new Color(p, b, t, a);
			case 3: return new Color(p, q, b, a);
			case 4: return new Color(t, p, b, a);
			default: return new Color(b, p, q, a);
		}
	}
}
