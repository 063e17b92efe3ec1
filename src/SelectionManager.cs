/*
 * Holds the menu choices for a match: game mode, network mode, stage and the two wrestlers. The
 * first four are stored as indices that the getters resolve through Database, and the two player
 * modes are stored as values. Opponent helpers walk an offline mode's Opponents list, and match
 * length and rounds come either from the mode itself or from the saved config.
 */
using UnityEngine;

public class SelectionManager : Singleton<SelectionManager> {

    [SerializeField] private int gameMode;
    public int GameMode { get { return gameMode; } set { gameMode = value; } }

    [SerializeField] private NetworkMode networkMode;
    public NetworkMode NetworkMode { get { return networkMode; } set { networkMode = value; } }

    [SerializeField] private int stage;
    public int Stage { get { return stage; } set { stage = value; } }

    [SerializeField] private int playerWrestler;
    public int PlayerWrestler { get { return playerWrestler; } set { playerWrestler = value; } }

    [SerializeField] private PlayerMode playerWrestlerMode;
    public PlayerMode PlayerWrestlerMode { get { return playerWrestlerMode; } set { playerWrestlerMode = value; } }

    [SerializeField] private int opponentWrestler;
    public int OpponentWrestler { get { return opponentWrestler; } set { opponentWrestler = value; } }

    [SerializeField] private PlayerMode opponentWrestlerMode;
    public PlayerMode OpponentWrestlerMode { get { return opponentWrestlerMode; } set { opponentWrestlerMode = value; } }
    public int opponentWrestlerCount;

    protected override void UponAwake() { }

    protected override void UponDestroy() { }

    public GameMode GetGameMode() {
        return Database.Instance.GetGameMode(GameMode);
    }

    /// <summary>
    /// Only an OfflineMode can be auto-pick; any other mode returns false.
    /// </summary>
    public bool IsAutoPick() {
        GameMode gameMode = GetGameMode();
        if (gameMode as OfflineMode != null) {
            OfflineMode offlineMode = gameMode as OfflineMode;
            return offlineMode.PickMode == PickMode.AutoPick;
        }
        return false;
    }

    /// <summary>
    /// Default takes rounds from the mode; Custom takes the player's saved setting. Any other
    /// roundMode gives 0.
    /// </summary>
    public int GetRounds() {
        GameMode gameMode = GetGameMode();
        switch (gameMode.ModeMatches.roundMode) {
            case CustomMode.Default:
                return gameMode.ModeMatches.rounds;
            case CustomMode.Custom:
                return SaveManager.Instance.SaveData.config.rounds;
            default:
                return 0;
        }
    }

    public int GetMatches() {
        GameMode gameMode = GetGameMode();
        return gameMode.ModeMatches.matches;
    }

    public float GetMatchTime() {
        return SaveManager.Instance.SaveData.config.matchTime;
    }

    public Stage GetStage() {
        return Database.Instance.GetStage(Stage);
    }

    public string GetStageSceneName() {
        return GetStage().SceneName;
    }

    public Wrestler GetPlayer() {
        return Database.Instance.GetWrestler(PlayerWrestler);
    }

    public Wrestler GetOpponent() {
        return Database.Instance.GetWrestler(OpponentWrestler);
    }

    /// <summary>
    /// For offline modes this resets the walk to the first listed opponent; other modes keep the
    /// current opponent.
    /// </summary>
    public void PresetOpponent() {
        GameMode gameMode = GetGameMode();
        if (gameMode as OfflineMode != null) {
            OfflineMode offlineMode = gameMode as OfflineMode;
            opponentWrestlerCount = 0;
            OpponentWrestler = offlineMode.Opponents[0].ID;
        }
    }

    public void NextOpponent() {
        GameMode gameMode = GetGameMode();
        if (gameMode as OfflineMode != null) {
            OfflineMode offlineMode = gameMode as OfflineMode;
            if (offlineMode.Opponents == null || offlineMode.Opponents.Count == 0) {
                return;
            }
            // Advances one step and then stays on the last opponent. With 3 opponents, successive
            // calls select indices 1, 2, 2, 2 and so on.
            opponentWrestlerCount++;
            opponentWrestlerCount = opponentWrestlerCount > offlineMode.Opponents.Count - 1 ?
                Mathf.Clamp(offlineMode.Opponents.Count - 1, 0, 9999) : opponentWrestlerCount;
            OpponentWrestler = offlineMode.Opponents[opponentWrestlerCount].ID;
        }
    }

    /// <summary>
    /// Restores the default selection: offline, a human player against an AI opponent. Stage is
    /// left as it is.
    /// </summary>
    public void ResetValues() {
        GameMode = 0;
        NetworkMode = NetworkMode.Offline;
        PlayerWrestler = 0;
        OpponentWrestler = 0;
        playerWrestlerMode = PlayerMode.Player;
        opponentWrestlerMode = PlayerMode.AI;
        opponentWrestlerCount = 0;
    }
}
