/*
 * Decides at most once per initialisation whether a daily reward can be claimed, using two
 * `PlayerPrefs` timestamps in sortable "s" format: the first visit and the last claim. The first
 * run, and any run within the first visit's day, only records the visit and shows nothing.
 * Otherwise a next-allowed time is derived from the last claim's hour, and claiming stores the
 * current time as the new last claim.
 */
using UnityEngine;

[System.Serializable]
public class DailyReward : MonoBehaviour
{
    protected static bool dailyRewardInitialized = false;

    // Reward
    protected static bool haveDailyReward = false;

    // Ограничения
    protected static string dailyRewardPrev = "";
    /// <summary>
    /// Earliest moment a reward becomes available; `Start` also uses it to show the countdown.
    /// </summary>
    protected static System.DateTime minAllowedDate;
    /// <summary>
    /// Set when this is the first visit or the same day as it; `Start` then shows no text.
    /// </summary>
    protected static bool firstCheckDateNotShow = false;

    // Компоненты вознаграждения
    public static int rewardSkillPoint = 0;
    public static int rewardRepairKit = 0;
    public static int rewardGold = 0;

    public static int dailyRewardBonusDays = 0;
    public static int dailyReward1dayGold = 0;

    public TextMesh rewardInfoText;

    // Инициализация параметров
    static public void InitializeDailyReward()
    {
        if (dailyRewardInitialized)
            return;
        dailyRewardInitialized = true;

        System.DateTime dt = System.DateTime.Now;

        string firstCheckDate = GetFirstCheckDate();
        // On the first ever visit, store the current time and offer nothing.
        if (firstCheckDate.Length == 0) // Первый заход
        {
            firstCheckDateNotShow = true;
            SetFirstCheckDate(dt.ToString("s"));
            return;
        }
        else
        {
            System.DateTime fcd = System.DateTime.Parse(firstCheckDate);
            System.TimeSpan ts = dt - fcd;
            // Less than a full day has passed and it is still the same day of the month, so
            // nothing is offered yet.
            if (ts.Days <= 0 && fcd.Day == dt.Day)
            {
                firstCheckDateNotShow = true;
                return;
            }
        }

        System.DateTime dtPrev = new System.DateTime();
        dailyRewardPrev = GetDailyRewardPrev();
        if (dailyRewardPrev.Length > 0)
            dtPrev = System.DateTime.Parse(dailyRewardPrev);
        else
            dtPrev = dt.AddDays(-1);
        System.DateTime dtPrevOnly = new System.DateTime(dtPrev.Year, dtPrev.Month, dtPrev.Day, 0, 0, 0, 0);

        minAllowedDate = dtPrev;
        if ((dt - dtPrev).Hours >= 24)
            minAllowedDate = dt;
        else if (dt.DayOfWeek == System.DayOfWeek.Saturday || dt.DayOfWeek == System.DayOfWeek.Sunday)
        {
            if (dtPrev.Hour < 11)
                minAllowedDate = dtPrevOnly.AddHours(16);
            else if (dtPrev.Hour < 16)
                minAllowedDate = dtPrevOnly.AddHours(23);
            else
                minAllowedDate = dtPrevOnly.AddHours(30);
        }
        else
        {
            // Example: a weekday claim at 09:00 Monday allows Monday 20:00; a claim at 14:00
            // allows Tuesday 07:00.
            if (dtPrev.Hour < 11)
                minAllowedDate = dtPrevOnly.AddHours(20);
            else
                minAllowedDate = dtPrevOnly.AddHours(31);
        }

        if (dt > minAllowedDate)
        {
            haveDailyReward = true;
            // Held in memory only; it is saved by `SetDailyRewardCurrent` when the reward is
            // taken.
            dailyRewardPrev = dt.ToString("s");
        }
        else
            haveDailyReward = false;
    }

    static public bool HaveDailyReward()
    {
        InitializeDailyReward();
        return haveDailyReward;
    }

    static public void SetDailyRewardCurrent()
    {
        if (!HaveDailyReward())
            return;
        haveDailyReward = false;
        SetDailyRewardPrev(dailyRewardPrev);
    }

    static string GetDailyRewardPrev()
    {
        if (PlayerPrefs.HasKey("DailyReward_Prev"))
            return PlayerPrefs.GetString("DailyReward_Prev");
        return "";
    }

    static void SetDailyRewardPrev(string val)
    {
        PlayerPrefs.SetString("DailyReward_Prev", val);
    }

    static string GetFirstCheckDate()
    {
        if (PlayerPrefs.HasKey("DailyReward_FirstTime"))
            return PlayerPrefs.GetString("DailyReward_FirstTime");
        return "";
    }

    static void SetFirstCheckDate(string val)
    {
        PlayerPrefs.SetString("DailyReward_FirstTime", val);
    }

    static public bool HaveDailyRewardBonus()
    {
        return false;
    }

    static public int GetDailyRewardValue()
    {
        return 0;
    }

    static public int ConsumeDailyReward()
    {
        return 0;
    }

    public virtual void Start()
    {
        // Forces a fresh check each time this object starts.
        dailyRewardInitialized = false;
        InitializeDailyReward();

        if (rewardInfoText && !firstCheckDateNotShow)
        {
            if (HaveDailyReward())
                rewardInfoText.text = Trl.Get("tMMDailyReward");
            else
            {
                System.TimeSpan ts = minAllowedDate - System.DateTime.Now;

                // Shows hours and zero-padded minutes, for example 3 and "07".
                rewardInfoText.text = Trl.GetFormat("tDailyRewardTimeLeftFormat",
                    ts.Hours.ToString(),
                    ts.Minutes >= 10 ? ts.Minutes.ToString() : "0" + ts.Minutes.ToString()
                    );
            }
        }
        else if (!HaveDailyReward())
        {
            // Hidden when there is no text component or it is still the first day, and no reward
            // is available.
            gameObject.SetActive(false);
        }
    }

    public virtual void OnClickDailyReward()
    {
        if (!HaveDailyReward())
            return;
        // Marks the reward as claimed before loading the reward scene.
        GameAnalytics.LogAnalyticsEvent("DailyReward", "Taken", "Taken", 1);
        SetDailyRewardCurrent();

        LoadingLevel.LoadLevel("DailyReward", false);
    }
}
