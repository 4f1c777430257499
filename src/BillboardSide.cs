using UnityEngine;

/// <summary>
/// The side of a billboard that an animation is drawn for.
/// </summary>
public enum BillboardSide {
	Front,
	Back,
	Left,
	Right
}
