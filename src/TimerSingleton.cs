using System;
using UnityEngine;

/// <summary>
/// Keeps the time the game was left at, under "sysString_" + ActiveScene, so the timers can count
/// the time away.
/// </summary>
public class TimerSingleton : MonoBehaviour
{
    public string ActiveScene;

    void Awake()
    {
        ActiveScene = Application.loadedLevelName;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            OnSaveTime();
        }
    }

    void OnApplicationQuit()
    {
        OnSaveTime();
    }

    void OnSaveTime()
    {
        ES2.Save<string>(DateTime.Now.ToBinary().ToString(), "sysString_" + ActiveScene);
    }
}
