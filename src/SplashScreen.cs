/*
 * Splash scene: sets a 60 fps target, starts background music, and after three seconds switches to
 * the start screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreen : MonoBehaviour
{
    Animator anim;

    private void Awake()
    {
        anim = GetComponent<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        Application.targetFrameRate = 60;
        SoundManager.Instance.PlayBGM("Bgm3");
        // Invoke looks up LoadStart by its name string, so renaming that method stops the switch.
        Invoke("LoadStart", 3.0f);
    }

    public void LoadStart()
    {
        SceneManager.LoadScene("StartScreen");
    }
}
