/*
 * A Localizer that loads its languages from a serialized list of names and tab-delimited
 * TextAssets. Loading happens once, on the first of Awake, SetLanguage or
 * GetLanguageImplementation, so lookups made before Awake still find the languages. Each file
 * becomes a new language implementation added to the base Localizer.
 */
using System;
using UnityEngine;

[AddComponentMenu("TordeRel/Configurable Localizer")]
public class ConfigurableLocalizer : Localizer, IInitializable
{
	[Serializable]
	public class LanguageNameAndTextFile
	{
		public string name;

		public TextAsset textFile;
	}

	public LanguageNameAndTextFile[] localisations;

	private bool _languagesLoaded;

	public bool IsInitialized()
	{
		return _languagesLoaded;
	}

	public void Initialize()
	{
		_ValidateLanguagesLoaded();
	}

	protected override void Awake()
	{
		base.Awake();
		Initialize();
	}

	private void _ValidateLanguagesLoaded()
	{
		if (!_languagesLoaded)
		{
			// The flag is set before loading, so an empty list or a failing file is not retried on
			// later calls.
			_languagesLoaded = true;
			if (localisations.Length == 0)
			{
				Debug.LogError("No languages implemented");
				return;
			}
			foreach (LanguageNameAndTextFile localisation in localisations)
			{
				LoadLocalisationTexts(localisation.name, localisation.textFile);
			}
		}
	}

	public void LoadLocalisationTexts(string languageID, TextAsset textTabTable)
	{
		Localizer.LanguageImplementation languageImplementation = new Localizer.LanguageImplementation(languageID);
		languageImplementation.LoadTextsFromTabDelimitedTable(textTabTable.text);
		AddLanguageImplementation(languageImplementation);
	}

	public override bool SetLanguage(string languageID)
	{
		_ValidateLanguagesLoaded();
		if (base.SetLanguage(languageID))
		{
			return true;
		}
		return false;
	}

	public override Localizer.LanguageImplementation GetLanguageImplementation(string languageID)
	{
		_ValidateLanguagesLoaded();
		return base.GetLanguageImplementation(languageID);
	}
}
