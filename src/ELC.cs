/*
 * Holds the reciprocals of powers of two from 256 down to 2 as float constants.
 */
using UnityEngine;

public class ELC {
	
	
	/// <summary>
	/// 1/256 gives 0.00390625.
	/// </summary>
	public const float CELL256 = 1/256f;
	public const float CELL128 = 1/128f;
	public const float CELL64 = 1/64f;
	public const float CELL32 = 1/32f;
	public const float CELL16 = 1/16f;
	public const float CELL8 = 1/8f;
	public const float CELL4 = 1/4f;
	public const float CELL2 = 1/2f;
}
