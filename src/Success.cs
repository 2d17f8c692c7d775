/*
 * Keeps one achievement's status, 0 or 1, in PlayerPrefs under its name; unlock saves 1 and
 * reports it at once only when GPConnected, and send reports 100% progress for its id and logs the
 * answer.
 */
using UnityEngine;

public class Success
{
    private string name;
    private string id;
    public int status; // 0 = locked, 1 = unlocked

    public Success(string name, string id)
    {
        this.name = name;
        this.id = id;
        status = PlayerPrefs.GetInt(name);
    }

    public void send()
    {
        Social.ReportProgress(id, 100.0, (bool success) => {
            Debug.Log("success " + id + " sent: " + success);
        });
    }

    public void unlock()
    {
        status = 1;
        PlayerPrefs.SetInt(name, status);
        // Without sign-in, connected() sends it at the next one.
        if (GameManager.instance.GPConnected)
        {
            send();
        }
    }
}
