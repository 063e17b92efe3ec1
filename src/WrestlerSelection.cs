/*
 * Runs a character-select screen. Buttons built from the database preview wrestlers, a confirm
 * button commits them, and a stage panel then picks the arena before the versus scene loads. In
 * free pick the first commit is the player and the second is the opponent. In auto pick only the
 * player is chosen and SelectionManager's PresetOpponent is called instead. CancelWrestler backs
 * out one step at a time and leaves for the main menu once nothing is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

public class WrestlerSelection : MonoBehaviour
{
    #region CHARACTERS
    public GameObject firstPlayerAvatarHolder;
    public GameObject secondPlayerAvatarHolder;

    Image firstPlayerAvatar;
    Image secondPlayerAvatar;

    /// <summary>
    /// Database ID of the last clicked wrestler, which SetWrestler commits.
    /// </summary>
    private int selectedWrestler;
    public Wrestler firstWrestler;
    public Wrestler secondWrestler;

    public GameObject firstNameHolder;
    public GameObject secondNameHolder;

    Text firstWrestlerName;
    Text secondWrestlerName;

    #endregion

    #region STAGES
    public GameObject stageOverlayHolder;
    public GameObject stageHolder;
    public Text stageName;
    public Image stageSprite;

    /// <summary>
    /// Index passed to GetStage, moved by NextStage and PreviousStage.
    /// </summary>
    private int selectedStage;
    public Stage stage;

    #endregion

    /// <summary>
    /// Caches the Image and Text components before InitListContent binds the list buttons.
    /// </summary>
    private void Awake()
    {
        firstPlayerAvatar = firstPlayerAvatarHolder.GetComponent<Image>();
        secondPlayerAvatar = secondPlayerAvatarHolder.GetComponent<Image>();

        firstWrestlerName = firstNameHolder.GetComponentInChildren<Text>();
        secondWrestlerName = secondNameHolder.GetComponentInChildren<Text>();

        InitListContent();
    }

    public Transform characterScrollList;


    /// <summary>
    /// Pairs the i-th child of the scroll list with the i-th database wrestler, wiring its click to
    /// preview that wrestler and showing its sprite.
    /// </summary>
    private void InitListContent()
    {
        List<Wrestler> wrestlers = Database.Instance.wrestlers;

        for (int i = 0; i < wrestlers.Count; i++)
        {
            // Copied into a local so each lambda captures its own ID; capturing the shared
            // for-loop variable i would give every button the final value.
            int id = wrestlers[i].ID;
            Transform character = characterScrollList.GetChild(i);

            if (character == null) {
                return;
            }

            var button = character.GetComponent<Button>();

            // Clearing first keeps a repeated call from stacking several handlers on one button.
            button.onClick.RemoveAllListeners();

            button.onClick.AddListener(() => { TryWrestler(id); });

            var images = character.GetComponentsInChildren<Image>();
            // Takes the last Image in depth-first order, which comes after the button's own Image.
            var image = images[images.Length - 1 < 0 ? 0 : images.Length - 1];
            image.sprite = wrestlers[i].Sprite;
            image.color = Color.white;
        }
    }

    public Text selectName;
    public Text selectButtonName;

    /// <summary>
    /// Set by TryWrestler and cleared when a slot is committed in free pick or cancelled, so
    /// SetWrestler ignores presses until a wrestler is previewed.
    /// </summary>
    private bool selected;

    /// <summary>
    /// Commits the previewed wrestler to the next empty slot. In free pick, a press fills the first
    /// slot, a new preview and press fill the second, and a third press opens the stages.
    /// </summary>
    public void SetWrestler()
    {
        if (!selected) {
            return;
        }

        int wrestler = selectedWrestler;

        var isAutoPick = SelectionManager.Instance.IsAutoPick();

        if (isAutoPick)
        {
            // Selected stays true here, so in auto pick the very next press opens the stage panel.
            if (this.firstWrestler == null)
            {
                this.firstWrestler = Database.Instance.GetWrestler(wrestler);
                selectName.text = "Demarrer combat";
                selectButtonName.text = "Commencer";
            }
            else
            {
                FinishCharacterSelection();
            }
            return;
        }

        if (this.firstWrestler == null)
        {
            this.firstWrestler = Database.Instance.GetWrestler(wrestler);
            selectName.text = "Choix de l'adversaire";
            // Forces a fresh preview before the opponent can be committed.
            selected = false;
        }
        else if (this.secondWrestler == null)
        {
            this.secondWrestler = Database.Instance.GetWrestler(wrestler);
            selectName.text = "Demarrer combat";
            selectButtonName.text = "Demarrer";
            selectButtonName.GetComponent<Text>().fontSize = 20;
        }
        else
        {
            FinishCharacterSelection();
        }
    }

    /// <summary>
    /// Displays the clicked wrestler in the first empty slot without committing it, so repeated
    /// clicks just swap the preview. Once both slots are filled, a click only updates
    /// selectedWrestler.
    /// </summary>
    public void TryWrestler(int wrestlerId)
    {
        var wrestler = Database.Instance.GetWrestler(wrestlerId);

        if (this.firstWrestler == null)
        {
            SetFirstWrestler(wrestler);
        }
        else if (this.secondWrestler == null)
        {
            SetSecondWrestler(wrestler);
        }

        selectedWrestler = wrestlerId;
        selected = true;
    }

    /// <summary>
    /// Turning the holders off and back on replays their OnDisable and OnEnable for each preview. A
    /// null wrestler leaves the display unchanged.
    /// </summary>
    public void SetFirstWrestler(Wrestler wrestler)
    {
        if (wrestler == null)
        {
            return;
        }

        firstNameHolder.SetActive(false);
        firstPlayerAvatarHolder.SetActive(false);

        firstWrestlerName.text = wrestler.Name;
        firstNameHolder.SetActive(true);

        firstPlayerAvatar.sprite = wrestler.Sprite;
        firstPlayerAvatarHolder.SetActive(true);
    }

    /// <summary>
    /// Same as SetFirstWrestler, for the opponent display.
    /// </summary>
    public void SetSecondWrestler(Wrestler wrestler)
    {
        if (wrestler == null)
        {
            return;
        }

        secondNameHolder.SetActive(false);
        secondPlayerAvatarHolder.SetActive(false);

        secondWrestlerName.text = wrestler.Name;
        secondNameHolder.SetActive(true);

        secondPlayerAvatar.sprite = wrestler.Sprite;
        secondPlayerAvatarHolder.SetActive(true);
    }

    /// <summary>
    /// Checks the holders' activeSelf rather than the fields, so an uncommitted preview is cleared
    /// too; the opponent side is undone before the player side.
    /// </summary>
    public void CancelWrestler()
    {
        if (secondPlayerAvatarHolder.activeSelf)
        {
            this.secondWrestler = null;
            secondNameHolder.SetActive(false);
            secondWrestlerName.text = "???";
            secondPlayerAvatar.sprite = null;
            secondPlayerAvatarHolder.SetActive(false);
            selectName.text = "Choix de l'adversaire";
            selectButtonName.text = "Choisir";
            selected = false;
        }
        else if (firstPlayerAvatarHolder.activeSelf)
        {
            firstWrestler = null;
            firstNameHolder.SetActive(false);
            firstWrestlerName.text = "???";
            firstPlayerAvatar.sprite = null;
            firstPlayerAvatarHolder.SetActive(false);
            selectName.text = "Choisir lutteur";
            selected = false;
        }
        else
        {
            SceneManager.LoadScene("MainMenu");
        }
    }

    /// <summary>
    /// Opens the panel at selectedStage, which is 0 after a fresh load or CancelStage.
    /// </summary>
    private void FinishCharacterSelection()
    {
        stageOverlayHolder.SetActive(true);
        stageHolder.SetActive(true);
        UpdateStage();
    }

    /// <summary>
    /// Moves only if the database has a stage at the next index, so browsing stops at the ends
    /// instead of wrapping.
    /// </summary>
    public void NextStage()
    {
        if (Database.Instance.GetStage(selectedStage + 1) != null)
        {
            selectedStage++;
            UpdateStage();
        }
        
    }

    public void PreviousStage()
    {
        if (Database.Instance.GetStage(selectedStage - 1) != null)
        {
            selectedStage--;
            UpdateStage();
        }
    }

    private void UpdateStage()
    {
        // Keeps the shown stage so Finish submits exactly what the panel displays.
        stage = Database.Instance.GetStage(selectedStage);

        stageName.text = stage.Name;
        stageSprite.sprite = stage.Sprite;
    }

    public void SelectStage()
    {
        Finish();
    }

    public void CancelStage()
    {
        stageOverlayHolder.SetActive(false);
        stageHolder.SetActive(false);
        stage = null;
        // The panel reopens at index 0 next time.
        selectedStage = 0;
    }

    /// <summary>
    /// Since &amp;&amp; binds tighter than ||, the test reads as both wrestlers in free pick, or
    /// the player plus a stage in auto pick. Otherwise the press does nothing.
    /// </summary>
    private void Finish()
    {
        var isAutoPick = SelectionManager.Instance.IsAutoPick();

        if (firstWrestler != null && secondWrestler != null && !isAutoPick ||
            firstWrestler != null && isAutoPick && stage != null)
        {
            SelectionManager.Instance.PlayerWrestler = firstWrestler.ID;

            if(!isAutoPick)
            {
                SelectionManager.Instance.OpponentWrestler = secondWrestler.ID;
            }
            else
            {
                SelectionManager.Instance.PresetOpponent();
            }

            SelectionManager.Instance.Stage = stage.ID;
            SceneManager.LoadScene("VersusScreen");
        }
    }
}
