/*
 * Bit flags for animation channels; All combines the three bits into 7.
 */
using System;

namespace ScourgeBringer;

[Flags]
internal enum AnimationType
{
	None = 0x0,
	Translation = 0x1,
	Rotation = 0x2,
	Sprite = 0x4,
	All = Translation + Rotation + Sprite
}
