/*
 * Plays background music from one of three clip lists (menu, exploration, battle) through a single
 * instance that persists across scene loads. Static callers switch lists through SetType, which
 * stores the type even when no instance exists and otherwise marks a change. Update then fades the
 * current track out and, once it stops, restarts playback from the new list. Volume and on/off
 * follow the music slider and checkbox read from MUI_data every frame.
 */
using System;
[Serializable]
public class MusicManager : UnityEngine.MonoBehaviour
{
    public MusicManager()
    {
        lastClip = -1;
    }

    public bool enableMusicOnStart;
    private UnityEngine.AudioClip[] clip;
    public UnityEngine.AudioClip[] clipExploration;
    public UnityEngine.AudioClip[] clipBattle;
    public UnityEngine.AudioClip[] clipMenu;
    /// <summary>
    /// Static so that a type chosen before any instance exists is still picked up by UpdateClip.
    /// </summary>
    [NonSerialized]
    private static MusicType clipType = MusicType.menu;
    private bool change;
    [NonSerialized]
    private static MusicManager instance;
    private int lastClip;
    
    /// <summary>
    /// The first instance survives scene loads, and any later duplicate destroys its whole
    /// GameObject.
    /// </summary>
    public void Awake()
    {
        if (instance != null)
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        else
        {
            instance = this;
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
        }
    }

    public void Start()
    {
        if (enableMusicOnStart)
        {
            MUI_data.SetFloat(eSlider.music, 0.3f);
            MUI_data.Set((int)eCheck.music, true);
        }

        UpdateClip();
        // UpdateClip sets change, so it is cleared here to start the first track without a
        // fade-out.
        change = false;
    }

    /// <summary>
    /// The first call always plays index 0, because oldClip is -1. After that, with two or more
    /// clips, it redraws until the index differs from the previous one, so no track repeats back to
    /// back.
    /// </summary>
    public void Play()
    {
        var oldClip = lastClip;
        if (lastClip == -1)
        {
            lastClip = 0;
        }
        if (clip.Length < 1)
        {
            return;
        }
        else if (clip.Length == 1)
        {
            lastClip = 0;
        }
        else
        {
            while (oldClip == lastClip)
            {
                lastClip = UnityEngine.Random.Range(0, clip.Length);
            }
        }
        audio.clip = clip[lastClip];
        audio.Play();
    }

    public void Stop()
    {
        if (instance)
        {
            instance.audio.Stop();
        }
    }

    public void Resume()
    {
        if (instance)
        {
            instance.audio.Play();
        }
    }

    public void Update()
    {
        if (change && audio.isPlaying)
        {
            if (audio.volume > 0)
            {
                // Volume drops by one unit per second, so a full-volume track fades out within a
                // second.
                audio.volume = (audio.volume - (UnityEngine.Time.deltaTime * 1));
            }

            if (audio.volume < 0.001f)
            {
                audio.Stop();
                change = false;
            }
        }

        if (!change && (audio.volume != MUI_data.GetFloat(eSlider.music)))
        {
            audio.volume = MUI_data.GetFloat(eSlider.music);
        }

        // Restarting here is how a new list takes effect after the fade-out stops the old track.
        if (!MUI_data.Get(eCheck.music) && audio.isPlaying)
        {
            audio.Stop();
        }
        else if (MUI_data.Get(eCheck.music) && !audio.isPlaying)
        {
            Play();
        }
    }

    public static void Battle()
    {
        SetTypeIfDifferent(MusicType.battle);
    }

    public static void Exploration()
    {
        SetTypeIfDifferent(MusicType.exploration);
    }

    public static void SetTypeIfDifferent(MusicType type)
    {
        if (clipType != type)
        {
            SetType(type);
        }
    }

    public static void SetType(MusicType type)
    {
        clipType = type;
        if (instance)
        {
            instance.UpdateClip();
        }
    }

    public void UpdateClip()
    {
        change = true;
        if (clipType == MusicType.menu)
        {
                clip = clipMenu;
        }
        else if (clipType == MusicType.exploration)
        {
                clip = clipExploration;
        }
        else if (clipType == MusicType.battle)
        {
                clip = clipBattle;
        }

    }
}
