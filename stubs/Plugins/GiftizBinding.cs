// Stand-in for the Giftiz rewards plug-in binding, written for this project: writes what it was asked; no reward comes.
using System;

public static class GiftizBinding
{
	public enum GiftizButtonState
	{
		HIDDEN,
		PROMO,
		WARNING,
		MISSIONS
	}

	// No Giftiz service here, so the button stays hidden.
	public static GiftizButtonState giftizButtonState = GiftizButtonState.HIDDEN;

	public static void missionComplete()
	{
		Console.WriteLine("Giftiz mission complete");
	}

	public static void buttonClicked()
	{
		Console.WriteLine("Giftiz button clicked");
	}
}
