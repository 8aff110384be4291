/*
 * Serializable choice between Simple and Advanced, stored as 0 and 1.
 */
using System;

[Serializable]
public enum TweakMode
{
	Simple = 0,
	Advanced = 1,
}
