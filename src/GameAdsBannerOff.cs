/*
 * Reports to `GameAdsController` on enable and on disable, so each active instance forms a matched
 * enter/leave pair.
 */
using UnityEngine;

[System.Serializable]
public class GameAdsBannerOff : MonoBehaviour
{
    public virtual void Start()
    {

    }

    public virtual void OnEnable()
    {
        GameAdsController.OnEnterBannerOff();
    }

    public virtual void OnDisable()
    {
        GameAdsController.OnLeaveBannerOff();
    }
}
