// Stand-in for the NGUI user interface library (2.x API): the widgets, holding what the scripts set and read; nothing is drawn.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>Base of everything NGUI draws; the scripts reach it for its alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
	public abstract float alpha { get; set; }
}

/// <summary>A drawn rectangle with a tint. Its alpha is the tint's alpha.</summary>
public class UIWidget : UIRect
{
	[SerializeField] Color mColor = Color.white;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	/// <summary>Tells the panel to rebuild the widget's geometry; nothing is drawn here, so nothing to rebuild.</summary>
	public void MarkAsChanged() { }

	/// <summary>Puts the widget on whole pixels: its position and size (the local scale) are rounded.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
		Vector3 scale = transform.localScale;
		transform.localScale = new Vector3(Mathf.Round(scale.x), Mathf.Round(scale.y), scale.z);
	}
}

/// <summary>A text widget.</summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";

	public string text { get { return mText; } set { mText = value ?? ""; } }
}

/// <summary>A widget showing one sprite of an atlas.</summary>
public class UISprite : UIWidget
{
	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
}

/// <summary>A texture sheet holding sprites; here it holds no art.</summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>Hands out the text of a key in the current language. As NGUI does, the starting language's file
/// (Resources/English.txt, beside the program) is read into a dictionary of `KEY = text` lines; a key with no
/// text comes back as itself.</summary>
public class Localization
{
	static Localization mInstance;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();

	public static Localization instance { get { return mInstance ?? (mInstance = new Localization()); } }

	Localization()
	{
		string path = Path.Combine(AppContext.BaseDirectory, "Resources", "English.txt");
		if (!File.Exists(path)) return;
		foreach (string line in File.ReadAllLines(path))
		{
			int eq = line.IndexOf('=');
			if (eq > 0) mDictionary[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
		}
	}

	public string Get(string key)
	{
		string text;
		return mDictionary.TryGetValue(key, out text) ? text : key;
	}
}
