/*
 * Keeps the game's content lists on a singleton and answers lookups into them. Most getters scan
 * their list for an entry with a matching ID. GetParticle indexes by position, and the audio
 * getters match a clip's object name. Every getter returns null rather than throwing when its list
 * is null or nothing matches, so callers must check the result.
 */
using System.Collections.Generic;
using UnityEngine;

public class Database : Singleton<Database> {
    public List<Wrestler> wrestlers;
    public List<GameMode> gameModes;
    public List<Stage> stages;
    public List<Item> items;
    public List<Title> titles;
    public List<GameObject> particles;
    public List<AudioClip> soundEffects;
    public List<AudioClip> backgroundPieces;
    public RuntimeAnimatorController firstController;
    public RuntimeAnimatorController secondController;

    protected override void UponAwake() { }

    protected override void UponDestroy() { }

    /// <summary>
    /// Stores the caller's list itself, so later changes the caller makes to that list show up in
    /// lookups.
    /// </summary>
    public void Init(List<Wrestler> wrestlers) {
        this.wrestlers = wrestlers;
    }

    /// <summary>
    /// The list size is checked before the linear search by ID. An id of Count or more returns null
    /// even if some entry carries that ID, so IDs are expected to lie below the list's length. With
    /// three wrestlers, id 3 returns null without any search. GetItem, GetTitle, GetStage and
    /// GetGameMode follow the same pattern.
    /// </summary>
    public Wrestler GetWrestler(int id) {
        if (wrestlers == null || id >= wrestlers.Count) {
            return null;
        }

        for (int i = 0; i < wrestlers.Count; i++) {
            if (wrestlers[i].ID == id) {
                return wrestlers[i];
            }
        }
        return null;
    }

    public Item GetItem(int id) {
        if (items == null || id >= items.Count) {
            return null;
        }

        for (int i = 0; i < items.Count; i++) {
            if (items[i].ID == id) {
                return items[i];
            }
        }
        return null;
    }

    public Title GetTitle(int id) {
        if (titles == null || id >= titles.Count) {
            return null;
        }

        for (int i = 0; i < titles.Count; i++) {
            if (titles[i].ID == id) {
                return titles[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Here the id is a list position, not an ID field, so id 2 returns whatever prefab sits at
    /// index 2.
    /// </summary>
    public GameObject GetParticle(int id) {
        if (particles == null || id >= particles.Count) {
            return null;
        }
        return particles[id];
    }

    public Stage GetStage(int id) {
        if (stages == null || id >= stages.Count) {
            return null;
        }

        for (int i = 0; i < stages.Count; i++) {
            if (stages[i].ID == id) {
                return stages[i];
            }
        }
        return null;
    }

    public GameMode GetGameMode(int id) {
        if (gameModes == null || id >= gameModes.Count) {
            return null;
        }

        for (int i = 0; i < gameModes.Count; i++) {
            if (gameModes[i].ID == id) {
                return gameModes[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Returns null when there are no game modes at all, but an empty list when modes exist and
    /// none is an OfflineMode. The result is a new list sorted by ascending ID.
    /// </summary>
    public List<GameMode> GetOfflineGameModes() {
        List<GameMode> list = new List<GameMode>();
        if (gameModes == null || gameModes.Count == 0) {
            return null;
        }

        for (int i = 0; i < gameModes.Count; i++) {
            if (gameModes[i] as OfflineMode != null) {
                list.Add(gameModes[i]);
            }
        }
        list.Sort(delegate (GameMode x, GameMode y) {
            return x.ID.CompareTo(y.ID);
        });
        return list;
    }

    public List<GameMode> GetOnlineGameModes() {
        List<GameMode> list = new List<GameMode>();
        if (gameModes == null || gameModes.Count == 0) {
            return null;
        }

        for (int i = 0; i < gameModes.Count; i++) {
            if (gameModes[i] as OnlineMode != null) {
                list.Add(gameModes[i]);
            }
        }

        list.Sort(delegate (GameMode x, GameMode y) {
            return x.ID.CompareTo(y.ID);
        });
        return list;
    }

    /// <summary>
    /// Compares the clip's object name exactly and returns the first match.
    /// </summary>
    public AudioClip GetSoundEffect(string soundName) {
        if (soundEffects == null || soundEffects.Count == 0) {
            return null;
        }

        for (int i = 0; i < soundEffects.Count; i++) {
            if (soundEffects[i].name == soundName) {
                return soundEffects[i];
            }
        }
        return null;
    }

    public AudioClip GetBackgroundPiece(string pieceName) {
        if (backgroundPieces == null || backgroundPieces.Count == 0) {
            return null;
        }

        for (int i = 0; i < backgroundPieces.Count; i++) {
            if (backgroundPieces[i].name == pieceName) {
                return backgroundPieces[i];
            }
        }
        return null;
    }
}
