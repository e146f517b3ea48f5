// Stand-in for the age-verification SDK's Terms binding: with no device to ask, the criteria count as
// met, so every registration for HIGHEST_AGE_VERIFICATION_CRITERIA_MET gets its message on a later frame.
using System.Collections.Generic;
using UnityEngine;

public class Terms
{
	public enum AgeVerificationCallbackIdentifier
	{
		HIGHEST_AGE_VERIFICATION_CRITERIA_MET,
		HIGHEST_AGE_VERIFICATION_CRITERIA_NOT_MET
	}

	class Registration
	{
		public AgeVerificationCallbackIdentifier identifier;
		public string objectName;
		public string methodName;
		public int frame;
	}

	static readonly List<Registration> pending = new List<Registration>();
	static Notifier notifier;

	/// <summary>
	/// Asks for methodName to be sent to the GameObject named objectName when the criteria of
	/// identifier are decided. The criteria are met here, so only the MET registrations are answered,
	/// each once, on a frame after the one they were made in.
	/// </summary>
	public static void registerForTermsNotification(AgeVerificationCallbackIdentifier identifier, string objectName, string methodName)
	{
		pending.Add(new Registration { identifier = identifier, objectName = objectName, methodName = methodName, frame = Time.frameCount });
		if (!notifier)
		{
			GameObject go = new GameObject("TermsNotifier");
			go.hideFlags = HideFlags.HideAndDontSave;
			Object.DontDestroyOnLoad(go);
			notifier = go.AddComponent<Notifier>();
		}
	}

	static void Deliver()
	{
		foreach (Registration r in pending.ToArray())
		{
			if (r.identifier != AgeVerificationCallbackIdentifier.HIGHEST_AGE_VERIFICATION_CRITERIA_MET || r.frame >= Time.frameCount)
				continue;
			pending.Remove(r);
			GameObject target = GameObject.Find(r.objectName);
			if (target != null)
				target.SendMessage(r.methodName, SendMessageOptions.DontRequireReceiver);
			else
				Debug.LogWarning("Terms: no GameObject named " + r.objectName + " to send " + r.methodName + " to");
		}
	}

	/// <summary>The hidden object whose Update hands the answers out.</summary>
	class Notifier : MonoBehaviour
	{
		void Update()
		{
			Deliver();
		}
	}
}
