/*
 * Saves and loads ISavable objects as Json.NET text files, optionally passing the text through
 * EncryptDecrypt on the way out and again on the way in. The encrypt flag given to Load must
 * therefore match the one used with Save.
 */
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public static class SaveHelper {
    public static string _key = "SAVE_FILE_KEY_PLACEHOLDER";
    /// <summary>
    /// Replace makes the deserializer build new collections instead of adding saved items to the
    /// ones a constructor already created, as HighscoreData's constructor does.
    /// </summary>
    public static JsonSerializerSettings _jsonSerializerSettings = new JsonSerializerSettings {
        ObjectCreationHandling = ObjectCreationHandling.Replace
    }; 

    public static void Save<T>(string path, T data, bool encrypt = false) where T : ISavable {
        string text = JsonConvert.SerializeObject(data, _jsonSerializerSettings);

        if (encrypt) {
            text = EncryptDecrypt(text);
        }

        File.WriteAllText(path, text);
    }

    /// <summary>
    /// Returns default, which is null for class types, when the file is missing or the text cannot
    /// be deserialized; only the second case is logged.
    /// </summary>
    public static T Load<T>(string path, bool encrypt = false) where T : ISavable {
        if (File.Exists(path)) {
            string text = File.ReadAllText(path);

            if (encrypt) {
                text = EncryptDecrypt(text);
            }

            try {
                T data = JsonConvert.DeserializeObject<T>(text, _jsonSerializerSettings);
                return data;
            } catch (System.Exception) {
                Debug.LogError("Deserialization of " + typeof(T) + " failed. Perhaps it's corrupted.");
            }  
        }
        
        return default;
    }

    public static void Delete(string path) {
        if (File.Exists(path)) {
            File.Delete(path);
        }
    }

    /// <summary>
    /// Each character is XORed with the key character at position i mod key length, and applying
    /// this twice gives the text back, so Save and Load share the method.
    /// </summary>
    private static string EncryptDecrypt(string text) {
        var sb = new System.Text.StringBuilder();

        for (int i = 0; i < text.Length; i++) {
            sb.Append((char)(text[i] ^ _key[i % _key.Length]));
        }

        return sb.ToString();
    }
}
