// Stand-in for NGUI's EventDelegate: a callback kept in a widget's listener list (onClick, onChange, onFinished).
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { if (callback != null) callback(); }

	// a copied prefab's listener calls the copy of the component it named, as Unity's copy of a serialized target does
	internal EventDelegate Copy(System.Collections.Generic.IDictionary<UnityEngine.Object, UnityEngine.Object> copies)
	{
		if (callback == null || !(callback.Target is UnityEngine.Object target) || !copies.TryGetValue(target, out UnityEngine.Object copy)) return this;
		return new EventDelegate((Callback)System.Delegate.CreateDelegate(typeof(Callback), copy, callback.Method));
	}

	// adds the callback unless an equal one (same method on the same target) is already listed
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate d in list)
			if (d != null && d.callback != null && d.callback.Equals(callback)) return d;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}

	// makes the callback the list's only one
	public static EventDelegate Set(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		list.Clear();
		return Add(list, callback);
	}

	// runs each listed callback in order; a callback may change the list while it runs
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; i++)
			if (list[i] != null) list[i].Execute();
	}
}
