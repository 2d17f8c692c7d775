/*
 * Shows or hides the direction and out panels by setting their CanvasGroup alpha to 1 or 0,
 * leaving interactable and blocksRaycasts as they are; a panel without a CanvasGroup throws.
 */
using UnityEngine;

public class HudManager : MonoBehaviour
{
    public GameObject panelDir;
    public GameObject panelOut;

    //fleche de direction
    public void displayDir()
    {
        panelDir.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void hideDirFast()
    {
        panelDir.GetComponent<CanvasGroup>().alpha = 0f;
    }

    //message out
    public void displayOut()
    {
        panelOut.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void hideOut()
    {
        panelOut.GetComponent<CanvasGroup>().alpha = 0f;
    }
}
