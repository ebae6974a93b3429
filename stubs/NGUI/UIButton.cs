// Stand-in for NGUI's UIButton and EventDelegate: the click message runs the onClick handlers.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;
	public bool isEnabled = true;
	public string normalSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!isEnabled) return;
		current = this;
		EventDelegate.Execute(onClick);
		current = null;
	}
}

public class EventDelegate
{
	public delegate void Callback();

	MonoBehaviour target;
	string methodName;
	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	public void Execute()
	{
		if (callback != null) { callback(); return; }
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(target, null); return; }
		}
	}

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++) list[i].Execute();
	}
}
