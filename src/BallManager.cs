using UnityEngine;

public class BallManager : MonoBehaviour
{
    public int trigger;
    public float value; //puissance tire
    public Vector3 v; //direction
    public GameObject sceneManagerObject;
    private HudManager hudManager;
    private bool end; //blockage bille if fin atteint
    private bool ballOut; //bille trop loin
    private bool startBallOut; //gestion out du vestiaire+montrer esc resetBall
    private float timeBallOut; //delai apres out
    private bool ready;
    private bool preparTap;
    private Vector3 lastPos;
    private Vector3 startPos;
    private Scene03Manager sceneManager;
    private Rigidbody ballRigidbody;

    private void Awake()
    {
        ballRigidbody = GetComponent<Rigidbody>();
        sceneManager = sceneManagerObject.GetComponent<Scene03Manager>();
        hudManager = sceneManager.GetComponent<HudManager>();
    }
    // Use this for initialization
    void Start()
    {
        trigger = 0;
        value = 0.0f;
        v = new Vector3(0.0f, 0.0f, 1.0f);
        end = false;
        ballOut = false;
        ready = true;
        preparTap = true;
        startBallOut = false;
        timeBallOut = 0.0f;
        lastPos = new Vector3(0, 0.025f, 0);
        ballRigidbody.maxAngularVelocity = 500.0f;
        startPos = ballRigidbody.position;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void FixedUpdate()
    {
        defineReady();
        //s'il y a un tir et il faut vérifier que la balle est à l'arrêt
        if (ready && preparTap)
        {
            // Runs once per shot, on the first step the ball is at rest, so lastPos is the return
            // point after going out.
            lastPos = ballRigidbody.position;
            hudManager.displayDir();
            preparTap = false;
        }
        //réagir au tap sur l'écran
        if (trigger == 1)
        {
            // Normalized so only value sets the strength, whatever length v was given.
            v.Normalize();
            float minForce = 2.0f;
            float maxForce = 37.0f;
            // Maps value 0-100 to 2-37; value 50 gives 50*35/100+2 = 19.5.
            float force = ((value * (maxForce - minForce)) / 100) + minForce;
            ballRigidbody.AddForce(v * force);
            // Cleared so a tap pushes the ball once, not on every step.
            trigger = 0;
            preparTap = true;
            hudManager.hideDirFast();
        }
        //si bille out
        if (ballOut)
        {
            // Counts physics steps, not seconds; the ball returns on the 31st step after going
            // out.
            timeBallOut++;
            if (!startBallOut)
            {
                startBallOut = true;
                ballRigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
                ballRigidbody.angularVelocity = new Vector3(0.0f, 0.0f, 0.0f);
                // Gravity off with zero velocity keeps the ball still while the out message shows.
                ballRigidbody.useGravity = false;
                hudManager.displayOut();
            }
            else if (timeBallOut > 30.0f)
            {
                timeBallOut = 0.0f;
                startBallOut = false;
                ballOut = false;
                resetToLastPos();
                ballRigidbody.useGravity = true;
                hudManager.hideOut();
            }
        }
    }

    //remet la bille au vestiaire
    public void reset()
    {
        ballRigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
        ballRigidbody.angularVelocity = new Vector3(0.0f, 0.0f, 0.0f);
        ballRigidbody.position = startPos;
        lastPos = startPos;
        end = false;
    }

    //remet la bille au dernier endroit stopp√© (si out)
    public void resetToLastPos()
    {
        ballRigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
        ballRigidbody.angularVelocity = new Vector3(0.0f, 0.0f, 0.0f);
        ballRigidbody.position = lastPos;
    }

    //touch une collision
    void OnCollisionEnter(Collision other)
    {
        //si on atteint le trou (jouable)
        if (!end && other.collider.name == "Pfin")
        {
            // end makes this fire once until reset() clears it, and it also stops Pout counting
            // afterwards.
            sceneManager.end();
            end = true;
        }
        //si on atteint la zone out (parecours de test)
        if (!end && other.collider.name == "Pout")
        {
            ballOut = true;
        }
    }

    //vérifie si la bille est à l'arrêt
    void defineReady()
    {
        float speed = ballRigidbody.velocity.sqrMagnitude;
        // Needs exactly zero velocity; while out, the ball is never ready.
        if (speed == 0 && ballOut == false)
        {
            ready = true;
        }
        else
        {
            ready = false;
        }
    }

    public bool getReady()
    {
        return ready;
    }
}
