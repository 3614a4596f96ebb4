namespace FMOD.Studio;

/// <summary>
/// cbsize must hold the size of this struct, so the native side can tell which fields it may read.
/// </summary>
public struct ADVANCEDSETTINGS {
	/// <summary>Size of this structure.</summary>
	public int cbsize;
	/// <summary>Handle command queue size (in bytes).</summary>
	public int commandqueuesize;
	/// <summary>Initial size of instance pool.</summary>
	public int handleinitialsize;
	/// <summary>Studio update period (default = 50ms).</summary>
	public int studioupdateperiod;
	/// <summary>Size of the idle sample data pool to keep loaded in memory.</summary>
	public int idlesampledatapoolsize;
	/// <summary>Delay in milliseconds before stopping/starting a streaming sound to prevent many streams from being unloaded/loaded repeatedly.</summary>
	public int streamingscheduledelay;
	/// <summary>AES-256 key for loading encrypted banks.</summary>
	public nint encryptionkey;
}

/// <summary>
/// Combine members with bitwise OR; NORMAL is zero and sets no flag.
/// </summary>
[global::System.FlagsAttribute]
public enum INITFLAGS : uint {
	NORMAL = 0x0,
	LIVEUPDATE = 0x1,
	ALLOW_MISSING_PLUGINS = 0x2,
	SYNCHRONOUS_UPDATE = 0x4,
	DEFERRED_CALLBACKS = 0x8,
	LOAD_FROM_UPDATE = 0x10,
}

/// <summary>
/// The numeric order does not follow the load sequence (UNLOADING is 0, LOADED is 3), so compare
/// states for equality rather than with &lt; or &gt;.
/// </summary>
public enum LOADING_STATE {
	UNLOADING,
	UNLOADED,
	LOADING,
	LOADED,
	ERROR,
}

/// <summary>
/// These flags may be combined; NORMAL (zero) loads with none of them.
/// </summary>
[global::System.FlagsAttribute]
public enum LOAD_BANK_FLAGS : uint {
	NORMAL = 0x0,
	NONBLOCKING = 0x1,
	DECOMPRESS_SAMPLES = 0x2,
	UNENCRYPTED = 0x4,
}

public enum STOP_MODE {
	ALLOWFADEOUT,
	IMMEDIATE,
}
