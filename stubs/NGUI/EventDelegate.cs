// Stands in for the UI widget plug-in's EventDelegate: a callback kept in a widget's list (onClick, onChange, onFinished) and run when the widget fires.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback mCallback;

	public EventDelegate(Callback call)
	{
		mCallback = call;
	}

	internal void Execute()
	{
		if (mCallback != null) mCallback();
	}

	public override bool Equals(object obj)
	{
		Callback call = obj as Callback;
		if (call != null) return mCallback != null && mCallback.Equals(call);
		EventDelegate other = obj as EventDelegate;
		if (other != null) return Equals(mCallback, other.mCallback);
		return false;
	}

	public override int GetHashCode()
	{
		return mCallback != null ? mCallback.GetHashCode() : 0;
	}

	/// <summary>Runs every delegate of the list in order.</summary>
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		// A callback may add to or remove from the list, so walk over a copy.
		EventDelegate[] copy = list.ToArray();
		for (int i = 0; i < copy.Length; ++i)
		{
			EventDelegate del = copy[i];
			if (del != null) del.Execute();
		}
	}

	/// <summary>Adds the callback to the list unless it is there already; returns its entry.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback)) return del;
		}
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	/// <summary>Takes the callback out of the list; true if it was there.</summary>
	public static bool Remove(List<EventDelegate> list, Callback callback)
	{
		if (list == null || callback == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.Equals(callback))
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}
}
