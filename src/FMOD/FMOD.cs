/*
 * Declares FMOD core initialisation flags, combinable bitwise as uint, and the speaker mode
 * choices.
 */
namespace FMOD;

[global::System.FlagsAttribute]
public enum INITFLAGS : uint {
	NORMAL = 0x0,
	STREAM_FROM_UPDATE = 0x1,
	MIX_FROM_UPDATE = 0x2,
	_3D_RIGHTHANDED = 0x4,
	CHANNEL_LOWPASS = 0x100,
	CHANNEL_DISTANCEFILTER = 0x200,
	PROFILE_ENABLE = 0x10000,
	VOL0_BECOMES_VIRTUAL = 0x20000,
	GEOMETRY_USECLOSEST = 0x40000,
	PREFER_DOLBY_DOWNMIX = 0x80000,
	THREAD_UNSAFE = 0x100000,
	PROFILE_METER_ALL = 0x200000,
}

public enum SPEAKERMODE {
	DEFAULT,
	RAW,
	MONO,
	STEREO,
	QUAD,
	SURROUND,
	_5POINT1,
	_7POINT1,
	_7POINT1POINT4,
	/// <summary>
	/// MAX follows the nine real modes, so its value is nine.
	/// </summary>
	MAX,
}
