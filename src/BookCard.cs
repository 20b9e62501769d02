/*
 * Lets a tapped card in the book toggle between resting in its slot and being lifted above the
 * DeckBook object, lowering any other lifted card first.
 */
using UnityEngine;

public class BookCard : MonoBehaviour {

    public bool isUp = false;
    public Vector3 startPos;

	void Awake () {
        startPos = transform.position;
	}
	
    void OnMouseUpAsButton()
    {
        // The new state is computed before MoveCardsBack runs. That call clears isUp on every
        // lifted shown card, this one included, so tapping a lifted card lowers it.
        bool shown = !isUp;

        BookController.instance.MoveCardsBack();

        isUp = shown;

        SoundManager.PlaySound(SoundManager.instance.bookCardClick, 0.6f);

        if (isUp)
        {
            (gameObject.GetComponent(typeof(Collider)) as BoxCollider).size = new Vector3(200, 1, 200);
            iTween.MoveTo(gameObject, GameObject.Find("DeckBook").transform.position + new Vector3(0, 110), 0.4f);
        }
        else
        {
            iTween.MoveTo(gameObject, startPos, 0.2f);
            (gameObject.GetComponent(typeof(Collider)) as BoxCollider).size = new Vector3(20.25783f, 0.5592966f, 11.93837f);
        }
    }
}
