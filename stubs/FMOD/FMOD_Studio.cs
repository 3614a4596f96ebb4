// Silent stand-in for the FMOD Studio members the game calls (FMOD's native library can't be had).
// It reads no bank file and plays nothing. In place of the native side it keeps, per handle, each
// bank's and each event instance's state: an instance is created stopped, then plays, pauses, stops;
// a released instance turns invalid once stopped, and calls on an invalid handle do nothing. A silent
// event has nothing to play, so a playing instance that was released ends at the next update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace FMOD.Studio;

public enum PLAYBACK_STATE {
	PLAYING,
	SUSTAINING,
	STOPPED,
	STARTING,
	STOPPING,
}

/// <summary>
/// What the native side would hold for a handle
/// </summary>
static class Native {
	public sealed class Instance {
		public PLAYBACK_STATE State = PLAYBACK_STATE.STOPPED;
		public bool Paused;
		public bool Released;
		public float Volume = 1f;
		public readonly Dictionary<string, float> Parameters = new Dictionary<string, float>();
	}

	public sealed class Bank {
		public LOADING_STATE SampleState = LOADING_STATE.UNLOADED;
	}

	static long _lastHandle;
	public static readonly ConcurrentDictionary<IntPtr, object> Objects = new ConcurrentDictionary<IntPtr, object>();

	public static IntPtr Add(object value) {
		var handle = (IntPtr)Interlocked.Increment(ref _lastHandle);
		Objects[handle] = value;
		return handle;
	}

	public static T Get<T>(IntPtr handle) where T : class {
		return Objects.TryGetValue(handle, out object value) ? value as T : null;
	}
}

public struct System {
	public IntPtr handle;

	public static RESULT create(out System system) {
		system.handle = Native.Add(new object());
		return RESULT.OK;
	}

	public RESULT initialize(int maxchannels, INITFLAGS studioflags, FMOD.INITFLAGS flags, IntPtr extradriverdata) {
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT loadBankFile(string filename, LOAD_BANK_FLAGS flags, out Bank bank) {
		bank.handle = isValid() ? Native.Add(new Native.Bank()) : IntPtr.Zero;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT getEvent(string path, out EventDescription description) {
		// Any path gives a valid description in this stub, unlike FMOD, which fails with an
		// event-not-found result when no loaded bank holds the path.
		description.handle = isValid() ? Native.Add(path) : IntPtr.Zero;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT update() {
		foreach (var pair in Native.Objects)
			if (pair.Value is Native.Instance instance && instance.Released)
				Native.Objects.TryRemove(pair.Key, out _);
		return RESULT.OK;
	}

	public RESULT release() {
		Native.Objects.Clear();
		return RESULT.OK;
	}

	public bool isValid() {
		return Native.Objects.ContainsKey(handle);
	}
}

public struct Bank {
	public IntPtr handle;

	public RESULT getLoadingState(out LOADING_STATE state) {
		// Any valid bank reads as loaded at once in this stub, unlike FMOD, where a bank loaded
		// nonblocking reports loading until its file has been read.
		state = isValid() ? LOADING_STATE.LOADED : LOADING_STATE.UNLOADED;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT loadSampleData() {
		var bank = Native.Get<Native.Bank>(handle);
		if (bank == null)
			return RESULT.ERR_INVALID_HANDLE;
		bank.SampleState = LOADING_STATE.LOADED;
		return RESULT.OK;
	}

	public RESULT getSampleLoadingState(out LOADING_STATE state) {
		state = Native.Get<Native.Bank>(handle)?.SampleState ?? LOADING_STATE.UNLOADED;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT unload() {
		return Native.Objects.TryRemove(handle, out _) ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public bool isValid() {
		return Native.Get<Native.Bank>(handle) != null;
	}
}

public struct EventDescription {
	public IntPtr handle;

	public RESULT createInstance(out EventInstance instance) {
		instance.handle = isValid() ? Native.Add(new Native.Instance()) : IntPtr.Zero;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public bool isValid() {
		return Native.Get<string>(handle) != null;
	}
}

public struct EventInstance {
	public IntPtr handle;

	Native.Instance Instance => Native.Get<Native.Instance>(handle);

	public RESULT start() {
		return Set(i => { i.State = PLAYBACK_STATE.PLAYING; });
	}

	public RESULT stop(STOP_MODE mode) {
		// The stop mode is ignored and the instance stops at once in this stub, unlike FMOD, where
		// an allowed fade-out passes through STOPPING first.
		var result = Set(i => { i.State = PLAYBACK_STATE.STOPPED; });
		if (Instance?.Released == true)
			Native.Objects.TryRemove(handle, out _);
		return result;
	}

	public RESULT release() {
		var result = Set(i => { i.Released = true; });
		if (Instance?.State == PLAYBACK_STATE.STOPPED)
			Native.Objects.TryRemove(handle, out _);
		return result;
	}

	public RESULT setPaused(bool paused) {
		return Set(i => { i.Paused = paused; });
	}

	public RESULT getPlaybackState(out PLAYBACK_STATE state) {
		state = Instance?.State ?? PLAYBACK_STATE.STOPPED;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT setVolume(float volume) {
		return Set(i => { i.Volume = volume; });
	}

	public RESULT getVolume(out float volume) {
		volume = Instance?.Volume ?? 0f;
		return isValid() ? RESULT.OK : RESULT.ERR_INVALID_HANDLE;
	}

	public RESULT setParameterByName(string name, float value, bool ignoreseekspeed = false) {
		return Set(i => { i.Parameters[name] = value; });
	}

	public bool isValid() {
		return Instance != null;
	}

	RESULT Set(Action<Native.Instance> change) {
		var instance = Instance;
		if (instance == null)
			return RESULT.ERR_INVALID_HANDLE;
		change(instance);
		return RESULT.OK;
	}
}
