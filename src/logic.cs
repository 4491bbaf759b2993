/*
 * Runs a round. It places the keeper at a random x and the coin at a matching height, then waits 6
 * seconds after each shot. After the wait it adds ballScript.counter to mainCounter, credits the
 * coin and resets the scene with Organize. A shot with counter 0 sets failed, either when the
 * timer runs out or as soon as the ball leaves x -2 to 3.5. Update then calls FinishFunc once to
 * show the results, save the best score, and handle ads and achievements. The results buttons
 * reload scenes, open the leaderboard or share a screenshot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Facebook.MiniJSON;
using Facebook;

public class logic : MonoBehaviour
{
	public GameObject ball;
	public GameObject keeper;
	public GameObject coin;
	/// <summary>
	/// Public because ballScript stops charging shots once this is set.
	/// </summary>
	public bool failed;
	private bool finish;
	private bool newBest;
	public Texture2D red;
	public Texture2D green;
	private bool noSound;
	private ballScript ballScript;
    private float randomKeeper;
	private int mainCounter;
    public AudioClip click;
    public AudioClip money;
    public GameObject retryBton;
    public GameObject newBestImg;
    public Text scoretxt;
    public Text besttxt;
    public GameObject faildCA;
    public Image DarkBackground;
    public GameObject playCA;
    public Image coinUp;
    public Text counterTxt;
    public Text moneyTxt;
    
    /// <summary>
    /// Seconds to wait after a shot before scoring it.
    /// </summary>
    private float timer = 6f;

    void Start()
    {
        coinUp.rectTransform.anchoredPosition = new Vector2(50, -50);
        if (PlayerPrefs.GetInt("mute", 0) == 0)
        {
            noSound = false;
        }
        else
        {
            noSound = true;
        }
        ballScript = GameObject.Find("ball").GetComponent<ballScript>();
        randomKeeper = Random.Range(-1.25f, 1.22f);
        keeper.transform.position = new Vector3(randomKeeper, -1f, 0f);
		// The coin height follows the keeper. Keeper x -0.8 gives 0.8 - 0.5 = 0.3, keeper x 0.9
		// gives 0.9, and exactly 0 gives 1.
		if (randomKeeper < 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, (randomKeeper * -1) - 0.5f, coin.transform.position.z);
		}
		if (randomKeeper > 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, randomKeeper, coin.transform.position.z);
		}
		if (randomKeeper == 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, 1f, coin.transform.position.z);
		}
        // Each load of this scene counts as one game, which FinishFunc checks for the 1000-game
        // achievement.
        PlayerPrefs.SetInt("gameplayed", (PlayerPrefs.GetInt("gameplayed", 0) + 1));
    }

    public void retryButton()
    {
        if (!noSound)
        {
            AudioSource.PlayClipAtPoint(click, transform.position);
        }
        // Retry costs one energy and starts the refill timer when none runs. FinishFunc hides this
        // button when energy is 0 unless "noenergy" is set.
        PlayerPrefs.SetInt("energy", (PlayerPrefs.GetInt("energy", 0) - 1));
        if (PlayerPrefs.GetString("time1", "null") == "null")
        {
            PlayerPrefs.SetString("time1", System.DateTime.Now.ToBinary().ToString());
        }
        Application.LoadLevel("play");
    }

    public void leaderButton()
    {
        if (!noSound)
        {
            AudioSource.PlayClipAtPoint(click, transform.position);
        }
        GooglePlayManager.instance.showLeaderBoardById("LEADERBOARD_ID");
    }

    public void homeButton()
    {
        if (!noSound)
        {
            AudioSource.PlayClipAtPoint(click, transform.position);
        }
        Application.LoadLevel("mainMenu");
    }

    public void faceButton()
    {
        if (!noSound)
        {
            AudioSource.PlayClipAtPoint(click, transform.position);
        }
        StartCoroutine(PostFBScreenshot());
    }
    
    public void tweetButton()
    {
        if (!noSound)
        {
            AudioSource.PlayClipAtPoint(click, transform.position);
        }
        StartCoroutine(PostTwitterScreenshot());
    }

    IEnumerator PostTwitterScreenshot()
    {       
        // Wait till the last possible moment before screen rendering to hide the UI
        yield return new WaitForEndOfFrame();
        
        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);
        
        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        // The shared text contains the final mainCounter, and the texture is destroyed right after
        // the share call.
        AndroidSocialGate.StartShareIntent("CHIP MASTERS", "I did " + mainCounter + " on\nCHIP MASTERS", tex, "twi");
        Destroy(tex);
    }

    IEnumerator PostFBScreenshot()
    {
        // Wait till the last possible moment before screen rendering to hide the UI
        yield return new WaitForEndOfFrame();

        // Create a texture the size of the screen, RGB24 format
        int width = Screen.width;
        int height = Screen.height;
        Texture2D tex = new Texture2D(width, height, TextureFormat.RGB24, false);

        tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        tex.Apply();

        AndroidSocialGate.StartShareIntent("CHIP MASTERS", "I did " + mainCounter + " on\nCHIP MASTERS", tex, "facebook.katana");
        Destroy(tex);
    }

    /// <summary>
    /// Puts the ball back on the kick spot, picks a new keeper and coin position by the same rule
    /// as Start, and clears ballScript's per-shot flags and texts.
    /// </summary>
    void Organize()
    {
        // Sleep stops the rigidbody's motion so the moved ball does not keep its old velocity.
        ball.GetComponent<Rigidbody>().Sleep();
        ball.transform.position =  new Vector3(-1.95f, -1.315f, 0f);
        randomKeeper = Random.Range(-1.25f, 1.22f);
        keeper.transform.position = new Vector3(randomKeeper, -1f, 0f);
        keeper.GetComponent<Animator>().enabled = true;

		if (randomKeeper < 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, (randomKeeper * -1) - 0.5f, coin.transform.position.z);
		}
		if (randomKeeper > 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, randomKeeper, coin.transform.position.z);
		}
		if (randomKeeper == 0)
		{
			coin.transform.position = new Vector3(coin.transform.position.x, 1f, coin.transform.position.z);
		}
        ballScript.nethit = false;
        ballScript.posthit = false;
        ballScript.netrip = false;
        ballScript.counter = 0;
        ballScript.shoot = false;
        ballScript.goalText= false;
        ballScript.postText = false;
        ballScript.netripText = false;
        ballScript.inhele = false;
        ballScript.coin.SetActive(true);
        ballScript.coinhit = false;
        ballScript.goaltxt.SetActive(false);
        ballScript.posttxt.SetActive(false);
        ballScript.nettxt.SetActive(false);
        // Puts the power indicator back to height 0.
        ballScript.indicatorball.transform.position = new Vector3(ballScript.indicatorball.transform.position.x, 0, ballScript.indicatorball.transform.position.z);
    }

    void FinishFunc()
    {
        // A new best is submitted to the leaderboard and saved before the results texts are filled
        // in.
        if (mainCounter > PlayerPrefs.GetInt("best", 0))
        {
            GooglePlayManager.instance.SubmitScoreById("LEADERBOARD_ID", mainCounter);
            PlayerPrefs.SetInt("best", mainCounter);
            newBest = true;
        }
        if (newBest)
        {
            newBestImg.SetActive(true);
        }
        scoretxt.text = mainCounter.ToString();
        besttxt.text = PlayerPrefs.GetInt("best", 0).ToString();
        // Stretches the dark background to the current screen size.
        DarkBackground.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);
        playCA.SetActive(false);
        faildCA.SetActive(true);
        if (PlayerPrefs.GetInt("energy", 0) == 0 && PlayerPrefs.GetInt("noenergy", 0) == 0)
        {
            retryBton.SetActive(false);
        }
        // readyad counts up to 5 over finishes, and the next finish shows an interstitial and
        // resets it, so an ad appears on every sixth finish.
        if (PlayerPrefs.GetInt("noads", 0) == 0)
        {
            if (PlayerPrefs.GetInt("readyad", 0) >= 5)
            {
                AndroidAdMobController.instance.ShowInterstitialAd();
                PlayerPrefs.SetInt("readyad", 0);
            }
            else
            {
                PlayerPrefs.SetInt("readyad", PlayerPrefs.GetInt("readyad", 0) + 1);
            }
        }
        if (PlayerPrefs.GetInt("gameplayed", 0) >= 1000)
        {
            GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_GAMES_1000");
        }
        // The score checks add up: a score of 30 unlocks the 5, 10 and 25 achievements.
        if (mainCounter >= 5)
        {
            GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_SCORE_5");
        }
        if (mainCounter >= 10)
        {
            GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_SCORE_10");
        }
        if (mainCounter >= 25)
        {
            GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_SCORE_25");
        }
        if (mainCounter >= 50)
        {
            GooglePlayManager.instance.UnlockAchievementById("ACHIEVEMENT_ID_SCORE_50");
        }
        finish = true;
    }

    void Update()
    {
        if (failed)
        {
            // finish limits FinishFunc to one call; it is only reset when the scene loads again.
            if (!finish)
            {
                FinishFunc();
            }
        }
        else
        {
            counterTxt.text = mainCounter.ToString();
            moneyTxt.text = PlayerPrefs.GetInt("coin", 0).ToString();
            // A ball that leaves the field without points fails at once, without waiting for the
            // timer.
            if (ball.transform.position.x > 3.5f || ball.transform.position.x < -2)
            {
                if (ballScript.counter == 0)
                {
                    failed = true;
                }
            }

            if (ballScript.shoot)
            {
                if (timer <= 0)
                {
                    // A zero-point shot sets failed, but Organize still runs before FinishFunc
                    // shows the results on the next frame.
                    if (ballScript.counter == 0)
                    {
                        failed = true;
                    }
                    mainCounter = mainCounter + ballScript.counter;
                    if (ballScript.coinhit)
                    {
                        // A coin hit adds one to the saved coin total.
                        PlayerPrefs.SetInt("coin", PlayerPrefs.GetInt("coin") + 1);
                        if (!noSound)
                        {
                            AudioSource.PlayClipAtPoint(money, transform.position);
                        }
                    }
                    Organize();
                    timer = 6f;
                }
                else
                {
                    timer -= Time.deltaTime;
                }
            }
        }
    }
}
