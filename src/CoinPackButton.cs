/*
 * Coin shop button: a pack button selects its pack, the buy button buys the selected pack.
 */
using UnityEngine;

public class CoinPackButton : MonoBehaviour {

	public int pack;

	public bool isBuy;

	void OnMouseUpAsButton ()
	{
		SoundManager.PlaySound(SoundManager.instance.btnClick);
		if (isBuy)
		{
			MoreCoinsController.instance.BuyPacket();
		}
		else
		{
			MoreCoinsController.instance.SelectPacket(pack);
		}
	}
}
