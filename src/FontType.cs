/*
 * Bit flags starting at 1, so no member is zero; Smooth | Bold is 9.
 */
using System;

namespace ScourgeBringer
{
	[Flags]
	enum FontType : int
	{
		Smooth = 1,
		Unicode = 2,
		Italic = 4,
		Bold = 8,
		FixedHeight = 16
	}
}
