/*
 * Shows and hides tutorial steps by index when messages arrive, and saves which steps are done
 * through ES2 under "TotalTutorial".
 */
using UnityEngine;
using com.ootii.Messages;

/// <summary>
/// Tutorial steps: tutorialStats holds one done flag per step and is saved as "TotalTutorial".
/// </summary>
public class TutorialManager : MonoBehaviour
{
    public bool[] tutorialStats = new bool[14];
    public GameObject[] tutorialObj;

    void OnEnable()
    {
        if (ES2.Exists("TotalTutorial"))
        {
            // A saved array replaces the 14 default flags each time the component is enabled.
            tutorialStats = ES2.LoadArray<bool>("TotalTutorial");
        }
        MessageDispatcher.AddListener("OnShowTutorial", OnShowTutorial, true);
        MessageDispatcher.AddListener("OnCloseTutorial", OnCloseTutorial, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnShowTutorial", OnShowTutorial, true);
        MessageDispatcher.RemoveListener("OnCloseTutorial", OnCloseTutorial, true);
    }

    void OnShowTutorial(IMessage rMessage)
    {
        int num = (int)rMessage.Data;
        // A done step is never shown again; the data must be a boxed int within both arrays.
        if (!tutorialStats[num])
        {
            tutorialObj[num].SetActive(true);
        }
    }

    void OnCloseTutorial(IMessage rMessage)
    {
        int num = (int)rMessage.Data;
        tutorialStats[num] = true;
        tutorialObj[num].SetActive(false);
        // The whole array is saved after every close.
        ES2.Save(tutorialStats, "TotalTutorial");
    }
}
