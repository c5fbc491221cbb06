/*
 * StartRun loads the count and shows its first number, and each frame Update takes the scaled
 * frame time off, reports each new whole second once, and stops itself when time runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts whole seconds down on its Text, calling onSecond for each second down to 0 and then
/// done. It only runs while its object is active.
/// </summary>
public class TimeCountDown : MonoBehaviour
{
    Text text;
    float timeRemain;
    int lastSecond;
    bool isRunning;
    bool isUpdateText = true;
    Action<bool> done;
    Action<int> onSecond;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if (!isRunning)
        {
            return;
        }
        timeRemain -= Time.deltaTime;
        // Rounding up keeps the shown number until a whole second has passed: 2.98 left shows 3
        // and 2.0 shows 2, while the clamp turns an overshoot below zero into 0.
        int sec = Math.Max(0, Mathf.CeilToInt(timeRemain));
        if (sec != lastSecond)
        {
            lastSecond = sec;
            if (isUpdateText)
            {
                setText(sec + "");
            }
            if (onSecond != null)
            {
                onSecond(sec);
            }
        }
        if (timeRemain <= 0)
        {
            isRunning = false;
            // Unlike onSecond, done has no null check, so StartRun needs a real callback.
            done(true);
        }
    }

    public void StartRun(int seconds, Action<bool> done, Action<int> onSecond)
    {
        timeRemain = seconds;
        lastSecond = seconds;
        isRunning = true;
        // This turns text updates back on, so setUpdateTextFlag(false) only holds when called
        // after StartRun.
        isUpdateText = true;
        this.done = done;
        this.onSecond = onSecond;
        setText(seconds + "");
    }

    public void setUpdateTextFlag(bool isUpdate)
    {
        isUpdateText = isUpdate;
    }

    public void setText(string txt)
    {
        text.text = txt;
    }
}
