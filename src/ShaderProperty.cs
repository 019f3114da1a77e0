/*
 * Data holder for a shader property's name, ID, type code and float or vector value.
 */
using UnityEngine;

public class ShaderProperty
{
	public string name;
	public int propertyID;

	public int type;
	public float floatVal;
	public Vector4 vec4Val;
}
