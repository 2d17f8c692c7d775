// The start: plays the game from Menu01 on the platform given first (android, iphone, none), with
// one command a line from standard input: click NAME, shoot VALUE, hit NAME, key Escape,
// wait SECONDS. After each it runs 0.6 s of frames and prints what the scene shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// Any value other than android or iphone, including the default none, runs as LinuxPlayer.
string platform = args.Length > 0 ? args[0] : "none";
Application.platform = platform == "android" ? RuntimePlatform.Android
    : platform == "iphone" ? RuntimePlatform.IPhonePlayer : RuntimePlatform.LinuxPlayer;
// Start registers the scene builder and loads Menu01, waking its objects; one second then runs 50
// frames of 0.02 s so Start has run before the first Show.
Scenes.Start();
Engine.Run(1f);
Show();
for (string line; (line = Console.ReadLine()) != null;)
{
    // Splitting into at most two parts keeps the rest of the line, spaces included, as the
    // argument; a blank line or a lone word has fewer than two parts and is echoed like a # line.
    string[] w = line.Trim().Split(' ', 2);
    Console.WriteLine();
    if (w.Length < 2 || w[0] == "#")
    {
        Console.WriteLine(line);
        continue;
    }
    Console.WriteLine("> " + line);
    bool found = true;
    if (w[0] == "click")
    {
        found = Scenes.Click(w[1]);
    }
    else if (w[0] == "shoot")
    {
        // InvariantCulture reads a dot as the decimal point on any locale; text that is not a
        // number throws and ends the program.
        found = Scenes.Shoot(float.Parse(w[1], CultureInfo.InvariantCulture));
    }
    else if (w[0] == "hit")
    {
        found = Scenes.Hit(w[1]);
    }
    else if (w[0] == "key")
    {
        // The key counts as released for one frame only, since Frame clears it afterwards; a name
        // other than None or Escape throws.
        Input.released = Enum.Parse<KeyCode>(w[1]);
        Engine.Frame();
    }
    else if (w[0] == "wait")
    {
        Engine.Run(float.Parse(w[1], CultureInfo.InvariantCulture));
    }
    // An unknown command word leaves found true, so it does nothing but still runs the 30 frames
    // below.
    if (!found)
    {
        Console.WriteLine(w[0] == "shoot" ? "no track in this scene" : w[1] + ": not in this scene");
    }
    Engine.Run(0.6f);
    Show();
}

// The scene's name, then one line an object that shows something.
static void Show()
{
    Console.WriteLine("scene " + Application.loadedLevelName);
    // Objects print in the live list's order, the order they were made; those with nothing to show
    // are skipped, and a path is built from the parents up, e.g. Scene02Manager/Piste03/Score.
    foreach (GameObject o in Engine.live)
    {
        List<string> parts = new List<string>();
        Text text = o.GetComponent<Text>();
        Image image = o.GetComponent<Image>();
        CanvasGroup cg = o.GetComponent<CanvasGroup>();
        Animator anim = o.GetComponent<Animator>();
        Button button = o.GetComponent<Button>();
        Rigidbody body = o.GetComponent<Rigidbody>();
        if (text != null && text.text != null)
        {
            parts.Add("\"" + text.text + "\"");
        }
        if (image != null && image.material != null)
        {
            parts.Add(image.material.name);
        }
        if (image != null && image.overrideSprite != null)
        {
            parts.Add(image.overrideSprite.name);
        }
        if (cg != null && cg.alpha > 0f)
        {
            parts.Add("shown");
        }
        if (anim != null && anim.state != null)
        {
            parts.Add(anim.state);
        }
        if (button != null && !button.interactable)
        {
            parts.Add("disabled");
        }
        if (body != null)
        {
            parts.Add("at " + body.position + " moving " + body.velocity);
        }
        if (parts.Count > 0)
        {
            string path = o.name;
            for (Transform t = o.transform.parent; t != null; t = t.parent)
            {
                path = t.name + "/" + path;
            }
            Console.WriteLine("  " + path + ": " + string.Join(", ", parts));
        }
    }
}
