/*
 * A MonoBehaviour created on demand on the main camera's object to run coroutines: delayed
 * callbacks, and a fade from one UI panel to another. UI touch is turned off for the whole fade
 * and back on at the end.
 */
using System.Collections;
using UnityEngine;

public class Helper : MonoBehaviour
{
    static Helper _instance;

    public static Helper Instance
    {
        get
        {
            if (_instance == null)
            {
                // Needs Camera.main. If the component is destroyed, Unity's null check makes the
                // getter add a fresh one.
                _instance = Camera.main.gameObject.AddComponent<Helper>();
            }
			
			return _instance;
		}
	}

	public void Delay(float seconds, System.Action callback)
	{
		StartCoroutine(DelayEnumerator(seconds, callback));
	}
	
	IEnumerator DelayEnumerator(float seconds, System.Action callback)
	{
		yield return new WaitForSeconds(seconds);

		callback();
	}
	
	public void FadePanels(UIPanel fromPanel, UIPanel toPanel, float speed, System.Action midAnimationEvent = null, System.Action endAnimationEvent = null)
	{
		// A target panel that is already fully visible skips the fade, so no callbacks run and
		// touch is left as it is.
		if(toPanel != null && toPanel.alpha >= 1)
		{
			return;
		}
		
		StartCoroutine(FadePanelsEnumerator(fromPanel, toPanel, speed, midAnimationEvent, endAnimationEvent));
	}
	
	IEnumerator FadePanelsEnumerator(UIPanel fromPanel, UIPanel toPanel, float speed, System.Action midFadeEvent, System.Action endFadeEvent)
	{
		EnableTouch(false);
		
		if(fromPanel != null)
		{
			while(fromPanel.alpha > 0)
			{
				yield return true;
				
				// Alpha changes by Time.deltaTime times speed each frame, so with speed 2 a full
				// fade takes about half a second.
				fromPanel.alpha -= Time.deltaTime * speed;
			}
		}
		
		if(midFadeEvent != null)
		{
			midFadeEvent();
		}
			
		// A 0.1 second pause between the fade-out with the mid callback and the fade-in.
		yield return new WaitForSeconds(0.1f);


		if(toPanel != null)
		{
			while(toPanel.alpha < 1)
			{
				yield return true;
				
				toPanel.alpha += Time.deltaTime * speed;
			}
		}
		
		if(endFadeEvent != null)
		{
			endFadeEvent();
		}
		
		EnableTouch(true);
	}
	


	//	Disables or enables the touch/mouse for the UI Panels, to avoid player interaction
	public void EnableTouch(bool enabled)
	{
		// Uses the first UICamera found and sets both mouse and touch input to the same value.
		UICamera uiCamera = FindObjectOfType<UICamera>();
		
		uiCamera.useMouse = uiCamera.useTouch = enabled;
	}
}
