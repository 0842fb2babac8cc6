// The start: loads the scene, then runs typed commands from stdin, one a line (see README).
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using com.ootii.Messages;

public static class Program
{
    public static void Main()
    {
        FrameDriver.Load(Scene.Build);
        string line;
        // Reads until standard input ends (ReadLine gives null) or until Run returns false, which
        // only quit does.
        while ((line = Console.ReadLine()) != null)
        {
            // RemoveEmptyEntries drops the blanks that repeated spaces leave, so "wait  2" still
            // gives two words; a blank line gives none and is skipped without calling Run.
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0 && !Run(words))
            {
                break;
            }
        }
    }

    // Runs one command; false once the game has quit.
    static bool Run(string[] words)
    {
        // words[1] is looked up as a path for every command, even where it is a number or a
        // message name; for wait or send the null result is just unused.
        GameObject go = words.Length > 1 ? Scene.Find(words[1]) : null;
        // Only click, call and show need the object, so only they stop here; with no second word
        // at all, go stays null and the command fails inside the try instead.
        if (words.Length > 1 && go == null && (words[0] == "click" || words[0] == "call" || words[0] == "show"))
        {
            Console.WriteLine("no object at " + words[1]);
            return true;
        }
        // Anything thrown below is printed and the loop goes on, whether from a missing word, a
        // bad number or game code; "wait" alone reads words[1] and prints "wait failed: ...".
        try
        {
            switch (words[0])
            {
                case "wait":
                    FrameDriver.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "click":
                    if (!go.activeInHierarchy || !FrameDriver.Tap(go))
                    {
                        Console.WriteLine(words[1] + " can't be pressed now");
                    }
                    break;
                case "call":
                    Call(go, words[2], words[3], words.Length > 4 ? words[4] : null);
                    break;
                case "send":
                    if (words[1] == "OnSuccessBuyStarterPack")
                    {
                        Console.WriteLine("purchases come from the store only");
                        break;
                    }
                    // The words after the message name become the data through Value, so "send
                    // OnIncrementMoney double 50" sends the double 50; a bare "send Name" sends
                    // the int 0.
                    MessageDispatcher.SendMessage(null, words[1], Value(words.Skip(2).ToArray()), 0f);
                    break;
                case "pause":
                case "resume":
                    FrameDriver.Pause(words[0] == "pause");
                    break;
                case "quit":
                    FrameDriver.Quit();
                    return false;
                case "show":
                    Show(go, words[1]);
                    break;
                case "money":
                    MoneyManager money = GameObject.Find("Managers/MoneyManager").GetComponent<MoneyManager>();
                    Console.WriteLine("money " + money.totalMoney + ", gold " + money.totalGold);
                    break;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
        catch (Exception e)
        {
            // GetBaseException unwraps the TargetInvocationException that m.Invoke in Call wraps
            // around the game's own exception, so that message is the one shown.
            Console.WriteLine(words[0] + " failed: " + e.GetBaseException().Message);
        }
        return true;
    }

    // Calls a public method of a component, as a button bound in the inspector would.
    static void Call(GameObject go, string component, string method, string arg)
    {
        // Components are matched by simple type name and the first match wins; with none, target
        // is null and the check below reports it.
        Component target = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component);
        MethodInfo m = target?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public);
        // The argument count must match exactly: with no fifth word the method must take no
        // parameters, and with one it must take exactly one.
        if (m == null || m.GetParameters().Length != (arg == null ? 0 : 1))
        {
            Console.WriteLine("no method " + component + "." + method + " on " + go.name);
            return;
        }
        // The argument text is converted to the parameter's type with invariant culture, so "2.5"
        // becomes 2.5f for a float parameter; a type Convert can't reach throws, and Run reports
        // it.
        object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
        m.Invoke(target, args);
    }

    // The message data: "int 3", "double 2.5", "ints 0 25", "string a b", "strings a b", "vector 1 2 3"; none is 0.
    static object Value(string[] words)
    {
        string[] values = words.Skip(1).ToArray();
        // Numbers are parsed only for vector; a vector with fewer than three numbers throws at the
        // index in the vector case.
        float[] numbers = words.Length > 0 && words[0] == "vector" ? values.Select(v => float.Parse(v, CultureInfo.InvariantCulture)).ToArray() : null;
        switch (words.Length == 0 ? "none" : words[0])
        {
            case "none":
                // No type word gives a boxed int 0, not a double.
                return 0;
            case "int":
                return int.Parse(values[0]);
            case "double":
                return double.Parse(values[0], CultureInfo.InvariantCulture);
            case "ints":
                return values.Select(int.Parse).ToArray();
            case "string":
                // "string a b" gives the one string "a b", while "strings a b" keeps the words
                // apart as {"a", "b"}.
                return string.Join(" ", values);
            case "strings":
                return values;
            case "vector":
                return new Vector3(numbers[0], numbers[1], numbers[2]);
        }
        // An unknown type word ends here, and Run prints it as "send failed".
        throw new FormatException();
    }

    // Prints whether the object is active, then its texts, images and buttons and its children's.
    static void Show(GameObject go, string path)
    {
        Console.WriteLine(path + (go.activeInHierarchy ? " active" : " inactive"));
        foreach (Component c in go.GetComponents<Component>())
        {
            if (c is TextMeshProUGUI text)
            {
                Console.WriteLine("  text: " + text.text);
            }
            else if (c is Image image)
            {
                Console.WriteLine("  image: " + (image.sprite ? image.sprite.name : "none") + " " + image.color);
            }
            else if (c is Button button)
            {
                Console.WriteLine("  button: " + (button.interactable ? "interactable" : "not interactable"));
            }
        }
        for (int i = 0; i < go.transform.childCount; i++)
        {
            // A child's path is the parent's path plus its name, the form Find takes, so the
            // printed paths can be given back to click, call or show.
            Show(go.transform.GetChild(i).gameObject, path + "/" + go.transform.GetChild(i).name);
        }
    }
}
