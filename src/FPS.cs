/*
 * Measures the frame rate over short windows, shows it on this object's UILabel coloured by speed,
 * and reports a running average to analytics. Update adds up per-frame rates until updateInterval
 * runs out. It then averages them, folds the result into a running mean and starts a new window.
 * Separately, the current mean is sent every ten seconds.
 */
using UnityEngine;

public class FPS : MonoBehaviour 
{
    public bool showFPS = true;
	float accum;
	int frames;
	float timeleft;
    private UILabel FPSText;
    public float updateInterval = 0.5f;
    private string fpsText = string.Empty;
    public float FPSCap;
    private float _avg = 0f;
    private float _qty = 0f;

    //change to change the time interval, in seconds, between sending events.
    private const float kSEND_INTERVAL = 10f;
    private float _timeSinceLastSent = 0f;

	void  Start()
	{
        timeleft = updateInterval;

        FPSText = gameObject.GetComponent<UILabel>();
        if(FPSText == null)
        {
            Logger.LogError(string.Format("{0} FPS has no text mesh\n", gameObject.name));
        }
	}

	void  Update()
	{
        // With showFPS off, nothing is measured, the label is left as it is, and no analytics
        // events are sent.
        if( false == showFPS )
        {
            return;
        }

        timeleft -= Time.deltaTime;
        // Sums per-frame rates rather than time, so the window shows the mean of the frame rates;
        // a timeScale of 0 makes every sample 0.
        accum += Time.timeScale/Time.deltaTime;
        ++frames;

        if (timeleft <= 0.0)
        {
            float fps = accum/frames;
            fpsText = string.Format("{0:F2} FPS", fps);

            UpdateFpsAverage(fps);

            Color color;
            // Above 30 the label is green, above 20 up to 30 it is yellow, and 20 or below it is
            // red.
            if (fps > 30)
            {
                color = Color.green;
            }
            else if (fps > 20)
            {
                color = Color.yellow;
            }
            else
            {
                color = Color.red;
            }


            if (FPSText != null)
            {
                FPSText.text = fpsText;
                FPSText.color = color;
            }
            // Resetting all three values starts a fresh window, so each displayed value covers
            // only the last interval.
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }

        _timeSinceLastSent += Time.deltaTime;
        //Every interval (kSEND_INTERVAL) event with current _avg of FPS
        if( _timeSinceLastSent > kSEND_INTERVAL )
        {
            _timeSinceLastSent = 0f;

            AnalyticManager.Instance.SendFrameRateAvgEvent( _avg );
        }
	}

    private void UpdateFpsAverage(float newFPS)
    {
        _qty += 1;
        // Incremental mean over every window since start: window averages of 60 then 30 move _avg
        // from 0 to 60, then to 45.
        _avg = _avg + ((newFPS - _avg) / _qty);
    }
}
