/*
 * Loads and saves the shared GameData. LoadGame tries PlayerPrefs first and then falls back to the
 * binary file savedGames.gd in persistentDataPath. If neither exists it returns null, and
 * GameData.GetSharedGamedata then creates defaults.
 */
using UnityEngine;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class SaveLoad
{
    // Saves the data of the game being played.
    public static void SaveGame()
    {
        GameData.GetSharedGamedata().Save();
    }

    // Loads the game from player prefs and returns it as a GameData object.
    public static GameData LoadGame()
    {
        GameData gameData = GameData.Load();
        if (gameData == null)
            {
                if (File.Exists(Application.persistentDataPath + "/savedGames.gd"))
                {
                    // Load saved Games
                    FileStream file = File.Open(Application.persistentDataPath + "/savedGames.gd", FileMode.Open);
                    try
                    {
                        BinaryFormatter bf = new BinaryFormatter();
                        bf.Binder = new GameDataBinder();
                        // Any deserialization failure, including a type the binder rejects, is
                        // caught and replaced by a fresh default GameData rather than null.
                        gameData = (GameData)bf.Deserialize(file);
                    }
                    catch
                    {
                        gameData = new GameData();
                    }
                    finally
                    {
                        file.Close();
                    }
                }
            }


        return gameData;
    }

    /// <summary>
    /// Limits BinaryFormatter to exactly two types, GameData and int[]. Any other type named in the
    /// file throws SerializationException, which LoadGame catches.
    /// </summary>
    sealed class GameDataBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            if (typeName == typeof(GameData).FullName)
                return typeof(GameData);
            if (typeName == typeof(int[]).FullName)
                return typeof(int[]);
            throw new SerializationException("Unexpected type in save file: " + typeName);
        }
    }
}
