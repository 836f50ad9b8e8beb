// Stand-in for the NGUI widget library: widgets, buttons and toggles hold their values; nothing is drawn.
// A click reaches a button or toggle as the message "OnClick", as NGUI's UI camera sends it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = new Color(1, 1, 1, 1);
	public float alpha { get { return color.a; } set { color.a = value; } }
	public int depth { get; set; }
	public int height { get; set; }
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; }
}

public class UITexture : UIWidget
{
	public Texture mainTexture { get; set; }
}

public class UIButton : MonoBehaviour
{
	public static UIButton current { get; private set; }
	public string normalSprite { get; set; }
	public List<Action> onClick = new List<Action>();

	void OnClick()
	{
		if (!enabled)
			return;
		current = this;
		foreach (Action handler in onClick)
			handler();
		current = null;
	}
}

public class UIToggle : MonoBehaviour
{
	public static UIToggle current { get; private set; }
	public bool value { get; set; }
	public List<Action> onChange = new List<Action>();

	void OnClick()
	{
		value = !value;
		current = this;
		foreach (Action handler in onChange)
			handler();
		current = null;
	}
}
