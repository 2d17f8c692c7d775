/*
 * Keeps one manager alive across scene loads, holding the pistes table, the achievement list and
 * the selected course, with the course and the iosConnected flag read from PlayerPrefs. Awake
 * builds the achievements, then the pistes, then applies the saved-version upgrade. Start signs in
 * to the platform's social service and, on success, connected sends achievements. Scene changes
 * are deferred: LoadScene records a target, and Update loads it once real time passes the delay.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms.GameCenter;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Holds the surviving manager; stays null until the first Awake runs.
    /// </summary>
    public static GameManager instance = null;
    private int score;
    public Dictionary<string, Piste> pistes;
    /// <summary>
    /// Selected course, stored under the "parcours" key and read in init; never 0 once init has
    /// run.
    /// </summary>
    private int parcours;
    public Dictionary<string, Success> success;
    /// <summary>
    /// Pending scene change: LoadScene fills these three fields and Update consumes them.
    /// </summary>
    private bool changeScene;
    private string newScene;
    private float delay;
    public bool GPConnected;
    /// <summary>
    /// Read from PlayerPrefs; on iPhone, 1 makes Start sign in automatically and 0 skips sign-in.
    /// </summary>
    private int iosConnected;

    private void Awake()
    {
        // The first instance is kept; later copies destroy their object and stop here, so one
        // manager survives scene loads.
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        // version reads pistes, so init must run before it.
        initSuccess();
        init();
        version();
        changeScene = false;
    }

    //success list
    public void initSuccess()
    {
        success = new Dictionary<string, Success>();
        // Keys are the same on both platforms and only the service IDs differ; on any other
        // platform the dictionary stays empty and connected sends nothing.
        if (Application.platform == RuntimePlatform.Android)
        {
            success.Add("p1A", new Success("p1A", "ACHIEVEMENT_ID_P1A"));
            success.Add("p1B", new Success("p1B", "ACHIEVEMENT_ID_P1B"));
            success.Add("p2A", new Success("p2A", "ACHIEVEMENT_ID_P2A"));
            success.Add("p2B", new Success("p2B", "ACHIEVEMENT_ID_P2B"));
            success.Add("p3A", new Success("p3A", "ACHIEVEMENT_ID_P3A"));
            success.Add("p3B", new Success("p3B", "ACHIEVEMENT_ID_P3B"));
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            success.Add("p1A", new Success("p1A", "1A"));
            success.Add("p1B", new Success("p1B", "1B"));
            success.Add("p2A", new Success("p2A", "2A"));
            success.Add("p2B", new Success("p2B", "2B"));
            success.Add("p3A", new Success("p3A", "3A"));
            success.Add("p3B", new Success("p3B", "3B"));
        }
    }

    //base de donn√©es
    public void init()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch gets iosConnected 0
        // and parcours 0, which the next check turns into course 1.
        iosConnected = PlayerPrefs.GetInt("iosConnected");
        parcours = PlayerPrefs.GetInt("parcours");
        if (parcours == 0)
        {
            parcours = 1;
        }
        pistes = new Dictionary<string, Piste>();
        // Each key repeats the third argument; Dictionary.Add throws on a repeated key, so new
        // entries need unique names.
        pistes.Add("p01p01", new Piste(1, 1, "p01p01", 1, 3, 2));
        pistes.Add("p01p02", new Piste(1, 2, "p01p02", 2, 4, 2));
        pistes.Add("p01p03", new Piste(1, 3, "p01p03", 1, 3, 2));
        pistes.Add("p01p04", new Piste(1, 4, "p01p04", 3, 5, 2));
        pistes.Add("p01p05", new Piste(1, 5, "p01p05", 3, 5, 2));
        pistes.Add("p01p06", new Piste(1, 6, "p01p06", 2, 4, 1));
        pistes.Add("p01p07", new Piste(1, 7, "p01p07", 2, 4, 2));
        pistes.Add("p01p08", new Piste(1, 8, "p01p08", 3, 5, 2));
        pistes.Add("p01p09", new Piste(1, 9, "p01p09", 3, 5, 2));
        pistes.Add("p01p10", new Piste(1, 10, "p01p10", 4, 6, 1));
        pistes.Add("p02p01", new Piste(2, 1, "p02p01", 1, 3, 2));
        pistes.Add("p02p02", new Piste(2, 2, "p02p02", 1, 3, 2));
        pistes.Add("p02p03", new Piste(2, 3, "p02p03", 2, 4, 2));
        pistes.Add("p02p04", new Piste(2, 4, "p02p04", 1, 3, 2));
        pistes.Add("p02p05", new Piste(2, 5, "p02p05", 2, 4, 2));
        pistes.Add("p02p06", new Piste(2, 6, "p02p06", 2, 4, 1));
        pistes.Add("p02p07", new Piste(2, 7, "p02p07", 1, 3, 2));
        pistes.Add("p02p08", new Piste(2, 8, "p02p08", 2, 4, 2));
        pistes.Add("p02p09", new Piste(2, 9, "p02p09", 3, 5, 2));
        pistes.Add("p02p10", new Piste(2, 10, "p02p10", 3, 5, 1));
        pistes.Add("p03p01", new Piste(3, 1, "p03p01", 2, 4, 2));
        pistes.Add("p03p02", new Piste(3, 2, "p03p02", 3, 5, 2));
        pistes.Add("p03p03", new Piste(3, 3, "p03p03", 3, 5, 2));
        pistes.Add("p03p04", new Piste(3, 4, "p03p04", 3, 5, 2));
        pistes.Add("p03p05", new Piste(3, 5, "p03p05", 2, 4, 2));
        pistes.Add("p03p06", new Piste(3, 6, "p03p06", 2, 4, 1));
        pistes.Add("p03p07", new Piste(3, 7, "p03p07", 3, 5, 2));
        pistes.Add("p03p08", new Piste(3, 8, "p03p08", 4, 6, 2));
        pistes.Add("p03p09", new Piste(3, 9, "p03p09", 4, 6, 2));
        pistes.Add("p03p10", new Piste(3, 10, "p03p10", 3, 5, 1));
        pistes.Add("p04p01", new Piste(4, 1, "p04p01", 1, 2, 2));
        pistes.Add("p04p02", new Piste(4, 2, "p04p02", 1, 2, 2));
        pistes.Add("p04p03", new Piste(4, 3, "p04p03", 1, 2, 2));
        pistes.Add("p04p04", new Piste(4, 4, "p04p04", 1, 2, 2));
        pistes.Add("p04p05", new Piste(4, 5, "p04p05", 1, 2, 2));
        pistes.Add("p04p06", new Piste(4, 6, "p04p06", 1, 2, 1));
        pistes.Add("p04p07", new Piste(4, 7, "p04p07", 1, 2, 2));
        pistes.Add("p04p08", new Piste(4, 8, "p04p08", 1, 2, 2));
        pistes.Add("p04p09", new Piste(4, 9, "p04p09", 1, 2, 2));
        pistes.Add("p04p10", new Piste(4, 10, "p04p10", 1, 2, 1));
    }

    public void version()
    {
        //maj version
        int v = PlayerPrefs.GetInt("version");
        // A stored 1 calls verifSuccess on p01p10 and p02p10 once, then 2 is saved so later
        // launches skip this; a missing key reads 0, which only saves 2.
        if (v == 1)
        {
            pistes["p01p10"].verifSuccess();
            pistes["p02p10"].verifSuccess();
        }
        if (v != 2)
            PlayerPrefs.SetInt("version", 2);
    }

    // Use this for initialization
    void Start()
    {
        // Start expects a SceneManager-tagged object carrying Scene01Manager in the scene where
        // this manager is first created.
        GameObject mySceneManager = GameObject.FindGameObjectWithTag("SceneManager");
        Scene01Manager sceneManager = mySceneManager.GetComponent<Scene01Manager>();
        // The button stays disabled until sign-in finishes; on platforms other than Android and
        // iPhone, or with an iosConnected other than 0 or 1, no branch re-enables it.
        sceneManager.buttonSuccess.interactable = false;
        if (Application.platform == RuntimePlatform.Android)
        {
            GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = false;
            GooglePlayGames.PlayGamesPlatform.Activate();
            ((GooglePlayGames.PlayGamesPlatform)Social.Active).Authenticate((bool success) => {
                if (success)
                {
                    connected();
                }
                // Re-enabled whether sign-in succeeded or failed.
                sceneManager.buttonSuccess.interactable = true;
            }, true);
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && iosConnected == 1)
        {
            Social.Active.Authenticate(Social.localUser, (bool success) => {
                if (success)
                {
                    connected();
                }
                sceneManager.buttonSuccess.interactable = true;
            });
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer && iosConnected == 0)
        {
            sceneManager.buttonSuccess.interactable = true;
        }
    }

    public void connected()
    {
        GPConnected = true;
        // Each achievement whose status is 1 is sent now that a session exists.
        foreach (KeyValuePair<string, Success> entry in success)
        {
            if (entry.Value.status == 1)
            {
                entry.Value.send();
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        //gestion changement de scene
        if (changeScene && Time.realtimeSinceStartup > delay)
        {
            //charge la nouvelle scene
            Application.LoadLevel(newScene);
            //deverouille le changement de scene
            changeScene = false;
            // Restored to 1 after the load so a scale set earlier, such as 0 for a pause, does not
            // carry into the new scene; the wait uses real time, so it still ends while timeScale
            // is 0.
            Time.timeScale = 1;
        }
    }

    public int getParcours()
    {
        return parcours;
    }

    public void setParcours(int parcours)
    {
        this.parcours = parcours;
        // Saved at once, so init restores this course on the next launch.
        PlayerPrefs.SetInt("parcours", parcours);
    }

    //changement de scene
    public void LoadScene(string name)
    {
        newScene = name;
        changeScene = true;
        //instruction pour changer de scene par un autre script
        // Called at 10.0 s, the load happens on the first frame after 10.5 s; a second call before
        // then replaces the scene and restarts the wait.
        delay = Time.realtimeSinceStartup + 0.5f;
    }
}
