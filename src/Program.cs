using Crosstales.RTVoice;
using UnityEngine;

/// <summary>
/// The start: creates what the game's scene held, then hands over to the player, which runs the
/// [RuntimeInitializeOnLoadMethod] methods and the frames.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var gameManager = new GameObject("GameManager");
        var speaker = gameManager.AddComponent<LiveSpeaker>();
        gameManager.AddComponent<GameManager>().speaker = speaker;
        new GameObject("MainGame").AddComponent<MainGame>();
        Player.Run(typeof(Program).Assembly);
    }
}
