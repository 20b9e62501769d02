/*
 * Runs the 3D collection book: it spawns every tab's pages of cards at startup, opens and closes
 * the book with camera and fade changes, and flips pages or tabs with animations, sounds and card
 * moves. A card lives at tabCards[tab].pages[page].cards[slot], and slot i always rests on either
 * cardPositions[i] or its copy cardDownPositions[i]. shownCards holds the visible page's cards.
 * Each flip hands the old list to HideFlippedCards, starts a new list, and fills it through
 * ShowCard. canClickTab blocks a new flip until ResetTabCooldown runs.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BookTab
{
    public BookPage[] pages;
}

/// <summary>
/// Holds the cards of one page. Awake replaces these prefab references with spawned instances. A
/// card's index is its slot, so a page cannot hold more cards than cardPositions has entries.
/// </summary>
[System.Serializable]
public class BookPage
{
    public GameObject[] cards;
}

public class BookController : MonoBehaviour {

    /// <summary>
    /// Set in Awake. The static OpenBook and CloseBook methods, the cards and the page buttons all
    /// reach the book through this field, so only one BookController should exist.
    /// </summary>
    public static BookController instance;
	/// <summary>
	/// True from OpenBookAnim until PlayMenuAnim; Escape closes the book only while it is set.
	/// </summary>
	bool isShown = false;

	public TextMesh pageText;
	public SkinnedMeshRenderer PaperMesh;

	public int currentTab = 0;
    public int currentPage = 0;
	/// <summary>
	/// Awake reads the raised x from tab 0 and the lowered x from tab 1, so at least two tabs are
	/// needed and the scene must start with tab 0 raised.
	/// </summary>
	public GameObject[] tabObjects;

    private Vector3 tabDownPos, tabUpPos;

    public List<GameObject> cardPositions;
    /// <summary>
    /// Copies of the slot anchors, parented to the book. During a flip, one page's cards hang from
    /// these while the other page's cards hang from cardPositions.
    /// </summary>
    private List<GameObject> cardDownPositions;
    private List<Vector3> cardDefaultPositions;

	public List<BookTab> tabCards;


    /// <summary>
    /// Cleared by each flip and set again only by ResetTabCooldown.
    /// </summary>
    private bool canClickTab = true;
    private List<GameObject> shownCards;

    void Awake()
    {
        instance = this;
        tabUpPos = tabObjects[0].transform.localPosition;
        tabDownPos = tabObjects[1].transform.localPosition;

        cardDownPositions = new List<GameObject>();
        cardDefaultPositions = new List<Vector3>();
        for (int i = 0; i < cardPositions.Count; i++)
        {
            // Each copy takes its slot's world position and rotation and then hangs from the book
            // itself.
            cardDownPositions.Add(Instantiate(cardPositions[i], cardPositions[i].transform.position, cardPositions[i].transform.rotation));
            cardDownPositions[i].transform.parent = transform;
            cardDefaultPositions.Add(cardDownPositions[i].transform.localPosition);
        }

        shownCards = new List<GameObject>();

        // Spawns every card of every page. Only tab 0 page 0 stays active and becomes the first
        // shownCards; all other cards start hidden.
        for (int j = 0; j < tabCards.Count; j++)
        {
            for (int p = 0; p < tabCards[j].pages.Length; p++)
            {
                for (int i = 0; i < tabCards[j].pages[p].cards.Length; i++)
                {
                    // Overwrites the prefab reference with the spawned instance, so later code
                    // always moves the instance. cardDownPositions[i] must exist for every card
                    // index i.
                    tabCards[j].pages[p].cards[i] = Instantiate(tabCards[j].pages[p].cards[i], cardDownPositions[i].transform.position, cardDownPositions[i].transform.rotation);
                    tabCards[j].pages[p].cards[i].transform.localScale = new Vector3(1.7f, 1.7f, 1.7f);

                    Quaternion v = tabCards[j].pages[p].cards[i].transform.localRotation;
                    v.eulerAngles = new Vector3(0, 180, 0);
                    tabCards[j].pages[p].cards[i].transform.localRotation = v;

                    tabCards[j].pages[p].cards[i].AddComponent<BoxCollider>();
                    // For an active card, BookCard's Awake runs right here, so startPos records
                    // the slot's world position at this moment.
                    tabCards[j].pages[p].cards[i].AddComponent<BookCard>();

                    // Assigning a parent keeps the world pose, so the 1.7 scale and the 180-degree
                    // turn set above stay as they look in the world.
                    tabCards[j].pages[p].cards[i].transform.parent = cardPositions[i].transform;
                    if (j == 0 && p == 0)
                    {
                        shownCards.Add(tabCards[j].pages[p].cards[i]);
                        tabCards[j].pages[p].cards[i].SetActive(true);
                    }
                    else
                    {
                        tabCards[j].pages[p].cards[i].SetActive(false);
                    }
                }
            }
        }
		
		// Shows the page as one-based over the page count; for example, page index 0 of a
		// three-page tab reads 1/3.
		pageText.text = (currentPage + 1).ToString () + "/" + tabCards[currentTab].pages.Length.ToString ();
    }


    void Update()
    {
        if (isShown && Input.GetKeyDown(KeyCode.Escape))
        {
            CloseBook();
        }
    }

    /// <summary>
    /// Clears the bookOpen Animator bool and starts the Fader with 1 at once. PlayMenuAnim follows
    /// one second later to reopen the menu.
    /// </summary>
    public static void CloseBook()
    {
        instance.gameObject.GetComponent<Animator>().SetBool("bookOpen", false);
        instance.Invoke("PlayMenuAnim", 1);
		
		GameObject.Find("GameController").GetComponent<Fader>().StartFade(1);
    }

    /// <summary>
    /// Ends the flip cooldown and hangs the cards in shownCards directly from the book, taking them
    /// off the anchors they used during the flip.
    /// </summary>
    private void ResetTabCooldown(object var)
    {
        canClickTab = true;
        
        for (int j = 0; j < shownCards.Count; j++)
        {
            shownCards[j].transform.parent = transform;
        }
    }

    /// <summary>
    /// Returns each lifted card in shownCards to its BookCard.startPos, either at once or over 0.2
    /// seconds, and clears its isUp flag. Cards that are not lifted are left alone.
    /// </summary>
    public void MoveCardsBack(bool instant = false)
    {
        for (int i = 0; i < shownCards.Count; i++)
        {
            if (shownCards[i].GetComponent<BookCard>().isUp)
            {
                if (instant)
                {
                    shownCards[i].transform.position = shownCards[i].GetComponent<BookCard>().startPos;
                }
                else
                {
                    iTween.MoveTo(shownCards[i], shownCards[i].GetComponent<BookCard>().startPos, 0.2f);
                }
                shownCards[i].GetComponent<BookCard>().isUp = false;
                (shownCards[i].GetComponent(typeof(Collider)) as BoxCollider).size = new Vector3(20.25783f, 0.5592966f, 11.93837f);
            }
        }
    }

	/// <summary>
	/// Jumps to page 0 of another tab. The flip runs forward when tabId is higher than the current
	/// tab and backward when it is lower. Clicking the current tab, or clicking during the
	/// cooldown, does nothing.
	/// </summary>
	public void TabClicked (int tabId) {
		if (tabId == currentTab)
			return;

        if (!canClickTab)
        {
            return;
        }

        // The cooldown starts before any other work. ResetTabCooldown is handed to
        // DelayedCall.call with 0.62 to lift it.
        canClickTab = false;

        SoundManager.PlaySound(SoundManager.instance.bookTabClick, 0.7f);

        DelayedCall.call(0.62f, ResetTabCooldown);

		bool forward = false;
		if (tabId > currentTab) {
			forward = true;
        }
        else
        {

			forward = false;
		}



        // Lowers the old tab's marker and raises the new one, tweening only local x toward the
        // positions read in Awake.
        iTween.MoveTo(tabObjects[currentTab], iTween.Hash("time", 0.4f, "islocal", true, "x", tabDownPos.x ));
		
		currentTab = tabId;
		// A tab switch always lands on the first page; for example, tab 0 page 2 to tab 1 shows
		// 1/N.
		currentPage = 0;

        iTween.MoveTo(tabObjects[currentTab], iTween.Hash("time", 0.4f, "islocal", true, "x", tabUpPos.x));

		
		// Forward flip: the old cards snap down, move to the upper anchors at zero offset facing
		// 180 degrees, and are passed to HideFlippedCards with 0.2. The new cards go on
		// cardDownPositions.
		if (forward) {
            SoundManager.PlaySound(SoundManager.instance.bookForward, 0.7f);

            gameObject.GetComponent<Animator>().Play ("Page.PageForward", 1, 0);
			// The paper starts opaque and fades to alpha 0 over 0.6 s. The backward branch starts
			// at 0.4 and fades to 1 over 0.4 s.
			PaperMesh.material.color = new Color (1f, 1f, 1f, 1);
            FadePaperPage(0);
            MoveCardsBack(true);

            for (int i = 0; i < shownCards.Count; i++)
            {
                shownCards[i].transform.parent = cardPositions[i].transform;
                shownCards[i].transform.localPosition = Vector3.zero;
                Quaternion b = shownCards[i].transform.localRotation;
                b.eulerAngles = new Vector3(0, 180, 0);
                shownCards[i].transform.localRotation = b;
            }

            // The old list goes to HideFlippedCards before a fresh list replaces it. The delayed
            // hide therefore empties only the old list, and ShowCard fills the new one.
            DelayedCall.call(0.2f, HideFlippedCards, shownCards);
            shownCards = new List<GameObject>();

        }
        else
        {
            SoundManager.PlaySound(SoundManager.instance.bookBackward, 0.7f);
            gameObject.GetComponent<Animator>().Play("Page.PageBack", 1, 0);
			PaperMesh.material.color = new Color (1f, 1f, 1f, 0.4f);
            FadePaperPage(1);
            // Backward flip: the old cards move to the lower anchors but keep their offset, and
            // MoveCardsBack tweens any lifted card down.
            for (int i = 0; i < shownCards.Count; i++)
            {
                shownCards[i].transform.parent = cardDownPositions[i].transform;
            }
            MoveCardsBack();
            DelayedCall.call(0.3f, HideFlippedCards, shownCards);
            shownCards = new List<GameObject>();

        }

        // Puts each card of the new page on the anchor opposite the one the old cards took, facing
        // 180 degrees. ShowCard is scheduled with 0.1 for forward and 0.2 for backward.
        for (int i = 0; i < tabCards[currentTab].pages[currentPage].cards.Length; i++)
        {
            if (forward)
            {
                tabCards[currentTab].pages[currentPage].cards[i].transform.parent = cardDownPositions[i].transform;
                tabCards[currentTab].pages[currentPage].cards[i].transform.localPosition = Vector3.zero;
                Quaternion v = tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation;
                v.eulerAngles = new Vector3(0, 180, 0);
                tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation = v;
                DelayedCall.call(0.1f, ShowCard, tabCards[currentTab].pages[currentPage].cards[i]);
			}else
			{
                tabCards[currentTab].pages[currentPage].cards[i].transform.parent = cardPositions[i].transform;
                tabCards[currentTab].pages[currentPage].cards[i].transform.localPosition = Vector3.zero;
                Quaternion v = tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation;
                v.eulerAngles = new Vector3(0, 180, 0);
                tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation = v;
                DelayedCall.call(0.2f, ShowCard, tabCards[currentTab].pages[currentPage].cards[i]);
			}
		}
		
		pageText.text = (currentPage + 1).ToString () + "/" + tabCards[currentTab].pages.Length.ToString ();

	}
	
	/// <summary>
	/// Moves one page forward or back, rolling into the next or previous tab at either end and
	/// wrapping around the whole book. With two tabs of 3 and 2 pages, forward from tab 1 page 1
	/// goes to tab 0 page 0, and back from tab 0 page 0 goes to tab 1 page 1. The flip steps then
	/// match TabClicked.
	/// </summary>
	public void NextPageClicked (bool forward) {

        if (!canClickTab)
        {
            return;
        }

        canClickTab = false;

        DelayedCall.call(0.62f, ResetTabCooldown);

        // The marker is lowered before the indices change and raised after. Within one tab, both
        // tweens target the same marker.
        iTween.MoveTo(tabObjects[currentTab], iTween.Hash("time", 0.4f, "islocal", true, "x", tabDownPos.x ));

		if (forward) {
			currentPage++;
			if (currentPage >= tabCards[currentTab].pages.Length) {
                // The tab-click sound plays only when the flip crosses into another tab.
                SoundManager.PlaySound(SoundManager.instance.bookTabClick, 0.7f);
				currentTab++;
				if (currentTab >= tabCards.Count) {
					currentTab = 0;
				}
				currentPage = 0;
			}
		}else
		{
			currentPage--;
			if (currentPage < 0) {
                SoundManager.PlaySound(SoundManager.instance.bookTabClick, 0.7f);

				currentTab--;
				if (currentTab < 0) {
					currentTab = tabCards.Count - 1;
				}
				currentPage = tabCards[currentTab].pages.Length - 1;
			}
		}
		
		
		
		iTween.MoveTo(tabObjects[currentTab], iTween.Hash("time", 0.4f, "islocal", true, "x", tabUpPos.x));
		



        if (forward)
        {
            SoundManager.PlaySound(SoundManager.instance.bookForward, 0.7f);

            gameObject.GetComponent<Animator>().Play("Page.PageForward", 1, 0);
            PaperMesh.material.color = new Color(1f, 1f, 1f, 1);
            FadePaperPage(0);
            MoveCardsBack(true);

            for (int i = 0; i < shownCards.Count; i++)
            {
                shownCards[i].transform.parent = cardPositions[i].transform;
                shownCards[i].transform.localPosition = Vector3.zero;
                Quaternion b = shownCards[i].transform.localRotation;
                b.eulerAngles = new Vector3(0, 180, 0);
                shownCards[i].transform.localRotation = b;
            }

            DelayedCall.call(0.2f, HideFlippedCards, shownCards);
            shownCards = new List<GameObject>();
        }
        else
        {
            SoundManager.PlaySound(SoundManager.instance.bookBackward, 1f);
            gameObject.GetComponent<Animator>().Play("Page.PageBack", 1, 0);
            PaperMesh.material.color = new Color(1f, 1f, 1f, 0.4f);
            FadePaperPage(1);
            for (int i = 0; i < shownCards.Count; i++)
            {
                // Unlike TabClicked's backward branch, this also zeroes the old cards on the lower
                // anchors and turns them to 180 degrees.
                shownCards[i].transform.parent = cardDownPositions[i].transform;
                shownCards[i].transform.localPosition = Vector3.zero;
                Quaternion b = shownCards[i].transform.localRotation;
                b.eulerAngles = new Vector3(0, 180, 0);
                shownCards[i].transform.localRotation = b;
            }
            // The hide is scheduled before the list is replaced, so it still receives the old
            // page's list.
            DelayedCall.call(0.3f, HideFlippedCards, shownCards);
            MoveCardsBack();
            shownCards = new List<GameObject>();
        }

        for (int i = 0; i < tabCards[currentTab].pages[currentPage].cards.Length; i++)
        {
            if (forward)
            {
                tabCards[currentTab].pages[currentPage].cards[i].transform.parent = cardDownPositions[i].transform;
                tabCards[currentTab].pages[currentPage].cards[i].transform.localPosition = Vector3.zero;
                Quaternion v = tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation;
                v.eulerAngles = new Vector3(0, 180, 0);
                tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation = v;
                DelayedCall.call(0.1f, ShowCard, tabCards[currentTab].pages[currentPage].cards[i]);
            }
            else
            {
                tabCards[currentTab].pages[currentPage].cards[i].transform.parent = cardPositions[i].transform;
                tabCards[currentTab].pages[currentPage].cards[i].transform.localPosition = Vector3.zero;
                Quaternion v = tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation;
                v.eulerAngles = new Vector3(0, 180, 0);
                tabCards[currentTab].pages[currentPage].cards[i].transform.localRotation = v;
                DelayedCall.call(0.2f, ShowCard, tabCards[currentTab].pages[currentPage].cards[i]);
            }
        }
		
		pageText.text = (currentPage + 1).ToString () + "/" + tabCards[currentTab].pages.Length.ToString ();
	}

    /// <summary>
    /// Activates a card and adds it to whatever list shownCards holds when it runs. It relies on
    /// the flip having already swapped in the new list.
    /// </summary>
    public void ShowCard(object card)
    {
        (card as GameObject).SetActive(true);
        shownCards.Add(card as GameObject);
    }

    /// <summary>
    /// Hides and removes every card in the given list, leaving it empty. The caller has already
    /// replaced shownCards, so only the old page's list is touched.
    /// </summary>
    public void HideFlippedCards(object info)
    {
        List<GameObject> temp = info as List<GameObject>;
        while (temp.Count > 0)
        {
            temp[0].SetActive(false);
            temp.RemoveAt(0);
        }
    }
    
    /// <summary>
    /// Tweens the paper colour from its current value to white with alpha targetAlpha, taking 0.6 -
    /// 0.2 × targetAlpha seconds: 0.6 s to reach 0 and 0.4 s to reach 1. OnColorUpdated applies
    /// each step, and FlipBackPage runs 0.61 s later.
    /// </summary>
    public void FadePaperPage(float targetAlpha)
    {
        // Only an earlier FlipBackPage is dropped; a waiting PlayMenuAnim, OpenBookAnim,
        // EnableCamera or PlayDeckSound still runs.
        CancelInvoke("FlipBackPage");
        iTween.ValueTo(gameObject, iTween.Hash("onupdate", "OnColorUpdated", "time", 0.6f - targetAlpha * 0.2f, "to", new Color(1, 1, 1, targetAlpha), "from", PaperMesh.material.color));
        Invoke("FlipBackPage", 0.61f);
    }

    private void OnColorUpdated(Color color)
    {
        PaperMesh.material.color = color;
    }

    /// <summary>
    /// Sets layer 1 of the Animator on the object named Book to normalised time 1 of Page.PageBack.
    /// </summary>
    private void FlipBackPage()
    {
        GameObject.Find("Book").GetComponent<Animator>().Play("Page.PageBack", 1, 1);
    }

    /// <summary>
    /// Runs one second after CloseBook: marks the book hidden, so Escape is ignored, and reopens
    /// the main menu.
    /// </summary>
    private void PlayMenuAnim()
    {
        isShown = false;

        MainMenuController.instance.OpenMenu();

        Invoke("ReturnToMainCamera", 0.1f);
    }

    /// <summary>
    /// Shows the menu background, hides the book, leaves only cameras[0] active and starts the
    /// Fader with -1. The cameras array needs at least three entries.
    /// </summary>
    private void ReturnToMainCamera()
    {
        GameController.instance.MenuBackground.SetActive(true);
        MainMenuController.instance.bookGameObject.SetActive(false);

        GameController.instance.cameras[0].SetActive(true);
        GameController.instance.cameras[1].SetActive(false);
        GameController.instance.cameras[2].SetActive(false);

        GameObject.Find("GameController").GetComponent<Fader>().StartFade(-1);
    }

	/// <summary>
	/// Only schedules OpenBookAnim 0.8 s later; the book stays hidden until then.
	/// </summary>
	public static void OpenBook()
	{
        instance.Invoke("OpenBookAnim", 0.8f);
		
	}

    /// <summary>
    /// Shows the book and snaps the page layer to the end of PageBack. It then restarts BookOpen on
    /// the base layer, sets bookOpen so CloseBook can clear it, and starts the camera animation on
    /// cameras[1].
    /// </summary>
    private void OpenBookAnim()
    {
        GameController.instance.MenuBackground.SetActive(false);
        MainMenuController.instance.bookGameObject.SetActive(true);

        isShown = true;
        instance.gameObject.GetComponent<Animator>().Play("Page.PageBack", 1, 1);
        instance.gameObject.GetComponent<Animator>().Play("Base Layer.BookOpen", 0, 0);
        instance.gameObject.GetComponent<Animator>().SetBool("bookOpen", true);

        GameController.instance.cameras[1].GetComponent<Animator>().Play("Base Layer.BookGoToAnimation", 0, 0);

        Invoke("EnableCamera", 0.1f);
    }

    /// <summary>
    /// Runs 0.1 s after the camera animation starts. It begins the Fader with -1 and makes
    /// cameras[1] the only active camera.
    /// </summary>
    private void EnableCamera()
    {
        GameObject.Find("GameController").GetComponent<Fader>().StartFade(-1);
        GameController.instance.cameras[0].SetActive(false);
        GameController.instance.cameras[1].SetActive(true);
        GameController.instance.cameras[2].SetActive(false);

        Invoke("PlayDeckSound", 0.3f);
    }

    /// <summary>
    /// Plays the open-book and button sounds 0.3 s after the camera switch.
    /// </summary>
    private void PlayDeckSound()
    {
        SoundManager.PlaySound(SoundManager.instance.openBook, 1, 1.2f);
        SoundManager.PlaySound(SoundManager.instance.bottomButtonEffect, 1, 1.7f);
    }

}
