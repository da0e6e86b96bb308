/*
 * Loads the bundled config into ConfigData.Current on Awake, then on each remote settings update
 * swaps in a cached or downloaded config when remote download is enabled. A remote config index
 * compared with the one in PlayerPrefs decides between the cached file and a fresh download.
 */
using System;
using UniRx;
using UnityEngine;
using Newtonsoft.Json;
using System.IO;

public class ConfigManager : MonoBehaviour
{
    private string configUrlKey = "configURL2";
    private string filename = "config.json";
    private void Awake() {
        FetchLocal();
        // Subscribed after the local load so a remote update lands on top of the bundled config;
        // OnDestroy removes the handler.
        RemoteSettings.Updated += RS_Updated;
    }
    
    private void OnDestroy() {
        RemoteSettings.Updated -= RS_Updated;
    }

    private void RS_Updated() {
        FetchRemote();
    }

    private void FetchLocal() {
        // The TextAsset must exist under Resources, otherwise reading its text throws.
        var configAsset = Resources.Load<TextAsset>("TapRunConfig");
        Debug.LogWarning($"Get the config: {configAsset.text}", this);
        ConfigData.Current = JsonConvert.DeserializeObject<ConfigData>(configAsset.text);
    }
    
    public void FetchRemote() {
        if (!GameSettings.RemoteDownload) return;

        int ConfigIndex = RemoteSettings.GetInt("ConfigIndex");
        // Defaults to -1 when nothing is stored, so a first run does not match the remote index
        // unless that index is also -1.
        int lastConfigIndex = PlayerPrefs.GetInt("ConfigIndex", -1);
        bool needsDownload = true;
        if (ConfigIndex == lastConfigIndex) {
            string cachedConfig = LoadFromFile();
            if (cachedConfig != null && cachedConfig.Length > 0) {
                ApplyConfigFromText(cachedConfig);
                needsDownload = false;
            }
        }

        if (!needsDownload) return;
        

        string url = RemoteSettings.GetString(configUrlKey);
        Debug.Log($"Fetching config from: {url}");
        ObservableWWW.Get(url).Subscribe((response) => {

            string path = Path.Combine(Application.persistentDataPath, filename);
            // The response is written to disk before parsing and the index is saved only after a
            // successful apply, so a response that fails to apply is fetched again on the next
            // update.
            File.WriteAllText(path, response);
            if (ApplyConfigFromText(response)) {
                PlayerPrefs.SetInt("ConfigIndex", ConfigIndex);
                Analytic.ConfigDownloaded();
            }
            
        }, (er) => {
            Debug.LogException(er);
            Analytic.LogError($"Unable to download config: {er}");
        });
    }

    private string LoadFromFile() {
        string filePath = Path.Combine(Application.persistentDataPath, filename);
        if (!File.Exists(filePath)) return null;
        return File.ReadAllText(filePath);
    }

    private bool ApplyConfigFromText(string text) {
        ConfigData newconfig = JsonConvert.DeserializeObject<ConfigData>(text);
        if (Debug.isDebugBuild) {
            Debug.LogWarning("Fetched remote config: " + newconfig);
        }
        // A null result, for example from the text "null", leaves the current config in place.
        if (newconfig != null) {
            ConfigData.Current = newconfig;
            return true;
        }
        return false;
    }
}
