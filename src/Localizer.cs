/*
 * On Awake, sets Localization.language to Russian when the system language is Russian, and to
 * English otherwise.
 */
using UnityEngine;

public class Localizer : MonoBehaviour
{
	void Awake ()
	{
		Initialize();
	}
	
	void Initialize()
	{
		string language = "English";
		
		if (Application.systemLanguage == SystemLanguage.Russian)
		{
			language = "Russian";
		}
		
		Localization.language = language;
	}
}
