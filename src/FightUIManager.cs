/*
 * Drives the fight screen's HUD from the two fighters' scripts held by FightManager. PresetInfo
 * must run first: it stores each fighter's PlayerInfo or AIBrain, and InitControls wires the
 * on-screen buttons to the first fighter when it is a PlayerInfo. From then on Update copies
 * health and stamina into the bars each frame, unless the resistance bar has taken over the HUD. A
 * second-by-second Invoke timer counts the round down and calls RoundTimeout, which picks a loser
 * and reports it to FightManager. Coroutines run the announcer sequences; the announcing flag
 * blocks pausing while a banner is up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

public class FightUIManager : MonoBehaviour {

    public GameObject firstPlayerHolder;
    public GameObject secondPlayerHolder;

    public Image firstPlayerHealth;
    public Image firstPlayerHealthTrail;
    public Image firstPlayerStamina;
    public Text firstPlayerName;
    public Image secondPlayerHealth;
    public Image secondPlayerHealthTrail;
    public Image secondPlayerStamina;
    public Text secondPlayerName;

    public GameObject resistanceHolder;
    public Image resistanceBar;
    /// <summary>
    /// When true, Update returns at once, so the health and stamina bars stop updating while the
    /// resistance bar is on screen.
    /// </summary>
    public bool resisting = false;

    public EventTrigger backButton;
    public EventTrigger forwardButton;
    public EventTrigger firstButton;
    public EventTrigger secondButton;
    public EventTrigger thirdButton;
    public EventTrigger fourthButton;
    public EventTrigger fifthButton;

    public Animator announcerAnimator;
    public Image announcerOverlay;
    public Text announcer;
    /// <summary>
    /// True from each Announce until AnnounceEnd runs one clip length later; Pause does nothing
    /// while it is set.
    /// </summary>
    public bool announcing;
    public Text timer;
    public float time;
    public bool timerStart;
    /// <summary>
    /// Set by RoundTimeout for a Lewato timeout and cleared by FinishAnnounce once it has shown
    /// "Timeout".
    /// </summary>
    public bool timeout;
    public bool countingDown;
    public GameObject pauseHolder;

    /// <summary>
    /// Length of whatever state animator layer 0 reports when this is read; Announce and every
    /// announce coroutine use it as the wait between banners.
    /// </summary>
    public float CurrentClipTime { get { return announcerAnimator.GetCurrentAnimatorStateInfo(0).length; } }
    public string RoundName { get { return FightManager.Instance.rounds.ToString(); } }

    /// <summary>
    /// Typed as UnityEngine.Object so it can hold either a PlayerInfo or an AIBrain; each reader
    /// tests both types with as.
    /// </summary>
    public UnityEngine.Object firstPlayerInfoScript;
    public UnityEngine.Object secondPlayerInfoScript;

    public GameCam camScript;

    void Awake() {
        camScript = FindObjectOfType<GameCam>();
    }

    void Start()
    {
        firstPlayerName.text = SelectionManager.Instance.GetPlayer().Name;
        secondPlayerName.text = SelectionManager.Instance.GetOpponent().Name;
        // "f0" formats with no decimals, so the timer starts on a whole number.
        timer.text = FightManager.Instance.maxMatchTime.ToString("f0");
    }

    /// <summary>
    /// Prefers PlayerInfo and falls back to AIBrain. Must run before Update can fill the bars,
    /// because until then both fields are null and all four type tests fail.
    /// </summary>
    public void PresetInfo() {
        firstPlayerInfoScript = FightManager.Instance.firstPlayer.GetComponent<PlayerInfo>() ? (UnityEngine.Object)FightManager.Instance.firstPlayer.GetComponent<PlayerInfo>() : FightManager.Instance.firstPlayer.GetComponent<AIBrain>();
        secondPlayerInfoScript = FightManager.Instance.secondPlayer.GetComponent<PlayerInfo>() ? (UnityEngine.Object)FightManager.Instance.secondPlayer.GetComponent<PlayerInfo>() : FightManager.Instance.secondPlayer.GetComponent<AIBrain>();
        InitControls();
    }

    public delegate void MoveButtonDelegate(bool move);
    public delegate void ActionButtonDelegate();

    /// <summary>
    /// Only the first fighter gets buttons, and only when it is a PlayerInfo. Each call appends new
    /// trigger entries, so running it twice would make one press fire the action twice.
    /// </summary>
    void InitControls() {
        if (firstPlayerInfoScript as PlayerInfo != null) {
            PlayerInfo player = firstPlayerInfoScript as PlayerInfo;
            if (player.GetComponent<PlayerMove>()) {
                PlayerMove playerMove = player.GetComponent<PlayerMove>();

                MoveButtonDelegate moveDelegate = new MoveButtonDelegate(playerMove.MoveForward);
                // PointerDown passes true and PointerUp passes false, so the fighter moves only
                // while the button is held.
                AddMoveButtonListener(forwardButton, EventTriggerType.PointerDown, moveDelegate, true);
                AddMoveButtonListener(forwardButton, EventTriggerType.PointerUp, moveDelegate, false);

                moveDelegate = new MoveButtonDelegate(playerMove.MoveBackward);
                AddMoveButtonListener(backButton, EventTriggerType.PointerDown, moveDelegate, true);
                AddMoveButtonListener(backButton, EventTriggerType.PointerUp, moveDelegate, false);
            }
            if (player.GetComponent<PlayerAttack>()) {
                PlayerAttack playerAttack = player.GetComponent<PlayerAttack>();

                ActionButtonDelegate actionDelegate = new ActionButtonDelegate(playerAttack.LightPunch);
                AddActionButtonListener(firstButton, EventTriggerType.PointerClick, actionDelegate);

                actionDelegate = new ActionButtonDelegate(playerAttack.UppercutPunch);
                AddActionButtonListener(secondButton, EventTriggerType.PointerClick, actionDelegate);

                ActionButtonDelegate roffoDelegate = new ActionButtonDelegate(playerAttack.RoffoStance);
                AddActionButtonListener(thirdButton, EventTriggerType.PointerClick, roffoDelegate);
            }
        }
    }

    void AddMoveButtonListener(EventTrigger trigger, EventTriggerType triggerType, MoveButtonDelegate moveDelegate, bool move) {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        // The lambda captures move, so each entry always passes the same value it was registered
        // with.
        entry.callback.AddListener((eventData) => { moveDelegate(move); });
        trigger.triggers.Add(entry);
    }

    void AddActionButtonListener(EventTrigger trigger, EventTriggerType triggerType, ActionButtonDelegate actionDelegate) {
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = triggerType;
        entry.callback.AddListener((eventData) => { actionDelegate(); });
        trigger.triggers.Add(entry);
    }

    /// <summary>
    /// Each bar shows current health or stamina over the value in wrestlerData.Stats. Each slot is
    /// tested for both script types; only the matching branch writes.
    /// </summary>
    void Update()
    {
        if (resisting) {
            return;
        }
        if (firstPlayerInfoScript as PlayerInfo != null) {
            PlayerInfo info = firstPlayerInfoScript as PlayerInfo;
            firstPlayerHealth.fillAmount = info.currentStats.health / info.wrestlerData.Stats.health;
            firstPlayerStamina.fillAmount = info.currentStats.stamina / info.wrestlerData.Stats.stamina;
        }
        if (firstPlayerInfoScript as AIBrain != null) {
            AIBrain info = firstPlayerInfoScript as AIBrain;
            firstPlayerHealth.fillAmount = info.currentStats.health / info.wrestlerData.Stats.health;
            firstPlayerStamina.fillAmount = info.currentStats.stamina / info.wrestlerData.Stats.stamina;
        }
        if (secondPlayerInfoScript as PlayerInfo != null) {
            PlayerInfo info = secondPlayerInfoScript as PlayerInfo;
            secondPlayerHealth.fillAmount = info.currentStats.health / info.wrestlerData.Stats.health;
            secondPlayerStamina.fillAmount = info.currentStats.stamina / info.wrestlerData.Stats.stamina;
        }
        if (secondPlayerInfoScript as AIBrain != null) {
            AIBrain info = secondPlayerInfoScript as AIBrain;
            secondPlayerHealth.fillAmount = info.currentStats.health / info.wrestlerData.Stats.health;
            secondPlayerStamina.fillAmount = info.currentStats.stamina / info.wrestlerData.Stats.stamina;
        }
    }

    /// <summary>
    /// Cancels any running countdown first so a restart never ticks twice a second. InvokeRepeating
    /// gives the first tick one second after the call, then one tick per second; StartTimer(30)
    /// shows 30, then 29 a second later, and reaches 0 after 30 seconds.
    /// </summary>
    public void StartTimer(float time) {
        StopTimer();
        this.time = time;
        timer.text = time.ToString("f0");
        timerStart = true;
        InvokeRepeating("TimerCountdown",1,1);
    }

    void TimerCountdown() {
        time--;
        timer.text = time.ToString("f0");
        // Clamps at zero for fractional times: starting from 2.5 the ticks give 1.5, 0.5, then
        // -0.5, which is shown and stored as 0 before the timeout runs.
        if (time <= 0) {
            time = 0;
            timer.text = time.ToString("f0");
            timerStart = false;
            StopTimer();
            RoundTimeout();
        }
    }

    public void StopTimer() {
        CancelInvoke("TimerCountdown");
    }

    /// <summary>
    /// What a timeout means depends on GetPriorityFightState. Lewato ends the round on health.
    /// Roffo either closes the prepare step or settles the smash on the resistance bar. Any other
    /// state does nothing.
    /// </summary>
    void RoundTimeout() {
        WrestlerState fightState = FightManager.Instance.GetPriorityFightState();
        switch (fightState) {
            case WrestlerState.Lewato:
                PlayerNumber loser = PlayerNumber.None;
                // Start at 0 so a slot with neither script type counts as zero health in the
                // comparison.
                float firstPlayerHealth = 0;
                float secondPlayerHealth = 0;
                if (firstPlayerInfoScript as PlayerInfo != null) {
                    PlayerInfo info = firstPlayerInfoScript as PlayerInfo;
                    firstPlayerHealth = info.currentStats.health;
                } else if (firstPlayerInfoScript as AIBrain != null) {
                    AIBrain info = firstPlayerInfoScript as AIBrain;
                    firstPlayerHealth = info.currentStats.health;
                }
                if (secondPlayerInfoScript as PlayerInfo != null) {
                    PlayerInfo info = secondPlayerInfoScript as PlayerInfo;
                    secondPlayerHealth = info.currentStats.health;
                } else if (secondPlayerInfoScript as AIBrain != null) {
                    AIBrain info = secondPlayerInfoScript as AIBrain;
                    secondPlayerHealth = info.currentStats.health;
                }
                // The fighter with less health loses: Second when the first has more, First when
                // it has less; equal health leaves loser as None.
                if (firstPlayerHealth > secondPlayerHealth) {
                    loser = PlayerNumber.Second;
                } else if (firstPlayerHealth < secondPlayerHealth) {
                    loser = PlayerNumber.First;
                }
                // Set before EndRound so FinishAnnounce shows "Timeout" before the result.
                timeout = true;
                FightManager.Instance.EndRound(loser,WinType.Timeout);
                break;
            case WrestlerState.Roffo:
                RoffoMode mode = FightManager.Instance.roffoMode;
                switch (mode) {
                    case RoffoMode.Prepare:
                        FightManager.Instance.EndRoffoPrepare();
                        break;
                    case RoffoMode.Smash:
                        PlayerNumber smashLoser = PlayerNumber.None;
                        // Above 0.5 the second player loses, below it the first; exactly 0.5
                        // leaves None.
                        if (resistanceBar.fillAmount > 0.5f) {
                            smashLoser = PlayerNumber.Second;
                        } else if (resistanceBar.fillAmount < 0.5f) {
                            smashLoser = PlayerNumber.First;
                        }
                        FightManager.Instance.EndRoffoSmash(smashLoser);
                        break;
                    default:
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Clearing countingDown makes Countdown break at its next loop check; the current wait still
    /// finishes.
    /// </summary>
    public void StopCountdown() {
        if (countingDown) {
            countingDown = false;
        }
    }

    /// <summary>
    /// Adds value to the bar. The clamped mode keeps it in 0.4 to 0.6, so 0.55 plus 0.1 ends at
    /// 0.6. The unclamped mode allows the full 0 to 1 range.
    /// </summary>
    public void SetResistance(float value, bool clamped) {
        resistanceBar.fillAmount += value;
        if (clamped) {
            if (resistanceBar.fillAmount > 0.6f) {
                resistanceBar.fillAmount = 0.6f;
            } else if (resistanceBar.fillAmount < 0.4f) {
                resistanceBar.fillAmount = 0.4f;
            }
        } else {
            resistanceBar.fillAmount = Mathf.Clamp(resistanceBar.fillAmount, 0, 1);
        }
    }

    /// <summary>
    /// The coroutine runs on mainScript, not on this component, so it lasts only as long as
    /// mainScript can run coroutines.
    /// </summary>
    public void TrailPlayerHealth(PlayerNumber playerNumber, MonoBehaviour mainScript) {
        // Hits land before this frame's Update, so the bars are refreshed first to show the new health.
        Update();
        if (playerNumber == PlayerNumber.First) {
            mainScript.StartCoroutine(HealthbarTrail(firstPlayerHealth.fillAmount,firstPlayerHealthTrail));
        } else if (playerNumber == PlayerNumber.Second) {
            mainScript.StartCoroutine(HealthbarTrail(secondPlayerHealth.fillAmount,secondPlayerHealthTrail));
        }
    }

    public void Pause(bool pause) {
        // Pausing is refused during an announcement and once FightManager has a winner.
        if (announcing || FightManager.Instance.winner != PlayerNumber.None) {
            return;
        }
        FightManager.Instance.Pause(pause);
        if (pause) {
            pauseHolder.SetActive(true);
        } else {
            pauseHolder.SetActive(false);
        }
    }

    /// <summary>
    /// Unpauses before quitting so the paused state does not carry past the quit.
    /// </summary>
    public void Quit() {
        FightManager.Instance.Pause(false);
        FightManager.Instance.Quit();
    }

    public void QuitGame() {
        Application.Quit();
    }

    /// <summary>
    /// Sets the text and fires the animator's Pop trigger, then clears announcing after one clip
    /// length.
    /// </summary>
    void Announce(string text) {
        announcer.text = text;
        announcerAnimator.SetTrigger("Pop");
        announcing = true;
        Invoke("AnnounceEnd", CurrentClipTime);
        camScript.AnnounceZoom();
    }

    void Announce(string text, Color color) {
        // Only the RGB channels come from color; the overlay keeps its current alpha.
        announcerOverlay.color = new Color(color.r,color.g,color.b,announcerOverlay.color.a);
        Announce(text);
    }

    void AnnounceEnd() {
        announcing = false;
    }

    string GetRoundName() {
        if (FightManager.Instance.IsFinalRound()) {
            return "Final Round";
        } else {
            return "Round " + RoundName;
        }
    }

    /// <summary>
    /// Draw is checked before the winner. In Player mode the text is from the first player's side
    /// ("You win" or "You lose"). In AI mode it names Player 1 or 2, green unless it is a draw.
    /// With no winner and no draw, or any other mode, it returns an empty string in black.
    /// </summary>
    string GetWinnerName(out Color color) {
        PlayerMode firstPlayerMode = FightManager.Instance.firstPlayerMode;
        PlayerNumber winner = FightManager.Instance.winner;
        bool draw = FightManager.Instance.draw;
        if (firstPlayerMode == PlayerMode.Player) {
            if (draw) {
                color = ColorUtils.HexToColor("#0d49a3");
                return "Draw";
            }
            if (winner == PlayerNumber.First) {
                color = ColorUtils.HexToColor("#29a329");
                return "You win";
            } else if (winner == PlayerNumber.Second) {
                color = ColorUtils.HexToColor("#AE0000FF");
                return "You lose";
            }
        } else if (firstPlayerMode == PlayerMode.AI) {
            color = ColorUtils.HexToColor("#29a329");
            if (draw) {
                color = ColorUtils.HexToColor("#0d49a3");
                return "Draw";
            }
            if (winner == PlayerNumber.First) {
                return "Player 1 wins";
            } else if (winner == PlayerNumber.Second) {
                return "Player 2 wins";
            }
        }
        color = Color.black;
        return string.Empty;
    }

    /// <summary>
    /// Leaves only the first button of those wired in InitControls in use; the fourth and fifth
    /// buttons are not touched here or in SmashPhase.
    /// </summary>
    public void PreparePhase() {
        forwardButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
        secondButton.gameObject.SetActive(false);
        thirdButton.gameObject.SetActive(false);
    }

    public void SmashPhase() {
        forwardButton.gameObject.SetActive(false);
        backButton.gameObject.SetActive(false);
        firstButton.gameObject.SetActive(false);
        secondButton.gameObject.SetActive(false);
        thirdButton.gameObject.SetActive(true);
    }

    public void EndSmashPhase() {
        resistanceHolder.GetComponent<Animator>().SetTrigger("End");
    }

    /// <summary>
    /// Three banners in order: round name, "Ready", "Fight". Each waits one clip length, so a
    /// caller that yields on this resumes after all three.
    /// </summary>
    public IEnumerator PrepareAnnounce() {
        Announce(GetRoundName());
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Ready");
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Fight",ColorUtils.HexToColor("#AE0000FF"));
        SoundManager.Instance.PlaySFX("punch");
        yield return new WaitForSeconds(CurrentClipTime);
    }

    public IEnumerator PrepareRoffoAnnounce() {
        Announce("Roffo Phase",Color.black);
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Ready",Color.black);
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Fight", ColorUtils.HexToColor("#AE0000FF"));
        SoundManager.Instance.PlaySFX("fight");
        yield return new WaitForSeconds(CurrentClipTime);
    }

    public IEnumerator SmashRoffoAnnounce() {
        Announce("Smash Phase", Color.black);
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Ready", Color.black);
        SoundManager.Instance.PlaySFX("daan");
        yield return new WaitForSeconds(CurrentClipTime);
        Announce("Smash", ColorUtils.HexToColor("#AE0000FF"));
        SoundManager.Instance.PlaySFX("punch");
        yield return new WaitForSeconds(CurrentClipTime);
    }

    /// <summary>
    /// Order is an optional "Timeout", then "KO" or "Daan" by winType, then the winner text from
    /// GetWinnerName.
    /// </summary>
    public IEnumerator FinishAnnounce() {
        if (timeout) {
            Announce("Timeout");
            SoundManager.Instance.PlaySFX("punch");
            yield return new WaitForSeconds(CurrentClipTime);
            timeout = false;
        }
        WinType winType = FightManager.Instance.winType;
        if (winType == WinType.Knockout) {
            Announce("KO",ColorUtils.HexToColor("#AE0000FF"));
            yield return new WaitForSeconds(CurrentClipTime);
        } else if (winType == WinType.Knockdown) {
            Announce("Daan", ColorUtils.HexToColor("#AE0000FF"));
            yield return new WaitForSeconds(CurrentClipTime);
        }
            Color resultColor;
            Announce(GetWinnerName(out resultColor), resultColor);
            yield return new WaitForSeconds(CurrentClipTime);
    }

    /// <summary>
    /// countdown is decreased before it is announced, so Countdown(3) shows 2, 1 and 0, one clip
    /// length apart. The counting flag only guards the body inside the loop.
    /// </summary>
    public IEnumerator Countdown(int count) {
        countingDown = true;
        bool counting = false;
        int countdown = count;
        do {
            if (!countingDown) break;
            if (!counting) {
                counting = true;
                countdown--;
                Announce(countdown.ToString());
                SoundManager.Instance.PlaySFX("daan");
                yield return new WaitForSeconds(CurrentClipTime);
                counting = false;
            }
        } while (countdown != 0);
    }

    /// <summary>
    /// After a one-second delay the trail drops by one twenty-fifth of the gap per step until it
    /// reaches the health bar. A trail at 0.8 over health at 0.6 drops 0.008 per step, about 25
    /// steps. Each step waits 0.003 seconds, so in practice it moves no faster than once a frame.
    /// </summary>
    IEnumerator HealthbarTrail(float fillAmount, Image bar) {
        yield return new WaitForSeconds(1);
        float drop = bar.fillAmount - fillAmount;
        do {
            bar.fillAmount -= (drop / 25);
            yield return new WaitForSeconds(0.003f);
        } while (bar.fillAmount > fillAmount);
    }

    public IEnumerator StartResistance() {
        // Starts the struggle at the midpoint; RoundTimeout later reads which side of 0.5 the bar
        // ends on.
        resistanceBar.fillAmount = 0.5f;
        firstPlayerHolder.SetActive(false);
        secondPlayerHolder.SetActive(false);
        resistanceHolder.SetActive(true);
        resisting = true;
        yield return null;
    }
}
