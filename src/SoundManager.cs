using System;
using System.Collections.Generic;
using System.IO;
using FMOD.Studio;

namespace ScourgeBringer
{
    /// <summary>
    /// Plays the game's sounds through FMOD Studio: loads the banks, maps each SoundEvent to its
    /// event, plays the music and the sound effects and applies the music and sfx volumes
    /// </summary>
    static class SoundManager
    {
        /// <summary>
        /// Bank files under Content/Sounds, in SoundBank order
        /// </summary>
        static readonly string[] _bankFiles = { "Master.bank", "Master.strings.bank" };

        static FMOD.Studio.System _system;
        static readonly Bank[] _banks = new Bank[(int)SoundBank.Count];
        static readonly SoundBankState[] _bankStates = new SoundBankState[(int)SoundBank.Count];

        /// <summary>
        /// Event of each SoundEvent, got on its first use
        /// </summary>
        static readonly EventDescription[] _events = new EventDescription[(int)SoundEvent.Count];

        /// <summary>
        /// Sound effect instances made here and still valid, so that a volume change reaches them
        /// </summary>
        static readonly List<EventInstance> _sfxInstances = new List<EventInstance>();

        static EventInstance _music;
        static float _musicVolume = 1f;
        static float _sfxVolume = 1f;

        /// <summary>
        /// Music playing, SoundEvent.None for none
        /// </summary>
        public static SoundEvent CurrentMusic { get; private set; }

        /// <summary>
        /// Instance of the music playing, whose parameters the screens move
        /// </summary>
        public static EventInstance MusicInstance => _music;

        /// <summary>
        /// Starts FMOD Studio and begins loading the banks
        /// </summary>
        public static void Initialize(string rootDirectory)
        {
            FMOD.Studio.System.create(out _system);
            _system.initialize(256, INITFLAGS.NORMAL, FMOD.INITFLAGS.NORMAL, IntPtr.Zero);
            for (int i = 0; i < _banks.Length; i++)
            {
                _system.loadBankFile(Path.Combine(rootDirectory, "Sounds", _bankFiles[i]), LOAD_BANK_FLAGS.NONBLOCKING, out _banks[i]);
                _bankStates[i] = SoundBankState.LoadingDescription;
            }
        }

        /// <summary>
        /// Moves the banks' loading on, then lets FMOD Studio run; called each frame
        /// </summary>
        public static void Update()
        {
            LOADING_STATE state;
            for (int i = 0; i < _banks.Length; i++)
                if (_bankStates[i] == SoundBankState.LoadingDescription)
                {
                    _banks[i].getLoadingState(out state);
                    if (state == LOADING_STATE.LOADED)
                    {
                        _banks[i].loadSampleData();
                        _bankStates[i] = SoundBankState.LoadingSampleData;
                    }
                }
                else if (_bankStates[i] == SoundBankState.LoadingSampleData)
                {
                    _banks[i].getSampleLoadingState(out state);
                    if (state == LOADING_STATE.LOADED)
                        _bankStates[i] = SoundBankState.Loaded;
                }
            _system.update();
            _sfxInstances.RemoveAll(instance => !instance.isValid());
        }

        /// <summary>
        /// Unloads the banks and stops FMOD Studio
        /// </summary>
        public static void Release()
        {
            for (int i = 0; i < _banks.Length; i++)
            {
                _banks[i].unload();
                _bankStates[i] = SoundBankState.Unloaded;
            }
            _system.release();
        }

        /// <summary>
        /// SoundEvent of an event path: its folders joined make the name ("UI/Scroll" is UIScroll),
        /// None when no SoundEvent has that name
        /// </summary>
        public static SoundEvent LoadEvent(string path)
        {
            Enum.TryParse(path.Replace("/", ""), out SoundEvent sound);
            return sound;
        }

        /// <summary>
        /// New instance of a sound, not started; an invalid one for None
        /// </summary>
        static EventInstance Create(SoundEvent sound, float volume)
        {
            EventInstance instance = default;
            if (sound == SoundEvent.None)
                return instance;
            if (!_events[(int)sound].isValid())
                _system.getEvent("event:/" + sound, out _events[(int)sound]);
            _events[(int)sound].createInstance(out instance);
            instance.setVolume(volume);
            return instance;
        }

        /// <summary>
        /// New sound effect instance, not started, for the caller to play, stop and release
        /// </summary>
        public static EventInstance CreateInstance(SoundEvent sound)
        {
            EventInstance instance = Create(sound, _sfxVolume);
            _sfxInstances.Add(instance);
            return instance;
        }

        /// <summary>
        /// Starts a sound effect and gives its instance, for the caller to stop and release
        /// </summary>
        public static EventInstance PlayLevelSoundInstance(SoundEvent sound)
        {
            EventInstance instance = CreateInstance(sound);
            instance.start();
            return instance;
        }

        /// <summary>
        /// Plays a sound effect to its end
        /// </summary>
        public static void PlayLevelSound(SoundEvent sound)
        {
            PlayLevelSoundInstance(sound).release();
        }

        public static void PlayLevelSound(string path)
        {
            PlayLevelSound(LoadEvent(path));
        }

        /// <summary>
        /// Plays a stored instance again from its start
        /// </summary>
        public static void PlayLevelSound(EventInstance instance)
        {
            instance.start();
        }

        /// <summary>
        /// Stops the music playing and starts another; None stops the music
        /// </summary>
        public static void PlayMusic(SoundEvent music)
        {
            if (music == CurrentMusic)
                return;
            _music.stop(STOP_MODE.ALLOWFADEOUT);
            _music.release();
            CurrentMusic = music;
            _music = Create(music, _musicVolume);
            _music.start();
        }

        /// <summary>
        /// Sets the music and sfx volumes, from 0 to 1, on what plays and what will play
        /// </summary>
        public static void SetVolumes(float music, float sfx)
        {
            _musicVolume = music;
            _sfxVolume = sfx;
            _music.setVolume(music);
            foreach (EventInstance instance in _sfxInstances)
                instance.setVolume(sfx);
        }
    }
}
