/*
 * Shows or hides a popup through a CanvasGroup held in a static field. When the injected manager
 * enters the Menu state with a newly unlocked world pending, it opens the map at the next world,
 * shows the popup and clears the flag; otherwise it hides the popup.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Zenject;

public class UnlockPopUp : MonoBehaviour
{
	
	/// <summary>
	/// Static so that Show and Hide can be called without an instance; they rely on Awake having
	/// run first.
	/// </summary>
	private static CanvasGroup cg;
	
	[Inject]
	private GamePlayManager manager;
	
	[Inject]
	private MapScreenUI1 map;

	// Use this for initialization
	void Awake ()
	{
		cg = GetComponent<CanvasGroup>();
		// The popup's first child Button closes it.
		cg.GetComponentInChildren<Button>().onClick.AddListener(Hide);
		Hide();
		manager.OnEnteringState += Manager_OnEnteringState;
	}

	private void Manager_OnEnteringState(GamePlayManager.State obj)
	{
		if (obj.Equals(GamePlayManager.State.Menu))
		{
			if (GameData.Instance.newWorldUnlocked)
			{
				map.ShowScreen(false);
				// Scrolls to the world after the current one, which is the one that was just
				// unlocked.
				map.ScrollTo(manager.CurrentWorldId+1);
				Show();
				GameData.Instance.newWorldUnlocked = false;
			}
			else
			{
				Hide();
			}
		}
	}

	public static void Hide()
	{
		cg.alpha = 0;
		cg.blocksRaycasts = false;
		cg.interactable = false;
	}

	public static void Show()
	{
		cg.alpha = 1;
		cg.blocksRaycasts = true;
		cg.interactable = true;
	}
}
