// The start: runs the game from typed lines. Each line is one frame, or N frames with a count
// first, with the named keys held (Unity's KeyCode names), `name=value` input axes (`_` for a space) and other
// names as buttons; `quit` and `cancel` press the quit dialog's buttons. A frame lasts 1/60 s.
using System;

using System.Globalization;

using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Scenes.Start(args.Length > 0 ? args[0] : "Oculus");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Engine.quit ? "quit" : Scenes.Describe());
        }
    }

    private static void Play(string line)
    {
        int frames = 1;
        Engine.keys.Clear();
        Engine.buttons.Clear();
        Engine.axes.Clear();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] axis = word.Split('=');
            if (int.TryParse(word, out int count))
            {
                frames = count;
            }
            else if (word == "quit")
            {
                PlayerController.instance.SelectedQuit();
            }
            else if (word == "cancel")
            {
                PlayerController.instance.SelectedCancel();
            }
            else if (axis.Length == 2)
            {
                Engine.axes[axis[0].Replace('_', ' ')] = float.Parse(axis[1], CultureInfo.InvariantCulture);
            }
            else if (Enum.TryParse(word, out KeyCode key))
            {
                Engine.keys.Add(key);
            }
            else
            {
                Engine.buttons.Add(word);
            }
        }
        for (int i = 0; i < frames && !Engine.quit; ++i)
        {
            Engine.Frame();
        }
    }
}
