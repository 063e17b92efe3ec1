/*
 * Stores one SaveData per save version under Application.persistentDataPath, using the project's
 * Serializer for the file I/O. Load and CreateSave both end in LoadDatabase, which copies the
 * saved per-wrestler and per-title data back into Database's entries. The Serializable classes
 * below make up the saved tree: profile, two progress records, properties with inventory, and
 * config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

public class SaveManager : Singleton<SaveManager> {

    private readonly string saveFile = "/Savedata";
    private readonly string extension = ".daan";
    private readonly float version = 0.1f;

    [SerializeField] private SaveData saveData;
    public SaveData SaveData { get { return saveData; } set { saveData = value; } }

    protected override void UponAwake() { }

    protected override void UponDestroy() { }

    /// <summary>
    /// Returns false when no file exists. Otherwise the file is loaded and pushed into Database,
    /// and the result tells whether loading gave a non-null SaveData.
    /// </summary>
    public bool Load() {
        if (Serializer.SaveExists<SaveData>(SavePath())) {
            saveData = Serializer.Load<SaveData>(SavePath());
            LoadDatabase();
            return saveData != null;
        }
        return false;
    }

    public void Save() {
        if (saveData != null) {
            Serializer.Save<SaveData>(SavePath(), saveData);
        }
    }

    /// <summary>
    /// New profiles start with 1000 money, an empty inventory, Normal difficulty, a 30-second match
    /// time and 2 rounds. The wrestler and title entries are taken from Database's current data.
    /// </summary>
    public void CreateSave(string username) {
        SaveProgress progress = new SaveProgress();
        SaveProgress onlineProgress = new SaveProgress();
        SaveProperties properties = new SaveProperties();
        properties.money = 1000;
        properties.inventory = new List<PlayerItem>();
        properties.wrestlerData = Database.Instance.wrestlers.Select(x => x.SaveData).ToList();
        properties.titleData = Database.Instance.titles.Select(x => x.SaveData).ToList();
        SaveConfig config = new SaveConfig();
        config.difficultyMode = DifficultyMode.Normal;
        config.matchTime = 30;
        config.rounds = 2;
        SaveData saveData = new SaveData(username, progress, onlineProgress, properties, config, version);
        Serializer.Save<SaveData>(SavePath(), saveData);
        // Reloads from disk when the write produced a file. Otherwise it keeps the in-memory copy
        // and tries to save it once more.
        if (Serializer.SaveExists<SaveData>(SavePath())) {
            this.saveData = Serializer.Load<SaveData>(SavePath());
        } else {
            this.saveData = saveData;
            Serializer.Save<SaveData>(SavePath(), this.saveData);
        }
        LoadDatabase();
    }

    private void LoadDatabase() {
        if (saveData == null) {
            return;
        }
        if (saveData.properties.wrestlerData != null && saveData.properties.wrestlerData.Count > 0) {
            // Select is used only for its side effect, and ToList forces it to run. Each entry's
            // ID is used as the index into the saved list, so every ID must be a valid index there
            // or the lookup throws.
            Database.Instance.wrestlers.Select(x => {
                x.SaveData = saveData.properties.wrestlerData[x.ID];
                return x;
            }).ToList();
        }
        if (saveData.properties.titleData != null && saveData.properties.titleData.Count > 0) {
            Database.Instance.titles.Select(x => {
                x.SaveData = saveData.properties.titleData[x.ID];
                return x;
            }).ToList();
        }
    }

    public void DeleteSaveFile() {
        if (File.Exists(SavePath())) {
            File.Delete(SavePath());
        }
    }

    /// <summary>
    /// With version 0.1 the invariant-culture text "0.1" becomes "0_1", giving a file named
    /// Savedata0_1.daan; a new version number therefore points at a different file.
    /// </summary>
    public string SavePath() {
        return Application.persistentDataPath + saveFile + VersionText() + extension;
    }

    private string VersionText() {
        return version.ToString(System.Globalization.CultureInfo.InvariantCulture).Replace('.', '_').Trim();
    }
}

[Serializable]
public class SaveData {

    public string username;
    public SaveProgress progress;
    public SaveProgress onlineProgress;
    public SaveProperties properties;
    public SaveConfig config;
    public float version;

    public SaveData(string username, SaveProgress progress, SaveProgress onlineProgress, SaveProperties properties, SaveConfig config, float version) {
        this.username = username;
        this.progress = progress;
        this.onlineProgress = onlineProgress;
        this.properties = properties;
        this.config = config;
        this.version = version;
    }
}

[Serializable]
public class SaveProgress {

    public int wins;
    public int losses;
    public int draws;
    public int championships;
    public int championshipWins;
    public int knockouts;
    public int knockdowns;
    public int knockoutsReceived;
    public int knockdownsReceived;
}

[Serializable]
public class SaveConfig {
    public DifficultyMode difficultyMode;
    public float matchTime;
    public int rounds;
}

[Serializable]
public class SaveProperties {

    public int money;
    public List<PlayerItem> inventory;
    public List<SaveWrestlerData> wrestlerData;
    public List<SaveTitleData> titleData;

    /// <summary>
    /// Creates the list on first use. An existing entry grows by the amount clamped to 0–999, so a
    /// negative amount leaves it unchanged. A new entry stores the amount exactly as given.
    /// </summary>
    public void AddInventoryItem(int id, int amount) {
        if (inventory == null) {
            inventory = new List<PlayerItem>();
        }
        if (inventory.Count != 0) {
            for (int i = 0; i < inventory.Count; i++) {
                if (inventory[i].itemID == id) {
                    inventory[i].amount += Mathf.Clamp(amount, 0, 999);
                    return;
                }
            }
        }
        inventory.Add(new PlayerItem(id, amount));
    }
}

[Serializable]
public class PlayerItem {
    public int itemID;
    public int amount;

    public PlayerItem(int itemID, int amount) {
        this.itemID = itemID;
        this.amount = amount;
    }
}
