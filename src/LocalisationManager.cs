/*
 * Applies SmartLocalization text in the system language to UI Text components, using each object's
 * name as the key. The static Instance uses a scene copy, or instantiates the
 * "LocalisationManager" resource prefab and keeps it across scene loads. Initialise translates
 * tagged texts in the whole scene or under a parent, and Translate(key) returns one string. Each
 * call first switches LanguageManager to the system language.
 */
using UnityEngine;
using UnityEngine.UI;
using SmartLocalization;

public class LocalisationManager : MonoBehaviour
{
	static LocalisationManager _instance;
	GameObject translatableText;
	GameObject[] translatableTexts;
	Text[] allTexts;
	string translation;
	string currentLang = string.Empty;

	void Translate()
	{
		currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();

		LanguageManager.Instance.ChangeLanguage(currentLang);

		// Find all objects in the scene that we need to translate
		translatableTexts = GameObject.FindGameObjectsWithTag("TranslatableText");

		foreach (GameObject go in translatableTexts)
		{
			// A failed lookup or missing Text component is swallowed, so one bad object does not
			// stop the rest.
			try {
				translation = LanguageManager.Instance.GetTextValue(go.name);

				if (translation != null)
				{
					// access text GameObject's Text component and change its value
					go.GetComponent<Text>().text = translation;
				}
			}
			catch
			{ }
		}
	}

	void Translate(GameObject parent)
	{
		currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();

		LanguageManager.Instance.ChangeLanguage(currentLang);

		// Passing true includes inactive children, unlike the scene-wide tag search, which finds
		// only active objects.
		allTexts = parent.GetComponentsInChildren<Text>(true);

		foreach (Text text in allTexts)
		{
			if (text.CompareTag("TranslatableText"))
			{
				try
				{
					translation = LanguageManager.Instance.GetTextValue(text.name);

					if (translation != null)
					{
						// access text GameObject's Text component and change its value
						text.text = translation;
					}
				}
				catch
				{ }
			}
		}
	}

	string TranslateWord(string key)
	{
		currentLang = LanguageHelper.Get2LetterISOCodeFromSystemLanguage();

		LanguageManager.Instance.ChangeLanguage(currentLang);

		translation = LanguageManager.Instance.GetTextValue(key);

		// A missing key yields an empty string rather than null.
		if (translation != null)
		{
			return translation;
		}
		else
		{
			return string.Empty;
		}

	}


	public static LocalisationManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LocalisationManager>();

				if (_instance == null)
				{

					// Runs only when no instance exists in the scene and needs the prefab under
					// Resources.
					GameObject container = Instantiate(Resources.Load<GameObject>("LocalisationManager"));

					_instance = container.GetComponent<LocalisationManager>();

					container.name = "(singleton) " + typeof(LocalisationManager).ToString();

					DontDestroyOnLoad(container);
				}
			}

			return _instance;
		}
	}

	public static void Initialise()
	{
		Instance.Translate();
	}

	public static void Initialise(GameObject parent)
	{
		Instance.Translate(parent);
	}

	public static string Translate(string key)
	{
		return Instance.TranslateWord(key);
	}
}
