// Stand-in for the ads plug-in, which is not part of this code: prints that an ad would show.
using System;

public class AndroidAdMobController
{
    public static AndroidAdMobController instance = new AndroidAdMobController();

    public void ShowInterstitialAd()
    {
        Console.WriteLine("ad interstitial");
    }
}
