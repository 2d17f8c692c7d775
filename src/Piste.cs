using System.Collections.Generic;
using UnityEngine;

public class Piste
{
    private int parcours;
    private int piste;
    private string name;
    public int score; // 0 = unplayed, else the best (lowest) number of shots
    public int score_cons;
    public int score_max;
    public int ad; // 1 = behind an ad

    public Piste(int parcours, int piste, string name, int score_cons, int score_max, int ad)
    {
        this.parcours = parcours;
        this.piste = piste;
        this.name = name;
        this.score_cons = score_cons;
        this.score_max = score_max;
        this.ad = ad;
        score = PlayerPrefs.GetInt(name);
        // An ad once watched unlocks the track for good.
        if (PlayerPrefs.GetInt(name + "Ad") == 1)
        {
            this.ad = 2;
        }
    }

    public void saveAd()
    {
        ad = 2;
        PlayerPrefs.SetInt(name + "Ad", 1);
    }

    public void saveScore(int score)
    {
        // Any score replaces 0 (unplayed); otherwise only a lower one is kept.
        if (this.score == 0 || score < this.score)
        {
            this.score = score;
            PlayerPrefs.SetInt(name, score);
        }
        verifSuccess();
    }

    //success du parcours
    public void verifSuccess()
    {
        if (piste == 10 && score != 0)
        {
            Dictionary<string, Success> success = GameManager.instance.success;
            string keyA = "p" + parcours + "A";
            string keyB = "p" + parcours + "B";
            if (score <= score_max && success.ContainsKey(keyA))
            {
                success[keyA].unlock();
            }
            if (score <= score_cons && success.ContainsKey(keyB))
            {
                success[keyB].unlock();
            }
        }
    }
}
