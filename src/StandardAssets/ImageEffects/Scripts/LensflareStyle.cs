/*
 * Serializable three-way style choice: Ghosting, Hollywood or Combined, as 0 to 2.
 */
using System;

[Serializable]
public enum LensflareStyle
{
	Ghosting = 0,
	Hollywood = 1,
	Combined = 2,
}
