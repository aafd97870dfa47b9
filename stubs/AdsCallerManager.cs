// Stand-in for the ad service that the game calls: it shows no ad and only logs which one would show.
using UnityEngine;

public class AdsCallerManager
{
    public static readonly AdsCallerManager Instance = new AdsCallerManager();

    public void PauseAdCall()
    {
        Debug.Log("Ad: pause");
    }

    public void LevelFailedAdCall()
    {
        Debug.Log("Ad: level failed");
    }

    public void LevelCompleteAdCall()
    {
        Debug.Log("Ad: level complete");
    }

    public void LoadAdCall()
    {
        Debug.Log("Ad: loading");
    }
}
