/*
 * Reads saved progress, deaths, hits received and play time by key on Awake, and writes each value
 * as text into its label.
 */
using System;
using TMPro;
using UnityEngine;

public class ProgressEndGame : MonoBehaviour
{
    [SerializeField]
    private TMP_Text deathsText;

    [SerializeField]
    private TMP_Text hitsRecievedText;

    [SerializeField]
    private TMP_Text playedTimeText;

    [SerializeField]
    private TMP_Text progressPercentText;

    private void Awake()
    {
        float progress = ESAsync.Load<float>("nPercent", 0.008f);
        // Turns the stored fraction into a percentage with at most one decimal. For example,
        // 0.4567 shows "45.7%" and 0.5 shows "50%".
        progressPercentText.text = $"{(progress * 100f):0.#}%";
        int deaths = ESAsync.Load<int>("Progress.deathCounter", 0);
        deathsText.text = $"{deaths}";
        int hitsReceived = ESAsync.Load<int>("HitsRecieved", 0);
        hitsRecievedText.text = $"{hitsReceived}";
        TimeSpan playTime = TimeSpan.FromSeconds(ESAsync.Load<int>("Progress.timePlayed", 0));
        // Hours come from TotalHours, so they can pass 24. For example, 90061 seconds shows
        // "25:01:01".
        playedTimeText.text = $"{(int)playTime.TotalHours:00}:{playTime.Minutes:00}:{playTime.Seconds:00}";
    }
}
