// Stand-in for NGUI's Localization (languages are TextAssets of "key = value" lines) and UILocalize.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The instance getter finds the scene's Localization or creates one, and Awake destroys the
/// GameObject of a second one. Init takes the saved or starting language, else the first asset's
/// name. UILocalize fetches its label's text through Get at Start, on re-enable and on OnLocalize,
/// and keys on the label text when no key is set.
/// </summary>
public class Localization : MonoBehaviour
{
	static Localization mInstance;

	public string startingLanguage = "English";
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	// The scene's Localization, or a new one kept across scenes.
	public static Localization instance
	{
		get
		{
			if (mInstance == null) mInstance = (Localization)FindObjectOfType(typeof(Localization));
			if (mInstance == null)
			{
				GameObject go = new GameObject("_Localization");
				DontDestroyOnLoad(go);
				mInstance = go.AddComponent<Localization>();
				mInstance.Init();
			}
			return mInstance;
		}
	}

	void Awake()
	{
		if (mInstance != null && mInstance != this) { Destroy(gameObject); return; }
		mInstance = this;
		Init();
	}

	// Without languages set, they come from the TextAssets registered under Resources "Localization/".
	void Init()
	{
		if (mLanguage != null) return;
		if (languages == null || languages.Length == 0)
		{
			List<TextAsset> found = new List<TextAsset>();
			foreach (UnityEngine.Object o in Resources.LoadAll("Localization", typeof(TextAsset))) if (o is TextAsset) found.Add((TextAsset)o);
			languages = found.ToArray();
		}
		string lang = PlayerPrefs.GetString("Language", startingLanguage);
		if (Find(lang) == null && languages.Length > 0 && languages[0] != null) lang = languages[0].name;
		currentLanguage = lang;
	}

	TextAsset Find(string name)
	{
		if (languages != null) foreach (TextAsset a in languages) if (a != null && a.name == name) return a;
		return null;
	}

	// Loading a language saves it in PlayerPrefs "Language" and sends OnLocalize to every object.
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (string.IsNullOrEmpty(value)) return;
			TextAsset asset = Find(value);
			if (asset == null) asset = Resources.Load("Localization/" + value, typeof(TextAsset)) as TextAsset;
			if (asset == null)
			{
				if (mLanguage == null) mLanguage = value;
				if (languages != null && languages.Length > 0) Debug.LogWarning("Localization: no language " + value);
				return;
			}
			mDictionary = Parse(asset.text);
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			NGUITools.Broadcast("OnLocalize", this);
		}
	}

	static Dictionary<string, string> Parse(string text)
	{
		Dictionary<string, string> d = new Dictionary<string, string>();
		foreach (string raw in (text ?? "").Split('\n'))
		{
			string line = raw.Trim();
			int eq = line.IndexOf('=');
			if (eq <= 0 || line.StartsWith("//")) continue;
			d[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim().Replace("\\n", "\n");
		}
		return d;
	}

	// A key missing from the loaded language comes back as itself.
	public string Get(string key)
	{
		string val;
		return key != null && mDictionary.TryGetValue(key, out val) ? val : key;
	}

	public static string Localize(string key) { return instance.Get(key); }
}

[RequireComponent(typeof(UIWidget))]
public class UILocalize : MonoBehaviour
{
	public string key;
	bool mStarted;

	void Start() { mStarted = true; OnLocalize(Localization.instance); }
	void OnEnable() { if (mStarted) OnLocalize(Localization.instance); }

	void OnLocalize(Localization loc)
	{
		UILabel label = GetComponent<UILabel>();
		if (label == null) return;
		if (string.IsNullOrEmpty(key)) key = label.text;
		label.text = loc.Get(key);
	}
}
