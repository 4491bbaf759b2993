// Stand-in for the Play services plug-in (leaderboards, achievements and sign-in), which is not
// part of this code and is not rebuilt: each call prints one line, and sign-in always connects.
using System;
using UnityEngine;

public class GooglePlayManager
{
    public static GooglePlayManager instance = new GooglePlayManager();

    public void showLeaderBoardById(string leaderboardId)
    {
        Console.WriteLine("leaderboard show " + leaderboardId);
    }

    public void SubmitScoreById(string leaderboardId, int score)
    {
        Console.WriteLine("leaderboard submit " + leaderboardId + " " + score);
    }

    public void UnlockAchievementById(string achievementId)
    {
        Console.WriteLine("achievement " + achievementId);
    }
}

// The sign-in bridge: a component beside the one that asks it to connect, answering on its object.
public class PlayServicesBridge : MonoBehaviour
{
    void ConnectToPlaySertivce()
    {
        Console.WriteLine("play services connect");
        gameObject.SendMessage("PlayerConnectd");
    }
}
