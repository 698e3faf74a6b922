// Stand-in for Crosstales RT-Voice: prints what would be spoken.
using System;
using UnityEngine;

namespace Crosstales.RTVoice
{
    public class LiveSpeaker : MonoBehaviour
    {
        /// <summary>
        /// This prints the text instead of speaking it aloud.
        /// </summary>
        public void Speak(string text) => Console.WriteLine("speak: " + text);

        public void Silence() { }
    }

    public static class Speaker
    {
        public static void Pause() => Console.WriteLine("speech: paused");

        public static void UnPause() => Console.WriteLine("speech: resumed");
    }
}
