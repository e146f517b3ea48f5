/*
 * Forwards game events and player details to Flurry. Send logs the event name with a string
 * dictionary built from the event's primary parameter and its Data entries. SetUser passes on the
 * ID plus whichever of age and gender parse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class FlurrySender : EventSender
{
	void Start()
	{
	}

	public override void Send(EMEvent eventMessage)
	{
		if (eventMessage == null)
			return;
		FlurryAnalytics.logEvent(eventMessage.Name, GenerateEventParameters(eventMessage), false);
	}
	
	public override void SetUser(string id, string age, string isMale)
    {
		FlurryAnalytics.setUserID(id);

		int ageAsInt;
		// Age is sent only when it parses as an int: "25" sends 25, while "" or "abc" sends
		// nothing.
		if (!string.IsNullOrEmpty(age) && int.TryParse(age, out ageAsInt))
			FlurryAnalytics.setAge(ageAsInt);

		bool isMaleAsBool;
		// bool.TryParse accepts only true or false in any letter case, so "yes" leaves gender
		// unset.
		if (!string.IsNullOrEmpty(isMale) && bool.TryParse(isMale, out isMaleAsBool))
			FlurryAnalytics.setGender(isMaleAsBool ? FlurryGender.Male : FlurryGender.Female);
	}

	private Dictionary<string, string> GenerateEventParameters(EMEvent eventMessage)
	{
		string eParamName;
		string eParamValue;
		Dictionary<string, string> eventParameters = new Dictionary<string,string>();
		if (eventMessage != null && eventMessage.Data != null)
		{
			// The primary pair goes in first, and only when Data is non-null. A Data entry whose
			// cleaned key matches it is skipped with a warning.
			if (!string.IsNullOrEmpty(eventMessage.ParamName) && !string.IsNullOrEmpty(eventMessage.ParamValue))
				eventParameters.Add(eventMessage.ParamName.Replace(' ', '_'), eventMessage.ParamValue.Replace(' ', '_'));
			
			foreach (System.Collections.DictionaryEntry eventParameter in eventMessage.Data)
			{
				eParamName = (eventParameter.Key != null ? eventParameter.Key.ToString() : string.Empty);
				eParamValue = (eventParameter.Value != null ? eventParameter.Value.ToString() : string.Empty);
				if (string.IsNullOrEmpty(eParamName) || string.IsNullOrEmpty(eParamValue))
					continue;
				
				// Spaces become underscores in keys and values, so a key "unit type" is stored as
				// "unit_type".
				eParamName = eParamName.Replace(' ', '_');
				if (!eventParameters.ContainsKey(eParamName))
					eventParameters.Add(eParamName, eParamValue.Replace(' ', '_'));
				else
					Debug.LogWarning("["+eParamName+"]event param not added(already exists)..");
			}
		}
		return eventParameters;
	}
}
