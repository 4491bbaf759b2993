// Stand-in for the phone's share plug-in, which is not part of this code: prints what it would share.
using System;
using UnityEngine;

public static class AndroidSocialGate
{
    public static void StartShareIntent(string caption, string message, Texture2D texture, string packageName)
    {
        Console.WriteLine("share " + packageName + ": " + message.Replace("\n", " "));
    }
}
