/*
 * Card that toggles on each click between its resting place and a close-up. Going up, it tweens in
 * 0.4 s to a world point 4 units left of the main camera; going down, it tweens back in 0.2 s to
 * the local position saved in Start. The box collider is resized for each state, with separate
 * sizes for cards scaled below 1 on x.
 */
using UnityEngine;

public class PlayMenuCardClick : MonoBehaviour {

	public bool isUp = false;

	public Vector3 startPos;

	// Use this for initialization
	void Start () {
		startPos = transform.localPosition;
	}
	
	void OnMouseUpAsButton () {
		isUp = !isUp;
		SoundManager.PlaySound(SoundManager.instance.bookCardClick, 0.6f);
		if (isUp)
		{
            if (gameObject.transform.localScale.x < 1)
            {
                (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(200f, 1f, 200f);
            }
            else
            {
                (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(10f, 0.1f, 10f);
            }


            iTween.MoveTo (gameObject, iTween.Hash ("position", Camera.main.transform.position + new Vector3(-4,0,0), "islocal", false, "time", 0.4f));
		}
		else 
		{
			iTween.MoveTo (gameObject, iTween.Hash ("position", startPos, "islocal", true, "time", 0.2f));
            if (gameObject.transform.localScale.x < 1)
            {
                (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(20.25783f, 0.5592966f, 11.93837f);
            }
            else
            {
                (gameObject.GetComponent<Collider>() as BoxCollider).size = new Vector3(0.2025782f, 0.005592978f, 0.1193835f);
            }
        }
	}
}
