/*
 * Drives the track-selection menu for one course. Start reads the current course number from the
 * shared GameManager and hides the arrow button at either end. It then walks the course's ten
 * tracks in order, colouring each by score and carrying a lock flag from one track to the next.
 * The public methods are UI handlers: they fade out and reload scenes through GameManager, toggle
 * the help, rate and ad panels by playing Animator states, and open the store. blockAd or
 * blockAdEnd must run before ShowRewardedAd, since they set the track and panel that the ad result
 * and failAd use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class Scene02Manager : MonoBehaviour
{
    public Text scoreHud;

    public GameObject panelHelp;
    public GameObject panelAd;
    public GameObject panelAdEnd;
    public GameObject panelAdFail;
    public GameObject panelSoon;

    public GameObject butG;
    public GameObject butD;

    Animator panelHelpAnim;
    Animator panelAdAnim;
    Animator panelAdEndAnim;
    Animator panelAdFailAnim;
    public Animator panelRateAnim;

    CanvasGroup panelHelpCg;

    GameManager gm;

    // Fade
    GameObject fade;
    FadeCS fadeCS;

    int parcours;
    string parcoursString;
    /// <summary>
    /// Number of the last course. On it the right arrow is hidden, the Soon panel is shown, and its
    /// tracks stay locked from the first one.
    /// </summary>
    int parcoursMax = 4;

    /// <summary>
    /// Track and panel chosen by blockAd or blockAdEnd, read later by HandleShowResult and failAd;
    /// adPanel 1 means the ad panel, any other value the end panel.
    /// </summary>
    Piste pisteAd;
    int adPanel;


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
        // Start up
        gm = GameManager.instance;

        parcours = gm.getParcours();

        if (parcours == 1)
        {
            // Disabled arrowLeft Button
            CanvasGroup cgBut = butG.GetComponent<CanvasGroup>();
            cgBut.alpha = 0f;
            cgBut.interactable = false;
        }
        else if (parcours == parcoursMax)
        {
            // Disabled arrowRight Button
            CanvasGroup cgBut = butD.GetComponent<CanvasGroup>();
            cgBut.alpha = 0f;
            cgBut.interactable = false;

            // Enabled BlockSoon
            CanvasGroup cgSoon = panelSoon.GetComponent<CanvasGroup>();
            cgSoon.interactable = true;
            cgSoon.alpha = 1f;
            cgSoon.blocksRaycasts = true;
        }

        panelHelpAnim = panelHelp.GetComponent<Animator>();
        panelHelpCg = panelHelp.GetComponent<CanvasGroup>();

        panelAdAnim = panelAd.GetComponent<Animator>();

        panelAdEndAnim = panelAdEnd.GetComponent<Animator>();

        panelAdFailAnim = panelAdFail.GetComponent<Animator>();



        // Manager pistes parcours
        if (parcours > 9)
        {
            // Course code is zero-padded to two digits, e.g. course 3 gives "p03" and course 12
            // gives "p12".
            parcoursString = "p" + parcours;
        }
        else
        {
            parcoursString = "p0" + parcours;
        }

        string parcoursPrevString;

        // The threshold here is 10 because the padded number is parcours - 1: course 10 gives
        // "p09" and course 11 gives "p10".
        if (parcours > 10)
        {
            parcoursPrevString = "p" + (parcours - 1);
        }
        else
        {
            parcoursPrevString = "p0" + (parcours - 1);
        }



        Material gradRed = Resources.Load("gradRed", typeof(Material)) as Material;
        Material gradOrange = Resources.Load("gradOrange", typeof(Material)) as Material;
        Material gradGreen = Resources.Load("gradGreen", typeof(Material)) as Material;
        Material gradGrey = Resources.Load("gradGrey", typeof(Material)) as Material;

        Sprite[] pistes = Resources.LoadAll<Sprite>("pistes" + parcours);

        // isBlock carries the lock state down the track list. It starts locked except on course 1,
        // or when the previous course's tenth track has a nonzero score no higher than its
        // maximum.
        bool isBlock = true;
        int ok = 0;

        if (parcours == 1)
        {
            isBlock = false;
        }
        else if (parcours != parcoursMax)
        {
            Piste pisteCheckPrev = gm.pistes[parcoursPrevString + "p10"];

            if (pisteCheckPrev.score != 0 && pisteCheckPrev.score <= pisteCheckPrev.score_max)
            {
                isBlock = false;
            }
        }


        // Tracks 1 to 10 are handled in order, and each track's result decides whether the next
        // one is locked. ok counts the green tracks seen so far, and dictionary keys join course
        // and track codes, e.g. "p02p05".
        for (int i = 1; i < 11; i = i + 1)
        {
            string pisteString;
            string pisteName;

            if (i > 9)
            {
                pisteString = "p" + i;
                pisteName = "Piste" + i;
            }
            else
            {
                pisteString = "p0" + i;
                pisteName = "Piste0" + i;
            }


            Piste piste = gm.pistes[parcoursString + pisteString];

            // Checks run in order, so an unplayed track is always grey and a score above score_max
            // is red before score_cons is tested; e.g. score 12 with cons 10 and max 15 is orange.
            int state = 1; // 0 = grey  /  1 = green  /  2 = orange  /  3 = red

            if (piste.score == 0) { state = 0; }
            else if (piste.score > piste.score_max) { state = 3; }
            else if (piste.score > piste.score_cons) { state = 2; }


            // Each track's UI is found by scene object name, such as "Piste05", and by fixed child
            // names; a missing child makes the .gameObject access throw.
            GameObject colorPos = GameObject.Find(pisteName);
            GameObject color = colorPos.transform.Find("Color").gameObject;
            Image colorImage = color.GetComponent<Image>();

            GameObject score = colorPos.transform.Find("Score").gameObject;
            Text scoreText = score.GetComponent<Text>();

            GameObject scoreCons = colorPos.transform.Find("ScoreCons").gameObject;
            Text scoreConsText = scoreCons.GetComponent<Text>();

            GameObject scoreMax = colorPos.transform.Find("ScoreMax").gameObject;
            Text scoreMaxText = scoreMax.GetComponent<Text>();

            GameObject cacheImage = colorPos.transform.Find("CacheImage").gameObject;
            GameObject image = cacheImage.transform.Find("Image").gameObject;
            Image imageImage = image.GetComponent<Image>();

            GameObject lockP = colorPos.transform.Find("Lock").gameObject;
            CanvasGroup cgLock = lockP.GetComponent<CanvasGroup>();

            // The ad lock appears on tracks flagged ad == 1 unless ok is 9, and ok can reach 9
            // only at track 10, after tracks 1 to 9 are all green.
            if (piste.ad == 1 && ok != 9)
            {
                GameObject lockAd = colorPos.transform.Find("LockAd").gameObject;
                CanvasGroup cgLockAd = lockAd.GetComponent<CanvasGroup>();
                cgLockAd.alpha = 1f;
                cgLockAd.interactable = true;
                cgLockAd.blocksRaycasts = true;
            }

            if (isBlock)
            {
                cgLock.alpha = 1f;
                cgLock.interactable = true;
                cgLock.blocksRaycasts = true;
            }



            // Texts
            if (piste.score == 0)
            {
                if (isBlock)
                {
                    scoreText.text = "#";
                }
                else
                {
                    scoreText.text = "-";
                }
            }
            else
            {
                scoreText.text = "" + piste.score;
            }


            // Color
            if (state == 0)
            {
                if (isBlock)
                {
                    colorImage.material = gradGrey;
                }
                else
                {
                    colorImage.material = gradRed;
                }

                isBlock = true;
            }
            else if (state == 1)
            {
                colorImage.material = gradGreen;
                isBlock = false;
                ok = ok + 1;
            }
            else if (state == 2)
            {
                colorImage.material = gradOrange;
                isBlock = false;
            }
            else
            {
                colorImage.material = gradRed;
                isBlock = true;
            }

            scoreConsText.text = "" + piste.score_cons;
            scoreMaxText.text = "" + piste.score_max;


            // Images
            imageImage.overrideSprite = pistes[i - 1];
        }


        // Prompt display (tutorial)
        if (parcours == 1)
        {
            Piste pisteTuto = gm.pistes[parcoursString + "p01"];

            if (pisteTuto.score == 0)
            {
                showHelp();
            }
        }

        // Prompt Rate
        int promptRate = PlayerPrefs.GetInt("promptRate");

        if ( promptRate == 1)
        {
            PlayerPrefs.SetInt("promptRate", 2);
            displayRate();
        }
    }



    // Update is called once per frame
    void Update()
    {

        // On Android the back button arrives as Escape, and pressing it returns to the main menu.
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                gotoScene01();
                return;
            }
        }
    }







    public void gotoScene01()
    {
        fadeCS.fadeOut();
        gm.LoadScene("Menu01");
    }

    public void gotoPiste(string pisteString)
    {
        // The scene name matches the dictionary key, e.g. course "p02" with track "p05" loads
        // scene "p02p05".
        fadeCS.fadeOut();
        gm.LoadScene(parcoursString + pisteString);
    }

    public void gotoNext()
    {
        if (parcours < parcoursMax)
        {
            // Stores the new course in GameManager and reloads this menu so Start rebuilds the
            // list for it; on the last course nothing happens.
            gm.setParcours(parcours + 1);

            fadeCS.fadeOut();
            gm.LoadScene("Menu02");
        }
    }

    public void gotoPrev()
    {
        // Course 1 has no previous course, so the call does nothing there.
        if (parcours > 1)
        {
            gm.setParcours(parcours - 1);

            fadeCS.fadeOut();
            gm.LoadScene("Menu02");
        }
    }



    public void gotoStore()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APPSTORE_ID");
        }
    }






    public void showHelp()
    {
        // Toggles by the panel's current alpha, so while an animation leaves alpha between 0 and 1
        // the call does nothing.
        if (panelHelpCg.alpha == 1f)
        {
            panelHelpAnim.Play("Menu02HelpOut");
        }
        else if (panelHelpCg.alpha == 0f)
        {
            panelHelpAnim.Play("Menu02HelpIn");
        }
    }






    public void blockAd(string pisteString)
    {
        // Remembers the track and which panel opened, so the ad result can act on that track or
        // close the right panel.
        pisteAd = gm.pistes[parcoursString + pisteString];

        adPanel = 1;

        panelAdAnim.Play("Menu02AdIn");
    }

    public void blockAdHide()
    {
        panelAdAnim.Play("Menu02AdOut");
    }

    public void blockAdEnd(string pisteString)
    {
        pisteAd = gm.pistes[parcoursString + pisteString];

        adPanel = 2;

        panelAdEndAnim.Play("Menu02AdEndIn");
    }

    public void blockAdEndHide()
    {
        panelAdEndAnim.Play("Menu02AdEndOut");
    }









    // Ad system
    public void ShowRewardedAd()
    {
        // If no rewarded video is ready, the failure panel shows at once.
        if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            failAd();
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                // A finished ad calls saveAd on the chosen track, then reloads this menu so Start
                // redraws the locks.
                pisteAd.saveAd();
                gm.LoadScene("Menu02");
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                failAd();
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                failAd();
                break;
        }
    }
    // End ad system


    void failAd()
    {
        panelAdFailAnim.Play("Menu02AdFailIn");

        // adPanel 2, or 0 if no ad panel was opened, closes the end panel.
        if(adPanel == 1)
        {
            blockAdHide();
        }
        else
        {
            blockAdEndHide();
        }
    }

    public void failAdHide()
    {
        panelAdFailAnim.Play("Menu02AdFailOut");
    }






    public void displayRate()
    {
        panelRateAnim.Play("Menu02RateIn");
    }

    public void hideRate()
    {
        panelRateAnim.Play("Menu02RateOut");
    }

    public void rate()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("market://details?id=YOUR_ANDROID_PACKAGE_ID");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            Application.OpenURL("itms-apps://itunes.apple.com/app/idYOUR_APPSTORE_ID");
        }

        // The rate panel closes after the store page opens on Android or iOS; on other platforms
        // the call only closes it.
        hideRate();
    }


}
