/*
 * Serializable record of one car stat: its type, current and maximum value, game-over text, and
 * whether the low-value warning has already been shown.
 */
using UnityEngine;
[System.Serializable]
public class Stat
{
    public StatType statType;
    public float maxValue;
    public float value;
    public string loseByStatString;
    public bool isWarningMessageShown;

    public Stat(StatType statType, float maxValue, float value, string loseText)
    {
        this.statType = statType;
        this.maxValue = maxValue;
        this.value = value;
        this.loseByStatString = loseText;
    }
}
