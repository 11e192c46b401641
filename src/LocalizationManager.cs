/*
 * Keeps one LocalizationManager alive across scenes, holding a key-to-text table parsed from a
 * JSON file. LoadLocalizedText starts a coroutine that requests the named file from streaming
 * assets. If the request reports an error, it requests the English file instead. It then rebuilds
 * the table and sets the ready flag. Callers poll GetIsReady before asking GetLocalizedValue for
 * strings, and it returns a placeholder for keys it lacks.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
/// <summary>
/// Used to store and manage localized text. Loads in desired language from saved file
/// </summary>
public class LocalizationManager : MonoBehaviour {
    public static LocalizationManager instance;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "Localized text not found";
    private string defaultLocFile = "localizedText_English.json";
    
    void Awake()
    {
        // The first instance becomes the shared one; a later copy destroys its own object, so only
        // one table is ever used.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);   
        }
        DontDestroyOnLoad(gameObject);
    }

    public void LoadLocalizedText(string fileName) {
        StartCoroutine(GetJsonDataAndroid(fileName));
    }

    IEnumerator GetJsonDataAndroid(string fileName)
    {
        // Streaming assets are fetched through WWW rather than File, so the same path works
        // wherever the platform stores them.
        string filePath = Path.Combine(Application.streamingAssetsPath, fileName);
        WWW www = new WWW(filePath);
        yield return www;

        // A failed request, for example a language file that does not exist, is disposed and
        // replaced by a request for the default English file.
        if (!string.IsNullOrEmpty(www.error))
        {
            www.Dispose();
            filePath = Path.Combine(Application.streamingAssetsPath, defaultLocFile);
            www = new WWW(filePath);
        }
        
        yield return www;
        
        LoadLocalizedDataFromText(www.text);
        www.Dispose();
        // The ready flag is set only after the table is filled, so pollers never see a half-built
        // table.
        isReady = true;
    }
    /// <summary>
    /// Synchronous variant that reads from a folder under Application.dataPath, with the same
    /// English fallback when the named file does not exist.
    /// </summary>
    void LoadLocalized(string pathAppend, string filename) {
        string filePath = Path.Combine(Application.dataPath + pathAppend, filename);
        if (File.Exists(filePath)) {
            LoadLocalizedDataFromText(File.ReadAllText (filePath));
        }
        else {
            filePath = Path.Combine(Application.dataPath + pathAppend, defaultLocFile);
            LoadLocalizedDataFromText(File.ReadAllText (filePath));
        }
        isReady = true;
    }
    void LoadLocalizedDataFromText(string dataAsJson) {
        // Each load replaces the whole table, so no keys from an earlier language remain;
        // Dictionary.Add throws if the JSON repeats a key.
        localizedText = new Dictionary<string,string> ();
        LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(dataAsJson);
        for (int i = 0; i < loadedData.items.Length; i++) {
            localizedText.Add (loadedData.items [i].key, loadedData.items [i].value);
        }
    }
    /// <summary>
    /// Call this only after a load has finished, because the table is created during loading.
    /// </summary>
    public string GetLocalizedValue(string key) {
        string result = missingTextString;
        if (localizedText.ContainsKey (key)) {
            result = localizedText [key];
        }
        return result;
    }

    public bool GetIsReady(){
        return isReady;
    }
}
