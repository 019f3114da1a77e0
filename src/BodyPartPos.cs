/*
 * Serializable pair of transforms, a position and a look-at target, for Unity serialization.
 */
using System;
using UnityEngine;

[Serializable]
public class BodyPartPos
{
	public Transform pos;
	public Transform lookAt;
}
