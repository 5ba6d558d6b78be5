using UnityEngine;

public enum MinigameType
{
	Tapper,
	Logic,
	Electric
}

/// <summary>
/// Called when a minigame ends, or starts, with the house it was opened for.
/// </summary>
public delegate void MinigameEnd(GameObject house, MinigameType type);
