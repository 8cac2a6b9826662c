/*
 * Fills one score row: the username text as given, and kills, deaths and xp as their ToString
 * forms.
 */
using TMPro;
using UnityEngine;

public class ScoreElement : MonoBehaviour
{
    public TMP_Text usernameText;
    public TMP_Text killsText;
    public TMP_Text deathsText;
    public TMP_Text xpText;

    public void NewScoreElement(string _username, int _kills, int _deaths, int _xp)
    {
        usernameText.text = _username;
        killsText.text = _kills.ToString();
        deathsText.text = _deaths.ToString();
        xpText.text = _xp.ToString();
    }
}
