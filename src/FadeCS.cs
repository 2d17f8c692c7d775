using UnityEngine;

public class FadeCS : MonoBehaviour
{
    private Animator anim;

    // Use this for initialization
    private void Awake()
    {
        anim = GetComponent<Animator>();
    }
    // Update is called once per frame
    private void Update()
    {

    }

    public void fadeOut()
    {
        // Needs a state named FadeOut in this object's Animator.
        anim.Play("FadeOut");
    }
}
