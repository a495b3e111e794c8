// Stand-in for the Unity player: creates the launcher scene's one object (GameStart), loads scene
// "launcher", runs frames, reads commands from standard input and prints the screen after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Vuforia;

public static class Player
{
    /// <summary>
    /// Every frame gets this fixed 0.05 s of game time, whereas in Unity the frame length varies
    /// with the device and its load.
    /// </summary>
    const float Step = 0.05f;

    public static void Main()
    {
        new GameObject("GameStart").AddComponent<GameStart>();
        SceneManager.LoadScene("launcher");
        Run(Step);
        Print();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (words.FirstOrDefault())
            {
                case "click" when words.Length > 1:
                    Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
                    Run(Step);
                    break;
                case "wait" when words.Length > 1:
                    Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                case "net" when words.Length > 1:
                    Application.internetReachability = words[1] == "none" ? NetworkReachability.NotReachable
                        : words[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork
                        : NetworkReachability.ReachableViaLocalAreaNetwork;
                    break;
                case "track" when words.Length > 2:
                    VuforiaManager.Instance.See(words[1], words[2] == "found");
                    Run(Step);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: click NAME [N], wait SECONDS, net none|carrier|wifi, track CARD found|lost, quit");
                    continue;
            }
            Print();
        }
    }

    /// <summary>Runs frames for that long; each takes its step in real time too.</summary>
    static void Run(float seconds)
    {
        for (float t = 0; t < seconds - 0.001f; t += Step)
        {
            PlayerLoop.Frame(Step);
            Thread.Sleep((int)(Step * 1000));
        }
    }

    static IEnumerable<GameObject> Active(GameObject go)
    {
        if (!go.activeSelf)
        {
            yield break;
        }
        yield return go;
        for (int i = 0; i < go.transform.childCount; i++)
        {
            foreach (GameObject child in Active(go.transform.GetChild(i).gameObject))
            {
                yield return child;
            }
        }
    }

    /// <summary>Clicks the N-th active button of that name, counted in drawing order; with no N, the topmost.</summary>
    static void Click(string name, int n)
    {
        List<Button> buttons = new Scene().GetRootGameObjects().SelectMany(Active)
            .Where(g => g.name == name).Select(g => g.GetComponent<Button>()).Where(b => b != null).ToList();
        if (buttons.Count == 0 || n > buttons.Count)
        {
            Console.WriteLine("no button " + name + " on the screen");
            return;
        }
        // Calling onClick directly skips Unity's event system, which clicks only an interactable
        // button that no other object covers, so a non-interactable or covered button still
        // responds here.
        try
        {
            (n > 0 ? buttons[n - 1] : buttons.Last()).onClick.Invoke();
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    static void Print()
    {
        Console.WriteLine("==== scene " + string.Join(" + ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
        foreach (GameObject root in new Scene().GetRootGameObjects())
        {
            Print(root, 0);
        }
        Console.WriteLine("====");
    }

    /// <summary>Prints an active object with what is seen of it; a root with nothing to see is left out.</summary>
    static void Print(GameObject go, int depth)
    {
        string seen = string.Concat(go.GetComponents<Component>().Select(c => c.ToString()).Where(s => s != null).Select(s => " " + s));
        if (!go.activeSelf || depth == 0 && go.transform.childCount == 0 && seen == "")
        {
            return;
        }
        Console.WriteLine(new string(' ', depth * 2) + go.name + seen);
        for (int i = 0; i < go.transform.childCount; i++)
        {
            Print(go.transform.GetChild(i).gameObject, depth + 1);
        }
    }
}
