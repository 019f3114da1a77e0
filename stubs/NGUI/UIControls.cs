// Stands in for NGUI's event delegates and input controls (EventDelegate, UIProgressBar, UISlider, UIToggle, UIInput, UIButtonMessage).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// A callback: a method (no parameters, any access) named on a target
/// component. Prefab files set target and methodName; when the target component lacks the method,
/// the other components of its GameObject are tried.
/// </summary>
[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		if (Call(target)) return;
		foreach (MonoBehaviour mb in target.gameObject.GetComponents<MonoBehaviour>())
			if (mb != target && Call(mb)) return;
		Debug.LogWarning("EventDelegate: no method " + methodName + " on " + target.name);
	}

	bool Call(MonoBehaviour mb)
	{
		for (Type t = mb.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) { m.Invoke(mb, null); return true; }
		}
		return false;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null) d.Execute();
	}
}

/// <summary>A 0..1 value; changing it runs onChange with current naming this bar. Start reports the initial value once.</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>Serialised value; set it through value so listeners hear of it.</summary>
	public float mValue = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == mValue) return;
			mValue = v;
			Notify();
		}
	}

	void Start() { Notify(); }

	void Notify()
	{
		UIProgressBar prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

public class UISlider : UIProgressBar { }

/// <summary>
/// A check box. Toggles sharing a non-zero group under the same panel act as radio buttons: turning
/// one on turns the others off, and an active one cannot be turned off by itself.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public static UIToggle current;

	public int group;
	public bool startsActive;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	bool mSet;
	bool mValue;

	public bool value
	{
		get { return mSet ? mValue : startsActive; }
		set { Set(value, false); }
	}

	/// <summary>A click flips the box (as the host's "click" does).</summary>
	void OnClick()
	{
		if (enabled) value = !value;
	}

	void Set(bool state, bool fromGroup)
	{
		bool old = value;
		if (old == state || (!state && group != 0 && !fromGroup)) return;
		mSet = true;
		mValue = state;
		if (state && group != 0)
		{
			UIPanel panel = NGUITools.FindInParents<UIPanel>(gameObject);
			Transform scope = panel != null ? panel.transform : transform.root;
			foreach (UIToggle t in scope.GetComponentsInChildren<UIToggle>(true))
				if (t != this && t.group == group && t.value) t.Set(false, true);
		}
		UIToggle prev = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = prev;
	}
}

/// <summary>A text field; setting value shows it on the label and runs onChange.</summary>
public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	/// <summary>Serialised text; set it through value so listeners hear of it.</summary>
	public string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if (v == mValue) return;
			mValue = v;
			if (label != null) label.text = v;
			UIInput prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}
}

/// <summary>
/// On the trigger event (OnClick by default) sends functionName to target (default: this object),
/// with this button's GameObject as the argument; a disabled button sends nothing.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnPress, OnRelease }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren;

	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Send();
	}

	void OnPress(bool isPressed)
	{
		if (enabled && trigger == (isPressed ? Trigger.OnPress : Trigger.OnRelease)) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject go = target != null ? target : gameObject;
		if (!includeChildren)
		{
			go.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
			return;
		}
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
			t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
