/*
 * Keeps the stored "energy" count between 0 and "energySize" (10 by default), and gives 10 on
 * first launch. It refills one unit for each 5 minutes since the timestamp in "time1". "timecount"
 * counts the units already given since that timestamp. Each one moves the current minute stamp
 * back 5 minutes, so the same minutes are not counted twice. logic.retryButton spends energy and
 * writes "time1". Once energy is full, the timestamp goes back to "null" and refilling stops.
 */
using UnityEngine;
using System;

public class energy : MonoBehaviour
{

    DateTime oldDate;
    DateTime nowDate;
    int days;
    int hours;
    int min;
    int month;
    int total;
    int days1;
    int hours1;
    int min1;
    int month1;
    int total1;

    void Start()
    {
        if (PlayerPrefs.GetInt("firsttime", 0) == 0)
        {
            PlayerPrefs.SetInt("energy", 10);
            PlayerPrefs.SetInt("firsttime", 1);
        }
    }

    void Update()
    {
        // Both clamps run every frame, before any refill.
        if (PlayerPrefs.GetInt("energy", 0) < 0)
        {
            PlayerPrefs.SetInt("energy", 0);
        }
        if (PlayerPrefs.GetInt("energy", 0) > PlayerPrefs.GetInt("energySize", 10))
        {
            PlayerPrefs.SetInt("energy", PlayerPrefs.GetInt("energySize", 10));
        }

        // Refills only below the cap, with "noenergy" at 0 and a saved timestamp.
        if (PlayerPrefs.GetInt("energy", 0) < PlayerPrefs.GetInt("energySize", 10) && PlayerPrefs.GetInt("noenergy", 0) == 0
        && PlayerPrefs.GetString("time1", "null").CompareTo("null") != 0)
        {
            oldDate = DateTime.FromBinary(Convert.ToInt64(PlayerPrefs.GetString("time1", "null")));
            nowDate = DateTime.Now;
            // Each pass gives at most one unit, so missed intervals are caught up within a single
            // frame. Example: 17 minutes elapsed with timecount 0 gives 17, 12 and 7 minutes
            // across three passes, so 3 units; the fourth pass sees 2 and gives none.
            for (int i = 1; i < PlayerPrefs.GetInt("energySize", 10) + 1; i++)
            {
                // This is a minute stamp without the year. For example, 3 March 14:05 gives 3*1440
                // + 14*60 + 5 + 59*1440 = 90125 (59 days of January and February in a common year).
                days = oldDate.Day * 1440;
                hours = oldDate.Hour * 60;
                min = oldDate.Minute;
                month = (oldDate.DayOfYear - oldDate.Day) * 1440;
                total = days + hours + min + month;

                days1 = nowDate.Day * 1440;
                hours1 = nowDate.Hour * 60;
                min1 = nowDate.Minute;
                month1 = (nowDate.DayOfYear - nowDate.Day) * 1440;
                total1 = days1 + hours1 + min1 + month1;
                if (PlayerPrefs.GetInt("timecount", 0) > 0)
                {
                    total1 = total1 - (5 * PlayerPrefs.GetInt("timecount", 0));
                }

                if (total1 - total >= 5 && nowDate.Year == oldDate.Year)
                {
                    if (PlayerPrefs.GetInt("energy", 0) == PlayerPrefs.GetInt("energySize", 10))
                    {
                        break;
                    }
                    PlayerPrefs.SetInt("energy", PlayerPrefs.GetInt("energy", 0) + 1);
                    PlayerPrefs.SetInt("timecount", (PlayerPrefs.GetInt("timecount", 0) + 1));
                }
                else if (nowDate.Year != oldDate.Year)
                {
                    PlayerPrefs.SetInt("energy", 10);
                }

            }
            // Full energy clears the timestamp and the count, so the next retry starts a new
            // timer.
            if (PlayerPrefs.GetInt("energy", 0) == PlayerPrefs.GetInt("energySize", 10))
            {
                PlayerPrefs.SetString("time1", "null");
                PlayerPrefs.SetInt("timecount", 0);
            }
        }
    }
}
