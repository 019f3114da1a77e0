// Stands in for NGUI's layout and camera components (UITable, UIScrollView, UIDragScrollView, UIWrapContent, UICenterOnChild, SpringPanel, UICamera, UIRoot, UIAnchor, UIStretch).
using UnityEngine;

/// <summary>Stacks its active children downwards in child order, each as tall as its tallest widget plus padding.</summary>
public class UITable : MonoBehaviour
{
	public Vector2 padding = Vector2.zero;
	public bool repositionNow;

	void Start() { Reposition(); }

	void LateUpdate()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	public void Reposition()
	{
		float y = 0f;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeSelf) continue;
			int h = 0;
			foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
				if (w.height > h) h = w.height;
			y -= padding.y;
			t.localPosition = new Vector3(padding.x, y, 0f);
			y -= h + padding.y;
		}
	}
}

/// <summary>Scrolls by moving its object; ResetPosition puts the content back where it started.</summary>
public class UIScrollView : MonoBehaviour
{
	Vector3 mStart;
	bool mHasStart;

	void Awake()
	{
		mStart = transform.localPosition;
		mHasStart = true;
	}

	public void ResetPosition()
	{
		if (mHasStart) transform.localPosition = mStart;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

/// <summary>Wraps scrolled children around; with nothing drawn there is no wrapping to compute.</summary>
public class UIWrapContent : MonoBehaviour { }

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();
}

/// <summary>
/// Centres its panel on one of this object's active children. The centre is the nearest UIPanel above
/// this object (else this object); centring moves this object so the child sits there, then onFinished runs.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable() { Recenter(); }

	Transform Center()
	{
		UIPanel panel = transform.parent != null ? NGUITools.FindInParents<UIPanel>(transform.parent.gameObject) : null;
		return panel != null ? panel.transform : transform;
	}

	/// <summary>Centres on the active child nearest the centre (as after a swipe ends).</summary>
	public void Recenter()
	{
		Vector3 c = Center().position;
		Transform best = null;
		float bestDist = float.MaxValue;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			float d = (t.position - c).sqrMagnitude;
			if (t.gameObject.activeSelf && d < bestDist) { best = t; bestDist = d; }
		}
		if (best != null) CenterOn(best);
	}

	public void CenterOn(Transform target)
	{
		Transform c = Center();
		if (c != transform) transform.position += c.position - target.position;
		mCenteredObject = target.gameObject;
		if (onFinished != null) onFinished();
	}
}

/// <summary>Turns touches into NGUI events; here the host sends those events (OnClick...) itself.</summary>
public class UICamera : MonoBehaviour { }

public class UIRoot : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
	public Camera uiCamera;
	public bool runOnlyOnce = true;
}

public class UIStretch : MonoBehaviour
{
	public Camera uiCamera;
	public bool runOnlyOnce = true;
}
