// Stand-in for Bayat's Save Game Pro: saves each value as JSON (Newtonsoft.Json) in the game's data folder.
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace BayatGames.SaveGamePro
{
    public static class SaveGame
    {
        static string PathOf(string identifier) => Path.Combine(Application.persistentDataPath, identifier + ".json");

        public static void Save(string identifier, object value) =>
            File.WriteAllText(PathOf(identifier), JsonConvert.SerializeObject(value, Formatting.Indented));

        public static T Load<T>(string identifier) =>
            File.Exists(PathOf(identifier)) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(PathOf(identifier))) : default;
    }
}
