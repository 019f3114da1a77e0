using UnityEngine;

/// <summary>
/// Attach this script to where you want item models to be attached to.
/// Likely candidates include bone ends for attaching weapons or shields,
/// as well as the body for attaching chest armor items.
/// </summary>

[AddComponentMenu("NGUI/Examples/Item Attachment Point")]
public class InvAttachmentPoint : MonoBehaviour
{
	/// <summary>
	/// Equipment slot -- head, body, hands, legs, feet, left hand, right hand, etc.
	/// </summary>

	public InvBaseItem.Slot slot;

	// Currently attached prefab and child
	GameObject mPrefab;
	GameObject mChild;

	/// <summary>
	/// Attach the specified prefab to this attachment point, removing the previous child.
	/// </summary>

	public GameObject Attach (GameObject prefab)
	{
		// Passing the current prefab again does nothing and returns the existing child, which is
		// not re-created.
		if (mPrefab != prefab)
		{
			mPrefab = prefab;

			// The old child is destroyed before a new one is made. Passing null only removes it.
			if (mChild != null) Destroy(mChild.gameObject);

			if (mPrefab != null)
			{
				Transform t = transform;
				mChild = Instantiate(mPrefab, t.position, t.rotation) as GameObject;

				Transform childT = mChild.transform;
				// The child is parented first and its local values are reset afterwards, so it
				// sits exactly on the point with unit scale whatever transform the prefab carries.
				childT.parent = t;
				childT.localPosition = Vector3.zero;
				childT.localRotation = Quaternion.identity;
				childT.localScale = Vector3.one;
			}
		}
		return mChild;
	}
}
