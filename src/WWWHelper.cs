/*
 * Coroutine that fetches a URL and reports the result to a callback without blocking. It gives up
 * after a total time limit, or after too long without a change in download progress.
 */
using System;
using System.Collections;
using UnityEngine;

/*
 * Class for waiting websites without hanging Thread till get answer
 * 
 */
public static class WWWHelper
{
    public static IEnumerator loadAccountingTimeout(string url, float totalTimeoutSec, float timeoutWithoutProgressSec, Action<string,WWW> result)
    {

        WWW www = new WWW(url);
        // Both limits are measured with Time.time, in seconds of scaled game time, and checked
        // once per frame.
        float startTime = Time.time;
        float lastProgressUpdateTime = startTime;
        float progress = www.progress;
        bool isTimeout = false;
        string error = string.Empty;

        while (!www.isDone)
        {
            float time = Time.time;

            // progress is refreshed on each change, so only a real change resets the stall timer.
            if (progress != www.progress)
            {
                progress = www.progress;
                lastProgressUpdateTime = time;
            }

            if (time - startTime >= totalTimeoutSec)
            {
                error = "break by total timeout";
                isTimeout = true;
                break;
            }
            
            if (time - lastProgressUpdateTime >= timeoutWithoutProgressSec)
            {
                error = "break by progress timeout";
                isTimeout = true;
                break;
            }
            yield return null;
        }

        if (isTimeout)
        {
            www.Dispose();
        }
        else
        {
            error = www.error;
        }

        if (result != null)
        {
            result(error, www);
        }
        
    }
}
