/*
 * Runs the countdown and draws the timer and score. While timeStarted is set, each frame lowers
 * timer. It fires pressureTimeStarted once when timer crosses pressureTime, and timeUp once when
 * it crosses zero, after writing the end score. startTime, taken from the initial timer, drives
 * the timer's colour from white toward red.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Events;

public class ScoreManager : MonoBehaviour
{
    public bool timeStarted;
    public float timer;
    public int currentScore;
    private float startTime;
    public TMP_Text timerText;
    public TMP_Text scoreText;
    public TMP_Text endScoreText;
    public UnityEvent pressureTimeStarted;
    public UnityEvent timeUp;
    public float pressureTime = 60f; // when -> pressureTimeStarted.Invoke() is called

    private void Start()
    {
        // The initial timer counts as full time for the colour; an initial value of 0 would divide
        // by zero.
        startTime = timer;
    }

    private void Update()
    {
        UpdateTimer();
        UpdateScore();
    }

    private void UpdateTimer()
    {
        if(timeStarted)
        {
            var previousTimerValue = timer;
            timer -= Time.deltaTime;

            // For example, 60.01 then 59.99 with pressureTime 60 fires once; on the next frame the
            // previous value is no longer above 60.
            if (TimerReachedTime(timer, previousTimerValue, pressureTime))
            {
                pressureTimeStarted?.Invoke();
            }

            // A frame that lands exactly on the mark counts; timer clamped to 0 later keeps this from
            // repeating.
            if (TimerReachedTime(timer, previousTimerValue, 0))
            {
                endScoreText.text = string.Format("You \"saved\"\n{0} people!", currentScore);
                timeUp?.Invoke();
            }

            if (timer <= 0)
            {
                timer = 0;
                timerText.SetText("End");
                // Returning here skips the clock formatting, so "End" stays shown.
                return;
            }
        }

        // For example, 125.7 gives 2 minutes and 5 seconds, shown as "2:05".
        int minutes = Mathf.FloorToInt(timer / 60);
        int seconds = Mathf.FloorToInt(timer - minutes * 60);
        timerText.SetText(string.Format("{0:0}:{1:00}", minutes, seconds));
        var value = timer / startTime;
        // Green and blue fall with the remaining time: full time is white, and half time gives (1,
        // 0.5, 0.5).
        timerText.color = new Color(1, value, value);
    }

    private void UpdateScore()
    {
        scoreText.SetText("People \"saved\": " + currentScore.ToString());
    }

    private bool TimerReachedTime(float currentTime, float previousTime, float hitTime)
    {
        return currentTime <= hitTime && previousTime > hitTime;
    }
}
