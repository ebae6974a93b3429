// Stand-in for NGUI's UIButton and EventDelegate: the click message runs the onClick handlers.
using System.Collections.Generic;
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
	MonoBehaviour target;
	string methodName;

	public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

	// Calls the method by name on any visibility, as the engine calls a message.
	public void Execute() { Engine.Call(target, methodName); }

	public static void Execute(List<EventDelegate> list)
	{
		for (int i = 0; i < list.Count; i++) list[i].Execute();
	}
}
