/*
 * Tests SoundManager's music switching and volume through FMOD Studio event instances, on the game
 * thread. IsPlaying counts an instance as playing only when its handle is still valid and its
 * state is PLAYING, so a stopped or released instance counts as not playing.
 */
using FMOD.Studio;
using ScourgeBringer;
using Xunit;

public class SoundTests
{
    static bool IsPlaying(EventInstance instance)
    {
        instance.getPlaybackState(out PLAYBACK_STATE state);
        // The && makes a released handle count as not playing, whatever state the call above
        // reported.
        return instance.isValid() && state == PLAYBACK_STATE.PLAYING;
    }

    [Fact]
    public void TitleMusicPlaysOnTitleScreen()
    {
        GameThread.EnsureTitle();
        Assert.True(GameThread.Invoke(() => SoundManager.CurrentMusic == SoundEvent.MusicMainMenu && IsPlaying(SoundManager.MusicInstance)));
    }

    [Fact]
    public void NewMusicPlaysWhileThePreviousIsStoppedAndReleased()
    {
        GameThread.Invoke(() =>
        {
            // Remembered so the music can be put back at the end for the tests that expect title
            // music.
            SoundEvent previous = SoundManager.CurrentMusic;
            SoundManager.PlayMusic(SoundEvent.MusicHub);
            EventInstance hub = SoundManager.MusicInstance;
            Assert.True(IsPlaying(hub));
            // Playing None must stop the hub music and leave no music instance playing.
            SoundManager.PlayMusic(SoundEvent.None);
            Assert.False(IsPlaying(hub));
            Assert.False(IsPlaying(SoundManager.MusicInstance));
            SoundManager.PlayMusic(previous);
            return 0;
        });
    }

    [Fact]
    public void VolumeChangeReachesPlayingMusicAndSoundEffects()
    {
        GameThread.EnsureTitle();
        GameThread.Invoke(() =>
        {
            EventInstance scroll = SoundManager.PlayLevelSoundInstance(SoundEvent.UIScroll);
            // Music goes to 0 and effects to 0.5. The volumes are read from the already playing
            // music and scroll sound.
            SoundManager.SetVolumes(0f, 0.5f);
            SoundManager.MusicInstance.getVolume(out float music);
            scroll.getVolume(out float sfx);
            // Restores full volume and frees the scroll sound before asserting, so a failed check
            // leaves nothing changed.
            SoundManager.SetVolumes(1f, 1f);
            scroll.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
            scroll.release();
            Assert.Equal((0f, 0.5f), (music, sfx));
            return 0;
        });
    }
}
