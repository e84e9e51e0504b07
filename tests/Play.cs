using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the example's scene as the program does: loads it, lets a second pass, then typed commands.
static class Play
{
    // A fresh install; prefs saves progress before the scene loads.
    public static string Start(Action prefs = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS", Path.GetTempFileName());
        Host.Reset();
        prefs?.Invoke();
        return Restart();
    }

    // Starts the program again on the same saved progress.
    public static string Restart()
    {
        UnityEngine.Random.InitState(7);
        SceneBuilder.Build();
        return Do("wait 1");
    }

    public static string Do(params string[] lines)
    {
        // What the game prints goes to standard output, as in the program.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (string line in lines)
            {
                Commands.Run(line, output);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        // The engine logs a script's exception and goes on, as Unity does; no job may raise one.
        Assert.DoesNotContain("Exception", output.ToString());
        return output.ToString();
    }

    public static string Ui() => Do("ui");

    // Runs a second at a time until the condition holds, at most the given seconds.
    public static bool Until(Func<bool> condition, float seconds)
    {
        for (float t = 0; t < seconds && !condition(); t += 1)
        {
            Do("wait 1");
        }
        return condition();
    }

    public static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    public static Game Game => Game.instance;

    public static CharacterInformation Player => Game.instance.playerController.info;

    // Endless mode from the menu through the pre-game screen (the weapon choice shows only when a
    // weapon is owned) to the end of the countdown.
    public static string Fight(string start = "click ButtonEndless")
    {
        string screen = Do(start, "click ButtonContinue");
        if (Game.ingameUI.panelSelectWeapon.activeSelf)
        {
            screen += Do("click ButtonStart");
        }
        return screen + Do("wait 3");
    }
}
