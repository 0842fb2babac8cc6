/*
 * Gives the scene tests a fresh game and short helpers: the frame driver's state is static, so the
 * assembly attribute turns off parallel tests; objects are found by path through Scene.Find, and
 * Send delivers a message at once, before the helper returns.
 */
using com.ootii.Messages;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh game: the start program's scene, loaded by the frame driver.
public abstract class SceneTest
{
    protected SceneTest()
    {
        FrameDriver.Reset();
        FrameDriver.Load(Scene.Build);
    }

    protected static T Get<T>(string path)
    {
        return Scene.Find(path).GetComponent<T>();
    }

    protected static string Text(string path)
    {
        return Get<TextMeshProUGUI>(path).text;
    }

    protected static bool Active(string path)
    {
        GameObject go = Scene.Find(path);
        return go != null && go.activeInHierarchy;
    }

    protected static void Tap(string path)
    {
        // A Button that is not interactable fails the test.
        Assert.True(FrameDriver.Tap(Scene.Find(path)), path + " can't be pressed");
    }

    protected static void Send(string type, object data)
    {
        MessageDispatcher.SendMessage(null, type, data, 0f);
    }

    protected static MoneyManager Money
    {
        get { return Get<MoneyManager>("Managers/MoneyManager"); }
    }
}
