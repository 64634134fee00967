/*
 * Checks camera panning and zoom limits, which audio clips play on actions, and how music volume
 * follows emissions, events, the end of the game and the volume settings. Each test loads the
 * Cards scene with tutorials skipped and then reads the camera position or the state of named
 * AudioSource objects.
 */
using UnityEngine;
using Xunit;

public class CameraAndSoundTests : GameTest
{
    public CameraAndSoundTests()
    {
        SkipTutorials();
    }

    private static Vector3 Camera => Find<CameraMovement>().transform.position;

    private static AudioSource Source(string name)
    {
        return Find<AudioSource>(name);
    }

    [Fact]
    public void DragPansAndWheelZoomsWithinTheBounds()
    {
        Run("scene Cards", "wait 1");
        Vector3 start = Camera;

        // Dragging to the left moves the camera to the right and leaves its height unchanged.
        Run("drag 1500,200 1300,200");
        Assert.True(Camera.x > start.x);
        Assert.Equal(start.y, Camera.y);

        // One wheel step moves z by 150; ten steps stop at -1000.
        Run("scroll 1500,200 1");
        Assert.Equal(start.z + 150, Camera.z, 3);
        Run("scroll 1500,200 10");
        Assert.Equal(-1000, Camera.z);

        // A second long drag leaves x where the first one stopped, so panning is clamped at the
        // edge.
        Run("drag 1800,200 100,200");
        float edge = Camera.x;
        Run("drag 1800,200 100,200");
        Assert.Equal(edge, Camera.x);

        // After Escape is pressed, a drag in the other direction leaves the camera where it was.
        Run("key Escape", "drag 100,200 1800,200");
        Assert.Equal(edge, Camera.x);
    }

    [Fact]
    public void ActionsPlayTheirClips()
    {
        Run("scene Cards", "wait 1", "tap StopButton");
        Assert.True(Source("clip I_Select_time_Stop").isPlaying);

        Run("tap DebugToggleButton", "type EventIdInput 954", "tap SpawnEventButton");
        Assert.True(Source("clip G_event_spawn_worst").isPlaying);

        Run("type CardIdInput 110", "tap SpawnCardButton");
        Assert.True(Source("clip G_WIN").isPlaying);
    }

    [Fact]
    public void MusicFollowsEmissionsAndFadesForGameOverEventsAndTheEnd()
    {
        Run("scene Cards", "wait 1");
        Assert.Equal(SoundManager.MusicVolume, Source("ChillLoop").volume);
        Assert.Equal(0, Source("IntenseLoop").volume);

        // Adding 140 emissions shifts the mix: the intense loop plays at 140/500 of the music
        // volume and the chill loop at the remaining 360/500.
        Find<GameManager>().AddEmissions(140, Vector3.zero);
        Assert.Equal(SoundManager.MusicVolume * 140 / 500, Source("IntenseLoop").volume, 3);
        Assert.Equal(SoundManager.MusicVolume * 360 / 500, Source("ChillLoop").volume, 3);

        // Spawning event 954 silences the chill loop, which comes back to its emission-based level
        // 6.5 seconds later.
        Run("tap DebugToggleButton", "type EventIdInput 954", "tap SpawnEventButton", "wait 0.5");
        Assert.Equal(0, Source("ChillLoop").volume);
        Run("wait 6.5");
        Assert.Equal(SoundManager.MusicVolume * 360 / 500, Source("ChillLoop").volume, 3);

        // Spawning card 110 fades out both loops within 3.5 seconds.
        Run("type CardIdInput 110", "tap SpawnCardButton", "wait 3.5");
        Assert.Equal(0, Source("ChillLoop").volume);
        Assert.Equal(0, Source("IntenseLoop").volume);
    }

    [Fact]
    public void VolumeSettingsScaleSoundsAndMusic()
    {
        // The settings are set before the scene loads; the win clip's volume is then scaled by the
        // sound setting and the chill loop by the music setting.
        GameSettings.SoundVolume = 0.5f;
        GameSettings.MusicVolume = 0.25f;
        Run("scene Cards", "wait 1");

        Assert.Equal(SoundManager.MusicVolume * 0.5f, Source("clip G_WIN").volume, 3);
        Assert.Equal(SoundManager.MusicVolume * 0.25f, Source("ChillLoop").volume, 3);
    }
}
