/*
 * Saves and loads two things under Application.persistentDataPath: the game settings as JSON
 * through JsonUtility, and the whole story state as binary through BinaryFormatter, so everything
 * reachable from StoryHolder must be serializable. A missing file or a failed parse is logged, not
 * thrown: settings fall back to defaults and the story load returns null. Each save replaces the
 * previous file.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;

public static class DataManager
{
    const string SETTINGS_SAVE = "settings.data";
    const string TEMP_SAVE = "story.data";

    public static void SaveSettings(GameSettings settings)
    {
        string json = JsonUtility.ToJson(settings);

        File.WriteAllText(Application.persistentDataPath + "/" + SETTINGS_SAVE, json);
    }

    public static GameSettings LoadSettings(GameSettings oldSettings)
    {
        GameSettings settings = null;
        if (File.Exists(Application.persistentDataPath + "/" + SETTINGS_SAVE))
        {

            Debug.Log("Loading from " + Application.persistentDataPath + "/" + SETTINGS_SAVE);

            string json = File.ReadAllText(Application.persistentDataPath + "/" + SETTINGS_SAVE);

            try
            {
                // A parse error is logged and leaves settings null, which the check below turns
                // into fresh defaults.
                settings = JsonUtility.FromJson<GameSettings>(json);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
            }
        }

        if (settings == null)
        {
            settings = new GameSettings();
        }

        return settings;
    }

    public static void SaveStory(StoryHolder storyHolder)
    {
        BinaryFormatter formatter = new BinaryFormatter();

        string path = Application.persistentDataPath + "/" + TEMP_SAVE;

        // File.Create truncates any earlier save. The finally block closes the stream even when
        // Serialize throws, but the exception still reaches the caller.
        FileStream saveFile = File.Create(path);

        try
        {
            formatter.Serialize(saveFile, storyHolder);
        }
        finally
        {
            saveFile.Close();
        }
    }

    public static StoryHolder LoadStory()
    {
        // Stays null when no save exists or deserialization fails, so callers must treat null as
        // no saved story.
        StoryHolder storyHolder = null;
        if (File.Exists(Application.persistentDataPath + "/" + TEMP_SAVE))
        {

            Debug.Log("Loading from " + Application.persistentDataPath + "/" + TEMP_SAVE);

            BinaryFormatter formatter = new BinaryFormatter();
            FileStream loadFile = File.Open(Application.persistentDataPath + "/" + TEMP_SAVE, FileMode.Open);

            //have to make sure this doesn't just break and crash the game if file dodgy
            try
            {
                storyHolder = (StoryHolder)formatter.Deserialize(loadFile);
            }
            catch (System.Exception ex)
            {
                Debug.LogWarning(ex.Message);
                Debug.LogWarning(ex.StackTrace);
            }
            finally
            {
                loadFile.Close();
            }
        }
        return storyHolder;
    }
}
