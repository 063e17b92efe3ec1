/*
 * Runs a fight from selection to result. StartFight reads the choices from SelectionManager, Init
 * spawns both wrestler prefabs and attaches human or AI components, and coroutines drive the
 * announce, timer and round phases. A round ends in EndRound, which hands off to WaitKO; WaitKO
 * scores the round, decides whether the match is over and passes to FinishFight. FinishFight saves
 * progress, then reloads the scene, loads the versus screen or returns to the main menu. The
 * per-player fight states, roffoMode and roffoInitiator are the shared state other components
 * poll. The roffo sequence runs InitiateRoffo, EndRoffoPrepare and EndRoffoSmash, with RoffoHit
 * and RoffoSmash moving the resistance bar between them.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FightManager : Singleton<FightManager> {

    /// <summary>
    /// ResetValues sets both states to Idle, and the coroutines below move them through Lewato,
    /// Standby, Roffo and Extras.
    /// </summary>
    public WrestlerState firstFightState;
    public WrestlerState secondFightState;
    public RoffoMode roffoMode;
    public float roffoCharge;
    public PlayerNumber roffoInitiator;

    public GameObject firstPlayer;
    public GameObject secondPlayer;
    /// <summary>
    /// winner is the current round's result and finalWinner the match's; None on either means
    /// undecided or drawn.
    /// </summary>
    public PlayerNumber winner;
    public PlayerNumber finalWinner;
    public WinType winType;
    public int firstPlayerPoints;
    public int secondPlayerPoints;
    public PlayerMode firstPlayerMode;
    public PlayerMode secondPlayerMode;

    public int maxMatches;
    public int matches;
    public int maxRounds;
    public int rounds;
    public int timeLeft;
    /// <summary>
    /// Passed to the UI countdown that follows a match the first player did not win, while
    /// ContinueFight is accepted.
    /// </summary>
    public int maxCountdown = 9;

    public bool countingDown;
    public bool continueFight;

    public float maxMatchTime;
    /// <summary>
    /// Time.time of the round's first EndRound; 0 means no round end yet.
    /// </summary>
    public float koTime;
    /// <summary>
    /// Stops a second WaitKO from starting while one is running.
    /// </summary>
    private bool koTimeLock;
    public float maxSecondMatchTime = 10f;
    public float maxThirdMatchTime = 10f;
    /// <summary>
    /// Window in seconds after the first round end within which another round end turns the round
    /// into a draw; WaitKO also waits this long.
    /// </summary>
    public float minKoTime = 1f;
    /// <summary>
    /// PrepareRoffo waits until the wrestlers are at most this far apart.
    /// </summary>
    public float minRoffoDistance = 2f;

    public bool draw;
    public bool streak;

    /// <summary>
    /// Both are set to 1 or 2 at round end and reset to 1 by ResetValues; this class only sets
    /// them.
    /// </summary>
    public int knockdownType;
    public int danceType;

    public bool initialized;

    public Transform firstPlayerSpot;
    public Transform secondPlayerSpot;
    public FightUIManager uiScript;
    public FightReferencer referencerScript;
    public GameCam camScript;

    protected override void UponAwake() { }

    protected override void UponDestroy() { }

    public void Init(int maxRounds, int maxMatches, float maxMatchTime, Wrestler firstWrestlerData, PlayerMode firstPlayerMode,
        Wrestler secondWrestlerData, PlayerMode secondPlayerMode) {
        this.maxRounds = maxRounds;
        this.maxMatches = maxMatches;
        this.maxMatchTime = maxMatchTime;
        this.firstPlayerMode = firstPlayerMode;
        this.secondPlayerMode = secondPlayerMode;
        // Match count survives scene reloads on this singleton; it starts at 1, is raised by
        // UpdateEndMatch and is cleared by EndFight for the next run. A run starts on a streak,
        // which a lost or drawn match ends.
        streak = matches == 0 ? true : streak;
        matches = matches == 0 ? 1 : matches;
        // Scene objects are looked up on every call, because ResetReferences drops the held player
        // and spot references before each scene load.
        referencerScript = FindObjectOfType<FightReferencer>();
        firstPlayerSpot = referencerScript.firstPlayerSpot;
        secondPlayerSpot = referencerScript.secondPlayerSpot;
        camScript = FindObjectOfType<GameCam>();
        uiScript = FindObjectOfType<FightUIManager>();
        
        // Instantiate wrestlers and add their components
        firstPlayer = Instantiate(firstWrestlerData.Prefab, firstPlayerSpot.position, firstPlayerSpot.rotation);
        secondPlayer = Instantiate(secondWrestlerData.Prefab, secondPlayerSpot.position, secondPlayerSpot.rotation);
        AddComponents(firstPlayer, secondPlayer, firstWrestlerData, PlayerNumber.First, firstPlayerMode);
        AddComponents(secondPlayer, firstPlayer, secondWrestlerData, PlayerNumber.Second, secondPlayerMode);
    }

    /// <summary>
    /// Attaches either the human control components or the AI ones; a mode that is neither leaves
    /// the prefab bare. Both branches aim IK at the opponent's hand and head points, found by tag.
    /// </summary>
    private void AddComponents(GameObject go, GameObject opponentGo, Wrestler wrestlerData, PlayerNumber number, PlayerMode playerMode) {
        if (playerMode == PlayerMode.Player) {
            // Setup player data. Brain, Attk, Move & sub-scripts
            PlayerInfo info = go.AddComponent<PlayerInfo>();
            info.Init(wrestlerData, number, opponentGo);
            go.AddComponent<PlayerMove>();
            go.AddComponent<PlayerState>();
            go.AddComponent<PlayerAttack>();
            go.AddComponent<PlayerHit>();
            PlayerIK ik = go.AddComponent<PlayerIK>();
            ik.Init(opponentGo.transform.GetTransformByTag("LeftHandPoint"),
                opponentGo.transform.GetTransformByTag("RightHandPoint"),
                opponentGo.transform.GetTransformByTag("HeadPoint"));
        } else if (playerMode == PlayerMode.AI) {
            // Setup AI data. Brain, Attk, State
            AIBrain brain = go.AddComponent<AIBrain>();
            go.AddComponent<AIState>();
            brain.Init(wrestlerData, number, opponentGo);
            AIIK ik = go.AddComponent<AIIK>();
            ik.Init(opponentGo.transform.GetTransformByTag("LeftHandPoint"),
                opponentGo.transform.GetTransformByTag("RightHandPoint"),
                opponentGo.transform.GetTransformByTag("HeadPoint"));
        }
    }

    public void StartFight() {
        Init(SelectionManager.Instance.GetRounds(), SelectionManager.Instance.GetMatches(),
            SelectionManager.Instance.GetMatchTime(), SelectionManager.Instance.GetPlayer(), 
            SelectionManager.Instance.PlayerWrestlerMode, SelectionManager.Instance.GetOpponent(),
            SelectionManager.Instance.OpponentWrestlerMode);

        // Once initialized is set, a call keeps rounds and points and only clears per-round
        // values. FinishFight clears the flag before a new match so that match starts from
        // scratch.
        if (initialized) {
            ResetValues(false);
            StartCoroutine(PrepareFight());
        } else {
            ResetValues(true);
            StartCoroutine(PreludeFight());
            initialized = true;
        }
    }

    private void SetWinner(PlayerNumber loser) {
        winner = loser == PlayerNumber.First ? PlayerNumber.Second : PlayerNumber.First;
    }

    /// <summary>
    /// Both wrestlers may call this. The first call stamps koTime and names the other player
    /// winner. A later call within minKoTime makes the round a draw: a first call at t=10.0 and a
    /// second at 10.6 with minKoTime 1 gives a draw, while a second at 11.2 leaves the first
    /// winner.
    /// </summary>
    public void EndRound(PlayerNumber loser, WinType winType) {
        this.winType = winType;
        if (koTime == 0f) {
            koTime = Time.time;
            SetWinner(loser);
            // The upper bound of Random.Range on ints is exclusive, so this picks dance 1 or 2.
            danceType = Random.Range(1, 3);
        } else {
            if (Time.time - koTime <= minKoTime) {
                winner = PlayerNumber.None;
                draw = true;
            }
        }
        uiScript.StopTimer();

        if (!koTimeLock) {
            StartCoroutine(WaitKO());
        }
    }

    /// <summary>
    /// A drawn round scores for both players, and points are capped at maxRounds. With maxRounds 3,
    /// a draw at 2–2 gives 3–3, which SetFinalWinner turns into a drawn match.
    /// </summary>
    private void UpdateEndRound() {
        rounds++;

        if (winner == PlayerNumber.First) {
            firstPlayerPoints++;
        } else if (winner == PlayerNumber.Second) {
            secondPlayerPoints++;
        } else {
            firstPlayerPoints++;
            secondPlayerPoints++;
        }
        firstPlayerPoints = firstPlayerPoints > maxRounds ? maxRounds : firstPlayerPoints;
        secondPlayerPoints = secondPlayerPoints > maxRounds ? maxRounds : secondPlayerPoints;
    }

    /// <summary>
    /// True when the score is level one point short of winning, such as 2–2 with maxRounds 3.
    /// </summary>
    public bool IsFinalRound() {
        return firstPlayerPoints == secondPlayerPoints && firstPlayerPoints == maxRounds - 1;
    }

    /// <summary>
    /// Accepted only while the post-match countdown runs, and only once; FinishFight reads
    /// continueFight after the countdown.
    /// </summary>
    public void ContinueFight() {
        if (!countingDown || continueFight) {
            return;
        }
        continueFight = true;
        uiScript.StopCountdown();
    }

    /// <summary>
    /// Returns the roffo initiator's state, or the first player's when no roffo has started.
    /// </summary>
    public WrestlerState GetPriorityFightState() {
        if (roffoInitiator != PlayerNumber.None) {
            if (roffoInitiator == PlayerNumber.First) {
                return firstFightState;
            } else if (roffoInitiator == PlayerNumber.Second) {
                return secondFightState;
            }
        }
        return firstFightState;
    }

    public WrestlerState GetFightState(PlayerNumber number) {
        if (number == PlayerNumber.First) {
            return firstFightState;
        } else if (number == PlayerNumber.Second) {
            return secondFightState;
        }
        // Any number other than First or Second yields Idle.
        return WrestlerState.Idle;
    }

    public void InitiateRoffo(PlayerNumber initiator) {
        // Allows one roffo per round: later calls are ignored until ResetValues clears
        // roffoInitiator.
        if (roffoInitiator != PlayerNumber.None) {
            return;
        }

        StartCoroutine(PrepareRoffo(initiator));
    }

    public void RoffoHit(float damage, PlayerNumber receiver) {
        // Damage is clamped into 0.005–0.01 and made negative when the first player receives it,
        // so the first player's side counts as positive. For example, 0.02 on the second player
        // becomes +0.01.
        damage = Mathf.Clamp(damage, 0.005f, 0.01f);
        damage = receiver == PlayerNumber.First ? (-1f * damage) : damage;
        uiScript.SetResistance(damage, true);
    }

    public void RoffoSmash(PlayerNumber attacker) {
        // Counts only in the smash phase and before a round winner exists; each smash moves the
        // bar a fixed 0.01 toward the attacker's side.
        if (roffoMode != RoffoMode.Smash || winner != PlayerNumber.None) {
            return;
        }

        if (attacker == PlayerNumber.First) {
            uiScript.SetResistance(0.01f, false);
        } else if (attacker == PlayerNumber.Second) {
            uiScript.SetResistance(-0.01f, false);
        }
        camScript.Zoom();
    }

    public void EndRoffoPrepare() {
        StartCoroutine(FinalRoffo());
    }

    /// <summary>
    /// A timeScale of 0 also holds the WaitForSeconds steps in this class's coroutines, since they
    /// wait in scaled time.
    /// </summary>
    public void Pause(bool pause) {
        if (pause) {
            Time.timeScale = 0;
            SoundManager.Instance.PauseBGM(true);
        } else {
            Time.timeScale = 1;
            SoundManager.Instance.PauseBGM(false);
        }
    }

    public void Quit() {
        EndFight();
    }

    /// <summary>
    /// The winner is set before reading the bar so the check can use it. A fill of 0.8 or more won
    /// by the first player, or 0.3 or less won by the second, picks knockdown 2; otherwise it is 1.
    /// For example, 0.85 with the first player winning gives 2, and 0.5 gives 1.
    /// </summary>
    public void EndRoffoSmash(PlayerNumber loser) {
        uiScript.EndSmashPhase();
        SetWinner(loser);
        float amount = uiScript.resistanceBar.fillAmount;
        if (amount >= 0.8 && winner == PlayerNumber.First || amount <= 0.3 && winner == PlayerNumber.Second) {
            knockdownType = 2;
        } else {
            knockdownType = 1;
        }
        EndRound(loser, WinType.Knockdown);
    }

    /// <summary>
    /// Capped at maxMatches; also moves SelectionManager to the next opponent, a step a rematch
    /// skips.
    /// </summary>
    private void UpdateEndMatch() {
        matches++;
        matches = matches > maxMatches ? maxMatches : matches;
        SelectionManager.Instance.NextOpponent();
    }

    /// <summary>
    /// Returns whether the match is decided: one player at maxRounds wins, and both at maxRounds is
    /// a draw.
    /// </summary>
    private bool SetFinalWinner() {
        if (firstPlayerPoints == maxRounds && secondPlayerPoints == maxRounds) {
            draw = true;
            finalWinner = PlayerNumber.None;
            return true;
        } else if (firstPlayerPoints == maxRounds) {
            finalWinner = PlayerNumber.First;
            return true;
        } else if (secondPlayerPoints == maxRounds) {
            finalWinner = PlayerNumber.Second;
            return true;
        }
        finalWinner = PlayerNumber.None;
        return false;
    }

    private void EndFight() {

        // Check if the fight was a Championship
        if (SelectionManager.Instance.GetGameMode().HasChampionship && firstPlayerMode == PlayerMode.Player) {
            SaveManager.Instance.SaveData.progress.championships++;
            if (finalWinner == PlayerNumber.First) {
                SaveManager.Instance.SaveData.progress.championshipWins++;
            }
            SaveManager.Instance.Save();
        }

        // Reset values & references and go to Main Menu
        ResetValues(true);
        // Zero makes the next Init start a new run with a fresh streak.
        matches = 0;
        ResetReferences();
        SoundManager.Instance.PlayBGM("Bgm3");
        SelectionManager.Instance.ResetValues();
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// With nextMatch the versus screen is loaded for a new match or a rematch. Otherwise the
    /// current scene reloads for the next round, and points are kept because initialized stays set.
    /// </summary>
    private void ReloadScene(bool nextMatch) {
        ResetReferences();
        if (nextMatch) {
            SceneManager.LoadScene("VersusScreen");
        } else {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        }
    }

    private void SaveRoundResults() {
        // Counts only for a human first player. A drawn knockout counts as both dealt and
        // received, while a drawn knockdown is not counted.
        if (firstPlayerMode == PlayerMode.Player) {
            if (draw) {
                if (winType == WinType.Knockout) {
                    SaveManager.Instance.SaveData.progress.knockouts++;
                    SaveManager.Instance.SaveData.progress.knockoutsReceived++;
                }
            } else {
                if (winner == PlayerNumber.First) {
                    if (winType == WinType.Knockdown) {
                        SaveManager.Instance.SaveData.progress.knockdowns++;
                    } else if (winType == WinType.Knockout) {
                        SaveManager.Instance.SaveData.progress.knockouts++;
                    }
                } else if (winner == PlayerNumber.Second) {
                    if (winType == WinType.Knockdown) {
                        SaveManager.Instance.SaveData.progress.knockdownsReceived++;
                    } else if (winType == WinType.Knockout) {
                        SaveManager.Instance.SaveData.progress.knockoutsReceived++;
                    }
                }
            }
        }
    }

    private void SaveMatchResults() {
        if (firstPlayerMode == PlayerMode.Player) {
            // The match's result, not its last round's: a drawn last round can still settle it.
            if (finalWinner == PlayerNumber.None) {
                streak = false;
                SaveManager.Instance.SaveData.progress.draws++;
            } else {
                if (finalWinner == PlayerNumber.First) {
                    SaveManager.Instance.SaveData.progress.wins++;
                    // With matchReward 100, completionReward 500 and streakReward 200, winning the
                    // last match with the streak intact pays 800; an earlier match win pays 100.
                    int prize = SelectionManager.Instance.GetGameMode().ModeRewards.matchReward;
                    if (matches == maxMatches) {
                        prize += SelectionManager.Instance.GetGameMode().ModeRewards.completionReward;
                        if (streak) {
                            prize += SelectionManager.Instance.GetGameMode().ModeRewards.streakReward;
                        }
                    }
                    SaveManager.Instance.SaveData.properties.money += prize;
                } else if (finalWinner == PlayerNumber.Second) {
                    streak = false;
                    SaveManager.Instance.SaveData.progress.losses++;
                }
            }
        }
        // Saves even when the first slot is AI.
        SaveManager.Instance.Save();
    }

    private void ResetValues(bool startup) {
        firstFightState = WrestlerState.Idle;
        secondFightState = WrestlerState.Idle;
        roffoMode = RoffoMode.Charge;
        
        koTime = 0f;
        winner = PlayerNumber.None;
        winType = WinType.None;
        roffoInitiator = PlayerNumber.None;

        draw = false;
        koTimeLock = false;
        
        danceType = 1;
        knockdownType = 1;
        // startup also resets the round counter, points, final winner and countdown flags; without
        // it they carry into the next round of the same match.
        if (startup) {
            rounds = 1;
            firstPlayerPoints = 0;
            secondPlayerPoints = 0;
            finalWinner = PlayerNumber.None;
            countingDown = false;
            continueFight = false;
        }
    }

    private void ResetReferences() {
        firstPlayer = null;
        secondPlayer = null;
        firstPlayerSpot = null;
        secondPlayerSpot = null;
    }

    private IEnumerator PreludeFight() {
        yield return StartCoroutine(PrepareFight());
    }
    
    /// <summary>
    /// Waits for the announce before letting both wrestlers act and starting the match timer.
    /// </summary>
    private IEnumerator PrepareFight() {
        yield return StartCoroutine(uiScript.PrepareAnnounce());
        firstFightState = WrestlerState.Lewato;
        secondFightState = WrestlerState.Lewato;
        uiScript.StartTimer(maxMatchTime);
    }

    private IEnumerator WaitKO() {
        koTimeLock = true;
        // This wait leaves room for the other wrestler's round end to arrive and make the round a
        // draw. Both wrestlers then hold Extras for 6 s before scoring.
        yield return new WaitForSeconds(minKoTime);
        firstFightState = WrestlerState.Extras;
        secondFightState = WrestlerState.Extras;
        yield return new WaitForSeconds(6f);
        UpdateEndRound();
        bool matchEnded = SetFinalWinner();
        // Taken before UpdateEndMatch raises the counter.
        bool allMatchesEnded = matches == maxMatches;
        StartCoroutine(FinishFight(matchEnded, allMatchesEnded));
        koTimeLock = false;
    }

    private IEnumerator PrepareRoffo(PlayerNumber initiator) {
        // The non-initiator is held in Standby and the timer stops until the two wrestlers are
        // within minRoffoDistance; only then does the resistance bar start.
        firstFightState = WrestlerState.Standby;
        secondFightState = WrestlerState.Standby;
        if (initiator == PlayerNumber.First) {
            firstFightState = WrestlerState.Roffo;
        } else if (initiator == PlayerNumber.Second) {
            secondFightState = WrestlerState.Roffo;
        }
        roffoMode = RoffoMode.Charge;
        roffoInitiator = initiator;
        uiScript.StopTimer();
        yield return new WaitWhile(() => Vector3.Distance(firstPlayer.transform.position, secondPlayer.transform.position) > minRoffoDistance);
        yield return StartCoroutine(uiScript.StartResistance());
        uiScript.PreparePhase();
        roffoMode = RoffoMode.Prepare;
        firstFightState = WrestlerState.Roffo;
        secondFightState = WrestlerState.Roffo;
        yield return new WaitForSeconds(0.06f);
        firstFightState = WrestlerState.Standby;
        secondFightState = WrestlerState.Standby;
        yield return StartCoroutine(uiScript.PrepareRoffoAnnounce());
        firstFightState = WrestlerState.Roffo;
        secondFightState = WrestlerState.Roffo;
        // The prepare phase is timed by maxSecondMatchTime; EndRoffoPrepare then starts
        // FinalRoffo.
        uiScript.StartTimer(maxSecondMatchTime);
    }

    private IEnumerator FinalRoffo() {
        uiScript.SmashPhase();
        firstFightState = WrestlerState.Standby;
        secondFightState = WrestlerState.Standby;
        yield return StartCoroutine(uiScript.SmashRoffoAnnounce());
        firstFightState = WrestlerState.Roffo;
        secondFightState = WrestlerState.Roffo;
        // Switching to Smash is what lets RoffoSmash move the bar; this phase is timed by
        // maxThirdMatchTime.
        roffoMode = RoffoMode.Smash;
        uiScript.StartTimer(maxThirdMatchTime);
    }

    /// <summary>
    /// Saves the round first, then the match if it is decided. A match not won by the first player
    /// starts the countdown. If the player continues, the versus screen reloads without
    /// UpdateEndMatch, so the same opponent returns; otherwise EndFight runs. A win advances to the
    /// next match, and after the last match EndFight follows. An undecided match reloads the scene
    /// for the next round.
    /// </summary>
    private IEnumerator FinishFight(bool matchEnd, bool fightEnd) {
        yield return StartCoroutine(uiScript.FinishAnnounce());
        SaveRoundResults();
        if (matchEnd) {
            SaveMatchResults();
            bool matchWin = finalWinner == PlayerNumber.First;
            bool rematch = false;
            if (!matchWin) {
                countingDown = true;
                yield return StartCoroutine(uiScript.Countdown(maxCountdown));
                countingDown = false;
                // Check if user wants to continue
                if (continueFight) {
                    initialized = false;
                    continueFight = false;
                    rematch = true;
                    ReloadScene(true);
                } else if (!continueFight)  {
                    EndFight();
                }
            } else {
                initialized = false;
                UpdateEndMatch();
                ReloadScene(true);
            }
            if (fightEnd && !rematch && matchWin) {
                EndFight();
            }
        } else {
            ReloadScene(false);
        }
    }
}
