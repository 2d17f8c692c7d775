/*
 * Creates the GameManager prefab on Awake unless a GameManager instance already exists.
 */
using UnityEngine;

public class Loader : MonoBehaviour
{
    public GameObject gameManager;

    // Use this for initialization
    void Awake()
    {
        if (GameManager.instance == null)
        {
            Instantiate(gameManager);
        }
    }
}
