/*
 * Wraps one FMOD Studio event instance for a boss sound driven by animation sequences. Update
 * starts the sound when its sequence turns active and, for a sequence that is not one-shot, stops
 * and releases it when the sequence turns inactive; a one-shot plays to its end.
 * CheckSoundInstance marks an invalid instance inactive so it can start again, and Stop halts an
 * active instance unless the level is finishing.
 */
using System;
using Microsoft.Xna.Framework;
using FMOD;
using FMOD.Studio;
using System.Runtime.CompilerServices;

namespace ScourgeBringer
{
	internal class BossSound
	{
		private string _name;
		private SoundEvent _sound;
		private EventInstance _instance;
		private bool _isActive;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossSound(SoundEvent evt, int sameEventCount)
		{
			_sound = evt;
			// The name joins the event's enum name and the count.
			_name = evt.ToString() + sameEventCount;
			_instance = SoundManager.CreateInstance(evt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BossSound(SoundEvent evt, string name)
		{
			_sound = evt;
			_name = name;
			_instance = SoundManager.CreateInstance(evt);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(bool playState, bool isOneShot)
		{
			if (playState)
			{
				if (!_isActive)
				{
					_isActive = true;
					// A stopped one-shot gets its instance again
					if (isOneShot && !_instance.isValid())
						_instance = SoundManager.CreateInstance(_sound);
					if (isOneShot)
						SoundManager.PlayLevelSound(_instance);
					else
						_instance = SoundManager.PlayLevelSoundInstance(_sound);
				}
			}
			else if (_isActive)
			{
				_isActive = false;
				if (!isOneShot)
				{
					_instance.stop(STOP_MODE.ALLOWFADEOUT);
					_instance.release();
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Stop()
		{
			if (Level.IsFinishing)
				return;

			if (_instance.isValid() && _isActive)
			{
				_instance.stop(STOP_MODE.ALLOWFADEOUT);
				_instance.release();
				// Clearing the handle makes isValid false, so CheckSoundInstance and a later
				// one-shot start treat the instance as gone.
				_instance.handle = IntPtr.Zero;
				_isActive = false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void CheckSoundInstance()
		{
			if (!_instance.isValid())
				_isActive = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Pause()
		{
			if (_instance.isValid())
				_instance.setPaused(true);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Resume()
		{
			if (_instance.isValid())
				_instance.setPaused(false);
		}

		public SoundEvent Sound { [MethodImpl(MethodImplOptions.NoInlining)] get { return _sound; } }
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; } }
	}
}
