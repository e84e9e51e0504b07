using System;
using UnityEngine;

// The host: loads the scene, runs frames and passes typed commands on.
public static class Program
{
    public static int Main()
    {
        SceneBuilder.Build();
        for (int i = 0; i < 60 && !Host.QuitRequested; i++)
        {
            Host.Frame();
        }
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            if (!Commands.Run(line, Console.Out))
            {
                break;
            }
        }
        return 0;
    }
}
