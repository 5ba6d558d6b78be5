/*
 * Colours for upgrade-screen graphics. Host.show prints the blue one as "blue" and any other
 * non-white colour as "gray".
 */
using UnityEngine;

public static class Colors
{
	public static readonly Color ModificationBlueImproved = new Color(0.2f, 0.6f, 1f);

	public static readonly Color ModificationGrayNotAvailable = new Color(0.5f, 0.5f, 0.5f);
}
