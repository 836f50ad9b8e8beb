/*
 * Bundles two Unity Vector2 fields, start and distance, into one value-type struct.
 */
using UnityEngine;

public struct DragMessageParams
{
	public Vector2 distance;
	public Vector2 start;
}
