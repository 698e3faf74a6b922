// Stand-in for the AudioController plug-in: prints the sounds played and the category volumes set.
using System;
using System.Globalization;

public static class AudioController
{
    public static void Play(string audioID) => Console.WriteLine("sound: " + audioID);

    public static void SetCategoryVolume(string name, float volume) =>
        Console.WriteLine($"audio: {name} volume {volume.ToString(CultureInfo.InvariantCulture)}");
}
