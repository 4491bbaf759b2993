/*
 * Runs a single kicked ball. Before the shot, holding the left mouse button charges speedX and
 * speedY and raises a power indicator. Releasing the button starts the player's Animator and sets
 * shoot. Hits then add points to counter: 1 for each post collision, 2 for the net, and 1 more
 * once the ball passes x 2.9 after a net hit. The logic component on "Main Camera" reads counter,
 * shoot and coinhit, and its Organize method clears these flags between shots. Sounds play only
 * while the "mute" preference is 0.
 */
using UnityEngine;

public class ballScript : MonoBehaviour
{
    public float speedX;
    public float speedY;
    /// <summary>
    /// speedX divided by 120 and capped at 1; it sets the indicator ball's height from 0 to 3.5.
    /// </summary>
    private float speedFraction;

    public AudioClip bounce;
    public AudioClip poll;
    public AudioClip success;

    /// <summary>
    /// Set by the net trigger so the 2 net points are added once per shot; logic.Organize clears
    /// it.
    /// </summary>
    public bool nethit;
    public bool posthit;
    public bool coinhit;

    /// <summary>
    /// Keeps the extra net point in Update to one per shot.
    /// </summary>
    public bool netrip;

    public bool shoot;
    public bool goalText;
    public bool postText;
    public bool netripText;
    public bool start;
    public bool inhele;

    private bool noSound;

    /// <summary>
    /// Points earned by the current shot. logic treats 0 as a miss and adds any other value to its
    /// running score.
    /// </summary>
    public int counter;

    public GUISkin skin;

    private logic logicScript;
    public GameObject player;
    public GameObject coin;
    public GameObject startTxt;
    public GameObject goaltxt;
    public GameObject posttxt;
    public GameObject nettxt;
    public GameObject PowerBall;
    public GameObject indicatorball;
    public GameObject indicatorline;
    public Texture2D yellow;
    private float StartTextPos;

    void Start()
    {
        // Needs an object named "Main Camera" with a logic component, because Update reads
        // logicScript.failed every frame.
        logicScript = GameObject.Find("Main Camera").GetComponent<logic>();
        if (PlayerPrefs.GetInt("mute", 0) == 0)
        {
            noSound = false;
        }
        else
        {
            noSound = true;
        }

        // A nonzero "power" preference shows the indicator ball and line.
        if (PlayerPrefs.GetInt("power", 0) != 0)
        {
            indicatorball.SetActive(true);
            indicatorline.SetActive(true);
        }
    }

    void OnGUI()
    {
        // start stays true after the first release, so the start text remains hidden.
        if (start)
        {
            startTxt.SetActive(false);
        }
    }

    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.name == "floor")
        {
            if (!noSound)
            {
                AudioSource.PlayClipAtPoint(bounce, transform.position);
            }
            // A floor bounce on a shot that has not scored yet gives the ball a small push in +x.
            if (counter == 0 && shoot)
            {
                GetComponent<Rigidbody>().AddForce(20.0f, 0, 0);
            }
        }

        if (col.gameObject.name == "poll")
        {
            if (!noSound)
            {
                AudioSource.PlayClipAtPoint(poll, transform.position);
            }
            postText = true;
            posthit = true;
            posttxt.SetActive(true);
            // Has no guard, so each separate collision with "poll" adds another point.
            counter++;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.name == "net" && !nethit)
        {
            print("net");
            goalText = true;
            goaltxt.SetActive(true);
            counter = counter + 2;
            nethit = true;
        }

        // The keeper only deflects shots that have not scored: the front part pushes the ball back
        // and up, and the back part pushes it forward and up.
        if (col.gameObject.name == "keeperfront" && counter == 0)
        {
            if (!noSound)
            {
                AudioSource.PlayClipAtPoint(bounce, transform.position);
            }
            GetComponent<Rigidbody>().AddForce(-200, 200, 0);
        }

        if (col.gameObject.name == "keeperback" && counter == 0)
        {
            if (!noSound)
            {
                AudioSource.PlayClipAtPoint(bounce, transform.position);
            }
            GetComponent<Rigidbody>().AddForce(200, 200, 0);
        }

        if (col.gameObject.name == "coin")
        {
            print("coin");
            coin.SetActive(false);
            coinhit = true;
            if (!noSound)
            {
                AudioSource.PlayClipAtPoint(success, transform.position);
            }
        }
    }

    void Update()
    {
        if (nethit)
        {
            // Example: the ball enters the net, then rolls past x 2.9, and counter goes from 2 to
            // 3.
            if (transform.position.x > 2.9f && !netrip)
            {
                netrip = true;
                netripText = true;
                nettxt.SetActive(true);
                counter++;
            }
        }

        if (!shoot && !logicScript.failed)
        {
            if (Input.GetMouseButton(0))
            {
                // Each frame the button is held adds 2.5 to speedX and 7.5 to speedY. Starting
                // from 0, speedX reaches its 250 cap after 100 frames and speedY its 500 cap after
                // about 67 frames.
                speedX += 2.5f;
                speedY += 7.5f;
                if (speedX > 250f)
                {
                    speedX = 250f;
                }
                if (speedY > 500f)
                {
                    speedY = 500f;
                }
                PowerBall.SetActive(true);
                // The indicator stops rising at speedX 120, after 48 frames from 0, at height 3.5.
                speedFraction = speedX / 120f;
                if (speedFraction > 1f)
                {
                    speedFraction = 1f;
                }
                indicatorball.transform.position = new Vector3(indicatorball.transform.position.x, 3.5f * speedFraction, indicatorball.transform.position.z);
            }

            if (Input.GetMouseButtonUp(0))
            {
                // From 0, exactly 38 held frames give 38 × 2.5 = 95, and only that release adds 50
                // to speedY.
                if (speedX == 95f)
                {
                    speedY += 50f;
                }

                player.GetComponent<Animator>().enabled = true;
                // Setting shoot ends charging and starts logic's 6 second scoring timer.
                shoot = true;
                start = true;
                PowerBall.SetActive(false);
            }
        }
    }
}
