/*
 * Serializable choice between Screen and Add, stored as 0 and 1.
 */
using System;

[Serializable]
public enum ShaftsScreenBlendMode
{
	Screen = 0,
	Add = 1,
}
