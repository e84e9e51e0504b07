// Stand-in for Unity's Application.
using System;

namespace UnityEngine
{
    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Fixed here; Unity's comes from player settings.
        /// </summary>
        public static string identifier => "com.crazy.craft";

        public static void Quit() => Host.QuitRequested = true;

        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL: " + url);
    }
}
