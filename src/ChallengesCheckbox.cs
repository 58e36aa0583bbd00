/*
 * Shows one of two child objects for a challenge: the State setter shows on or neither, while
 * SetSuccess always shows exactly one.
 */
using UnityEngine;

public class ChallengesCheckbox : MonoBehaviour {
	
	public GameObject on;
	public GameObject off;
	
	private bool state;
	
	public bool State
	{
		set
		{
			state = value;
			SetState();
		}
		get
		{
			return state;
		}
	}
	
	private void SetState()
	{
		on.SetActive(state);
		off.SetActive(false);
	}
	
	public void SetSuccess(bool isSuccess)
	{
		on.SetActive(isSuccess);
		off.SetActive(!isSuccess);
	}
}
