/*
 * Keeps the camera rig on the ball each frame, with its height capped at 1.0 and an inner pivot
 * aimed at the ball; reset restores the rotations captured in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CameraManager : MonoBehaviour
{
    public Transform ball;
    public Transform rigX;
    public Transform rigPov;
    private Quaternion rigYangle;
    private Quaternion rigXangle;

    // Use this for initialization
    void Start()
    {
        rigYangle = transform.localRotation;
        rigXangle = rigX.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = ball.position;
        if (pos.y > 1.0f)
        {
            // A ball at y 3.2 puts the rig at y 1.0, while the pivot still aims up at it.
            pos.y = 1.0f;
        }
        transform.position = pos;
        rigPov.LookAt(ball);
    }

    void FixedUpdate()
    {
    }

    public void reset()
    {
        transform.localRotation = rigYangle;
        rigX.localRotation = rigXangle;
        transform.position = new Vector3(0, 0.025f, 0);
    }
}
