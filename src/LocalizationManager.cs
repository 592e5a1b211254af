using System;
using UnityEngine;
using System.Globalization;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Xml.Serialization;

public class LocalizationManager
{
	// Class attributes.
	// #region
	// Inner enums
	// #region

	public enum Languages
	{
		FR,
		EN,
		ES,
		DE,
		IT,
		LANGMAX,
	};

	// #endregion


	// Static private attributes
	// #region

	// the static instance of the singleton
	private static LocalizationManager s_Instance;

	// #endregion

	// Private attributes
	// #region
	
	// a reference to the lang's local string container
	private LocalStringContainer localStrings;

	// The selected language id
	private Languages selectedLanguage = Languages.LANGMAX;

	private Dictionary<string, string> m_PlaceHolders = new Dictionary<string, string>();

	// #endregion

	// Constructors
	// #region

	// Constructor
	public LocalizationManager()
	{
		// load the text file
		TextAsset trans = (TextAsset) UnityEngine.Resources.Load("DB/LocalString");

		XmlSerializer serializer = new XmlSerializer (typeof(LocalStringContainer));
		localStrings = (LocalStringContainer) serializer.Deserialize (new MemoryStream(trans.bytes));

		// automatic language detection
		if (selectedLanguage == Languages.LANGMAX)
		{
			String lang = CultureInfo.CurrentCulture.ToString();
			if (lang.StartsWith("fr"))
			{
				selectedLanguage = Languages.FR;
			}
			else if (lang.StartsWith("it"))
			{
				selectedLanguage = Languages.IT;
			}
			else if (lang.StartsWith("es"))
			{
				selectedLanguage = Languages.ES;
			}
			else if (lang.StartsWith("de"))
			{
				selectedLanguage = Languages.DE;
			}
			else
			{
				selectedLanguage = Languages.EN;
			}
		}
	}

	// #endregion
	
	// Accessors 
	// #region

	/// <summary>
	/// The Singleton's property
	/// </summary>
	/// <value>The instance.</value>
	public static LocalizationManager instance
	{
		get
		{
			if( s_Instance == null )
			{
				s_Instance = new LocalizationManager();
			}

			return s_Instance;
		}
	}

	public Languages GetLang()
	{
		return selectedLanguage;
	}

	// #endregion

	// Public Static Methods
	// #region

	// #endregion
	
	// Public Methods
	// #region

	public string GetString(string keyString)
	{
		if(null == keyString)
		{
			return "null string";
		}
		string res = keyString + " string not found";

		try
		{
			switch (selectedLanguage)
			{
				case Languages.FR:
					res = localStrings.LocalStrings[keyString].FR;
					break;
				case Languages.ES:
					res = localStrings.LocalStrings[keyString].ES;
					break;
				case Languages.IT:
					res = localStrings.LocalStrings[keyString].IT;
					break;
				case Languages.DE:
					res = localStrings.LocalStrings[keyString].DE;
					break;
				case Languages.EN:
				default:
					res = localStrings.LocalStrings[keyString].EN;
					break;
			}
		}
		// Unknown key: keep the "not found" text.
		catch (KeyNotFoundException) {}

		string resFinal = string.Copy(res ?? keyString + " string not found");
		
		//replacing value for place holders
		foreach (KeyValuePair<string,string> placeHolder in m_PlaceHolders)
		{
			resFinal = resFinal.Replace(placeHolder.Key, placeHolder.Value);
		}
		return resFinal;

	}

	public void SetPlaceHolderValue(string placeHolder, string newValue)
	{
		if (m_PlaceHolders.ContainsKey(placeHolder))
		{
			m_PlaceHolders[placeHolder] = newValue;
		}
		else
		{
			m_PlaceHolders.Add(placeHolder, newValue);
		}
	}

	public void PrintPlaceHolders()
	{
		string debugString = "Place holders count " + m_PlaceHolders.Count + " :\n";
		foreach (KeyValuePair<string,string> placeHolder in m_PlaceHolders)
		{
			debugString += placeHolder.Key + " " + placeHolder.Value + " \n";
		}
		Debug.Log(debugString);
	}
	// #endregion

}
