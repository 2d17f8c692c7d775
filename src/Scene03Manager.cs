using UnityEngine;
using UnityEngine.UI;

public class Scene03Manager : MonoBehaviour
{
    public GameObject ball;
    public CameraManager cameraManager;
    public Text scoreHud;

    GameManager gm;
    BallManager ballManager;
    Piste piste;
    int score;

    // Fade
    GameObject fade;
    FadeCS fadeCS;

    // Use this for initialization
    void Awake()
    {
        // Fade
        fade = GameObject.FindGameObjectWithTag("Fade");
        fadeCS = fade.GetComponent<FadeCS>();
        ballManager = ball.GetComponent<BallManager>();
    }

    // Use this for initialization
    void Start()
    {
        gm = GameManager.instance;
        // The scene is named by the track's key, e.g. "p02p05".
        piste = gm.pistes[Application.loadedLevelName];
        score = 0;
    }

    //tir du hud, puissance 0-100
    public void shoot(float value)
    {
        if (ballManager.getReady())
        {
            ballManager.value = value;
            // From the camera to the ball, along the ground.
            Vector3 v = ball.transform.position - cameraManager.rigPov.position;
            v.y = 0.0f;
            ballManager.v = v;
            ballManager.trigger = 1;
            score = score + 1;
            scoreHud.text = "" + score;
        }
    }

    public void resetBall()
    {
        ballManager.reset();
        cameraManager.reset();
        score = 0;
        scoreHud.text = "" + score;
    }

    //fin de la piste
    public void end()
    {
        piste.saveScore(score);
        // Scene02Manager shows the rate panel once when it reads 1.
        if (PlayerPrefs.GetInt("promptRate") == 0)
        {
            PlayerPrefs.SetInt("promptRate", 1);
        }
        fadeCS.fadeOut();
        gm.LoadScene("Menu02");
    }
}
