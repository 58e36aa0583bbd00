/*
 * Shows queued titled messages in a panel that slides between DefaultPos and DefaultPos +
 * OpenedOffset over 0.4 seconds of real time. AddInfoBoxText only queues a message; Update
 * dequeues the next one once the panel is fully closed and opens it. Outside tutorials an open
 * panel closes itself after 5.4 seconds. In tutorials it stays open until another message is
 * queued. An optional one-shot button callback is set with SetActionForButton.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class InfoBox : MonoBehaviour
{
	public GameObject InfoBoxParent;
	public UILabel InfoBoxTitleLabel;
	public UILabel InfoBoxMessageLabel;
	
	public GameObject InfoBoxButton;
	public UILabel InfoBoxButtonLabel;
	
	public UISprite ArrowUp;
	public UISprite ArrowDown;
	
	public Action ButtonCallback;
	
	protected class InfoBoxMessage
	{
		public InfoSpeechesPriority Priority;
		public string Title;
		public string Message;
		public string ButtonLabelLocId;

		public InfoBoxMessage(InfoSpeechesPriority priority, string title, string message, string buttonLabelLocId = null)
		{
			Priority = priority;
			Title = title;
			Message = message;
			ButtonLabelLocId = buttonLabelLocId;
		}
	}

	Queue<InfoBoxMessage> MessagesQueue = new Queue<InfoBoxMessage>();
	private float openingTimer;
	private bool isOpening;
	public float OpenedOffset = -337;
	public float DefaultPos = 212;
	/// <summary>
	/// Holds the seconds left before an open panel closes on its own; it is reset to 5.4 on each
	/// open or close.
	/// </summary>
	private float BeingAutoClosedTimer = 5.4f;
	private bool isTutorial;
	
	
	private float unscaledDeltaTimePreviousTime;
	private float unscaledDeltaTime;

    public void Start()
	{
		// Init UI for tutorial.
		if (GameplayController.Instance == null
		 || GameplayController.Instance.IsTutorial)
		{
			ArrowUp.gameObject.SetActive(false);
			ArrowDown.gameObject.SetActive(false);
			isTutorial = true;
		}
	}

	public void Update()
	{
		if (GameplayController.Instance == null || !GameplayController.Instance.EtapeFinished)
		{
			// Uses a real-time delta, so sliding and auto-close ignore Time.timeScale. The first
			// frame yields 0 because no previous time exists yet.
			unscaledDeltaTime = unscaledDeltaTimePreviousTime == 0 ? 0 : Time.realtimeSinceStartup - unscaledDeltaTimePreviousTime;
			unscaledDeltaTimePreviousTime = Time.realtimeSinceStartup;
			
			UpdateAutoClose();
			UpdatePosition();
			CheckForNewMessage();
		}
	}

    public void AddInfoBoxText(InfoSpeechesPriority priority, string title, string message, string buttonLabelLocId = null)
    {
		MessagesQueue.Enqueue(new InfoBoxMessage(priority, title, message, buttonLabelLocId));
    }

    public void SetActionForButton(Action callbackAction)
    {
        ButtonCallback = callbackAction;
    }
    public void OnPress(bool pressed)
    {
        if (pressed && ButtonCallback != null)
        {
            // The callback is cleared before the call, so one press runs it once and the callback
            // itself can set a new one.
            var action = ButtonCallback;
			ButtonCallback = null;
			action();
        }
    }

    public void InfoBoxTapped()
    {
        Open(!isOpening);
    }

    public void Open(bool open = true)
    {
		if (isOpening != open)
		{
			isOpening = open;
			
			// Reversing mid-slide continues from the current spot: closing with 0.1 s of opening
			// left sets the timer to 0.3, which is still 75% of the offset.
			if (openingTimer > 0)
			{
				openingTimer = 0.4f - openingTimer;
			}
			else
			{
				openingTimer = 0.4f;
			}
			
			BeingAutoClosedTimer = 5.4f;
		}
		
		
		ArrowUp.gameObject.SetActive(isOpening && !isTutorial);
		ArrowDown.gameObject.SetActive(!isOpening && !isTutorial);
		
        if (!open)
		{
			InfoBoxButton.SetActive(false);
		}
    }
	
	
	private void CheckForNewMessage()
	{
		// Only a fully closed, idle panel takes the next message, so a message is never replaced
		// while it is visible.
		if (!isOpening && openingTimer <= 0 && MessagesQueue.Count > 0)
		{
			var msg = MessagesQueue.Dequeue();
			InfoBoxTitleLabel.text = msg.Title;
			InfoBoxMessageLabel.text = msg.Message;
			InfoBoxButton.SetActive(msg.ButtonLabelLocId != null);
			InfoBoxButtonLabel.text = msg.ButtonLabelLocId != null ? Localization.Localize(msg.ButtonLabelLocId) : string.Empty;
			Open();
		}
	}

	private void UpdatePosition()
    {
        openingTimer-=unscaledDeltaTime;

		if (isOpening)
		{
			// With the defaults, 212 plus -337 puts the fully open panel at -125.
			float pos = DefaultPos + OpenedOffset * (1.0f - (openingTimer > 0 ? openingTimer / 0.4f : 0));
			
			InfoBoxParent.transform.localPosition = new Vector3(InfoBoxParent.transform.localPosition.x, pos, InfoBoxParent.transform.localPosition.z);
		}
		else
		{
			float pos  = DefaultPos + OpenedOffset * (openingTimer > 0 ? openingTimer / 0.4f : 0);
			
			InfoBoxParent.transform.localPosition = new Vector3(InfoBoxParent.transform.localPosition.x, pos, InfoBoxParent.transform.localPosition.z);
			
		}

        foreach (Transform child in InfoBoxButton.transform)
        {
            child.localPosition = Vector3.zero;
        }
    }

    private void UpdateAutoClose()
	{
		if (isTutorial)
		{
			if (MessagesQueue.Count > 0)
			{
				Open(false);
			}
		}
		else if (isOpening)
		{
			BeingAutoClosedTimer -= unscaledDeltaTime;
			if (BeingAutoClosedTimer <= 0)
			{
				Open(false);
			}
		}
	}
}
