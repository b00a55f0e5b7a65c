// Stand-in for NGUI's (2.x) Localization: one `key = value` text asset per language; setting
// currentLanguage loads that table and sends OnLocalize(Localization) to every object.
using System.Collections.Generic;
using UnityEngine;

public class Localization : MonoBehaviour
{
	static Localization mInstance;

	/// <summary>
	/// The Localization in the scene; when there is none, one is made on a new "_Localization"
	/// object that survives scene loads.
	/// </summary>
	public static Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = Object.FindObjectOfType(typeof(Localization)) as Localization;
				if (mInstance == null)
				{
					GameObject go = new GameObject("_Localization");
					Object.DontDestroyOnLoad(go);
					Localization loc = go.AddComponent<Localization>();
					// Awake may already have claimed the instance; if not, this one is it.
					if (mInstance == null) mInstance = loc;
				}
			}
			return mInstance;
		}
	}

	/// <summary>Used when no language was saved.</summary>
	public string startingLanguage;

	/// <summary>One text asset per language, named after the language.</summary>
	public TextAsset[] languages;

	Dictionary<string, string> mDictionary = new Dictionary<string, string>();
	string mLanguage;

	/// <summary>
	/// The loaded language's name. Setting it loads the asset of that name from languages (else
	/// from Resources), saves the name as the "Language" preference and sends OnLocalize to every
	/// object. An unknown name changes nothing.
	/// </summary>
	public string currentLanguage
	{
		get { return mLanguage; }
		set
		{
			if (string.IsNullOrEmpty(value) || mLanguage == value) return;

			TextAsset asset = null;
			if (languages != null)
			{
				for (int i = 0; i < languages.Length; ++i)
				{
					if (languages[i] != null && languages[i].name == value)
					{
						asset = languages[i];
						break;
					}
				}
			}
			if (asset == null) asset = Resources.Load(value) as TextAsset;

			if (asset == null)
			{
				Debug.LogWarning("Localization: no language asset named " + value);
				return;
			}

			mDictionary = new ByteReader(asset).ReadDictionary();
			mLanguage = value;
			PlayerPrefs.SetString("Language", value);
			UIRootsLocalize();
		}
	}

	void Awake()
	{
		if (mInstance == null || mInstance == this)
		{
			mInstance = this;
			if (transform.parent == null) DontDestroyOnLoad(gameObject);

			// A language set before Awake (for instance through the static getter) is kept.
			if (string.IsNullOrEmpty(mLanguage))
			{
				string lang = PlayerPrefs.GetString("Language", startingLanguage);
				if (string.IsNullOrEmpty(lang) && languages != null && languages.Length > 0 && languages[0] != null)
					lang = languages[0].name;
				currentLanguage = lang;
			}
		}
		else
		{
			Destroy(this);
		}
	}

	void OnDestroy()
	{
		if (mInstance == this) mInstance = null;
	}

	/// <summary>The text for the key in the current language, or the key itself when missing.</summary>
	public string Get(string key)
	{
		if (key == null) return null;
		string val;
		if (mDictionary.TryGetValue(key, out val)) return val;
		return key;
	}

	// Sends OnLocalize to every object, through each root's BroadcastMessage.
	void UIRootsLocalize()
	{
		Object[] objects = Object.FindObjectsOfType(typeof(GameObject));
		for (int i = 0; i < objects.Length; ++i)
		{
			GameObject go = objects[i] as GameObject;
			if (go != null && go.transform.parent == null)
				go.BroadcastMessage("OnLocalize", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
