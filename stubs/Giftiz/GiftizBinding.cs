// Stand-in for the Giftiz plug-in: keeps the Giftiz button state; each call is printed.
using UnityEngine;

public static class GiftizBinding
{
	public enum GiftizButtonState { Invisible, Idle, Notification, Warning }

	public static GiftizButtonState giftizButtonState = GiftizButtonState.Idle;

	public static void missionComplete()
	{
		Debug.Log("[giftiz] mission complete");
		giftizButtonState = GiftizButtonState.Notification;
	}

	public static void buttonClicked()
	{
		Debug.Log("[giftiz] button clicked");
		giftizButtonState = GiftizButtonState.Idle;
	}
}
