/*
 * Runs Menu01's two buttons. Awake finds the Fade object by tag and Start takes
 * GameManager.instance, so neither handler works before Start has run. gotoScene02 starts the
 * fade-out and has GameManager load Menu02. showSuccess opens the achievements at once when
 * GPConnected; otherwise it signs in first and, only on success, records iosConnected, calls
 * connected and opens them.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scene01Manager : MonoBehaviour
{
    public Button buttonSuccess;

    GameManager gm;

    // Fade
    GameObject fade;
    FadeCS fadeCS;

    // Use this for initialization
    void Awake()
    {
        // Fade
        fade = GameObject.FindGameObjectWithTag("Fade");
        fadeCS = fade.GetComponent<FadeCS>();
    }

    // Use this for initialization
    void Start()
    {
        gm = GameManager.instance;
    }

    public void gotoScene02()
    {
        fadeCS.fadeOut();
        gm.LoadScene("Menu02");
    }

    public void showSuccess()
    {
        if (gm.GPConnected)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // Signs in first; GameManager.init reads iosConnected at the next launch.
            Social.localUser.Authenticate((bool success) => {
                if (success)
                {
                    PlayerPrefs.SetInt("iosConnected", 1);
                    gm.connected();
                    Social.ShowAchievementsUI();
                }
            });
        }
    }
}
