/*
 * Drives AudioDownloader on the stub engine: a local MP3 must play at the given point from an
 * object named sfxthingy that vanishes once the clip's length has passed, and a missing file must
 * log an error and remove the object.
 */
using System;
using System.IO;
using UnityEngine;
using VoidPaid.Classes;
using Xunit;

public class AudioDownloaderTests
{
    private static readonly string tone = new Uri(Path.GetFullPath(AppContext.BaseDirectory + "../../../../example/tone.mp3")).AbsoluteUri;

    [Fact]
    public void PlaysTheMp3AtThePointThenRemovesIt()
    {
        Vector3 point = new Vector3(1f, 2f, 3f);
        AudioDownloader.PlayAudioFromUrl(tone, point, 0.5f);
        Engine.Step();
        GameObject sfx = GameObject.Find("sfxthingy");
        AudioSource source = sfx.GetComponent<AudioSource>();
        Assert.Equal(point, sfx.transform.position);
        Assert.True(source.isPlaying);
        Assert.Equal(0.5f, source.volume);
        Assert.Equal(1f, source.spatialBlend);
        Assert.Equal(0f, source.dopplerLevel);
        // 22 MPEG-2 frames of 576 samples at 22050 Hz.
        Assert.Equal(22 * 576 / 22050f, source.clip.length, 4);
        float end = Time.time + source.clip.length;
        // The loop stops one step short of the clip's end, so the object must survive now and be
        // gone after the next step.
        while (Time.time + Time.deltaTime < end)
        {
            Engine.Step();
        }
        Assert.True(sfx != null);
        Engine.Step();
        Assert.True(sfx == null);
    }

    [Fact]
    public void MissingFileLogsTheErrorAndRemovesTheObject()
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        AudioDownloader.PlayAudioFromUrl(tone + ".missing", Vector3.zero);
        GameObject sfx = GameObject.Find("sfxthingy");
        Engine.Step();
        Console.SetOut(console);
        Assert.Contains("Error downloading audio: ", log.ToString());
        Assert.True(sfx == null);
    }
}
