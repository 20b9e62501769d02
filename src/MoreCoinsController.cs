/*
 * Coin shop state: it keeps a price string per pack, shows the selected pack's price on two text
 * meshes, lights that pack's glow and coin bag, and maps the selected index to a store item on
 * purchase. SelectPacket sets currentPack, which BuyPacket reads.
 */
using UnityEngine;

public class MoreCoinsController : MonoBehaviour {

	public TextMesh[] priceTag;

	public GameObject[] buttonGlows;

	public GameObject[] coinBags;

    /// <summary>
    /// Default prices until SetPrices supplies others; the index is the pack number.
    /// </summary>
    private string[] currentPrices = { "$0.99", "$0.99", "$0.99", "$0.99", "$0.99", "$0.99", "$0.99"};

	public int currentPack;

	public static MoreCoinsController instance;	

	void Awake()
	{
		instance = this;
	}

    public void SetPrices(string[] prices)
    {
        // Keeps the caller's array; only pack 0's price is shown here, on both tags.
        currentPrices = prices;
        this.priceTag[0].text = this.currentPrices[0];
        this.priceTag[1].text = this.currentPrices[0];
    }

	public void SelectPacket (int which)
	{
		for (int i= 0; i< this.buttonGlows.Length; i++)
		{
			buttonGlows[i].SetActive(false);
		}
		for (int i= 0; i< this.coinBags.Length; i++)
		{
			coinBags[i].SetActive(false);
		}
		// A non-negative which must be below the lengths of currentPrices, buttonGlows and
		// coinBags.
		if (which > -1)
        {
            priceTag[0].text = currentPrices[which];
            priceTag[1].text = currentPrices[which];
			buttonGlows[which].SetActive(true);
			coinBags[which].SetActive(true);
			currentPack = which;
		}
		else
        {
			// Any negative value, such as the back button's -1, falls back to pack 0 for display
			// and purchase.
			priceTag[0].text = currentPrices[0];
            priceTag[1].text = currentPrices[0];
            buttonGlows[0].SetActive(true);
			coinBags[0].SetActive(true);
			currentPack = 0;
		}
		// The animator gets the raw value, so -1 reaches it even though pack 0 is shown.
		GetComponent<Animator>().SetInteger("selectedPack", which);
	}
	
	public void BuyPacket ()
	{        
		// Packs 0 to 6 map to coins_50_ID up to coins_15000_ID; any other value buys nothing.
		switch (currentPack)
		{
            case 0:
                StoreControll.BuyItem("coins_50_ID");
                break;
            case 1:
                StoreControll.BuyItem("coins_200_ID");
                break;
            case 2: 
                StoreControll.BuyItem("coins_500_ID");
                break;
            case 3:
                StoreControll.BuyItem("coins_850_ID");
                break;
            case 4:
                StoreControll.BuyItem("coins_2000_ID");
                break;
            case 5:
                StoreControll.BuyItem("coins_5500_ID");
                break;
            case 6:
                StoreControll.BuyItem("coins_15000_ID");
                break;
		}
	}
}
