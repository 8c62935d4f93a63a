/*
 * Blinks a free-gold tooltip and a sale banner using frame-time countdowns. After
 * startShowTooltipDelaySec, the tooltip blinks for showTooltipTimeSec if no sale is running and
 * the shop allows it, then hides and waits nextShowTooltipTimeSec; otherwise it checks again each
 * second. If a sale is on at Start, the sale banner blinks for saleStartBlinkingTimeSec, then
 * stays shown or hidden according to IsSaleNow.
 */
using UnityEngine; 

[System.Serializable]
public class GameIAPShop_Tooltip : MonoBehaviour
{
	public GameIAPShop shopScript; 
	public GameObject shopScreen;
	public GameObject freeGoldTooltipItem;
	public float startShowTooltipDelaySec = 5;
	public float showTooltipTimeSec = 15;
	public float blinkTooltipOnTimeSec = 0.8f;
	public float blinkTooltipOffTimeSec = 0.5f;
	public float nextShowTooltipTimeSec = 300;
	public GameObject saleInfo;
	public float saleStartBlinkingTimeSec = 5;

	protected float delayTime;
	protected float blinkTime;
	protected bool isBlinking = false;

	protected float saleDelayTime;
	protected float saleBlinkTime;

    public virtual void Start() 
	{
		delayTime = startShowTooltipDelaySec;
		freeGoldTooltipItem.SetActive(false);
		saleInfo.SetActive(false);
		if (shopScript.IsSaleNow()) saleDelayTime = saleStartBlinkingTimeSec;
		else saleDelayTime = 0;
	} 

    public virtual void OnDisable()
    {
    	// Disabling mid-blink zeroes the countdown so the first Update after re-enabling ends the
    	// blink and schedules the next showing.
    	if (isBlinking) delayTime = 0;

    	if (saleDelayTime > 0) saleDelayTime = 0.01f; // play blinking on next time
    }

    public virtual void Update()
	{
		if (delayTime > 0)
		{
	    	delayTime -= Time.deltaTime;
	    	if (delayTime <= 0) 
	    	{
	    		delayTime = 0;
	    	}
	    }
		// The clamp above makes delayTime land on exactly 0, which marks the end of the current
		// phase.
		if (delayTime == 0)
		{
			if (isBlinking)
			{
				isBlinking = false;
				blinkTime = 0;
				freeGoldTooltipItem.SetActive(false);
				delayTime = nextShowTooltipTimeSec;
			}
			else
			{
				// check for show and start blinking
				if (!shopScript.IsSaleNow() && shopScript.CanShowFreeGoldTooltip())
				{
					isBlinking = true;
					blinkTime = 0;
					freeGoldTooltipItem.SetActive(false);
					delayTime = showTooltipTimeSec;
				}
				else delayTime = 1;
			}
		}

		if (isBlinking)
		{
			blinkTime -= Time.deltaTime;
			if (blinkTime <= 0)
			{
				freeGoldTooltipItem.SetActive(!freeGoldTooltipItem.activeSelf);
				// Adding to blinkTime rather than setting it carries any overshoot into the next
				// phase, so frame-time jitter does not build up.
				blinkTime += freeGoldTooltipItem.activeSelf == false ? 
					blinkTooltipOffTimeSec : blinkTooltipOnTimeSec;
			}
		}

		if (saleDelayTime > 0) 
		{
			saleDelayTime -= Time.deltaTime;
			if (saleDelayTime <= 0)
			{
				saleDelayTime = 0;
				saleInfo.SetActive(shopScript.IsSaleNow());
			}
			else
			{
				saleBlinkTime -= Time.deltaTime;
				if (saleBlinkTime <= 0)
				{
					saleInfo.SetActive(!saleInfo.activeSelf);
					saleBlinkTime += saleInfo.activeSelf == false ? 
						blinkTooltipOffTimeSec : blinkTooltipOnTimeSec;
				}
			}
		}
	}
}
