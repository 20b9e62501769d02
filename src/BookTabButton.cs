/*
 * Turns a completed press on a tab into TabClicked(tabId) on the BookController of the object
 * named Book. A press dragged off the tab and released is dropped.
 */
using UnityEngine;

public class BookTabButton : MonoBehaviour {
	
	private bool wasDown;

	private bool isDown;

	public int tabId;
	
	private void OnMouseDown() 
	{
		isDown = true;
		wasDown = true;
	}
	
	private void OnMouseExit() 
	{
		isDown = false;
	}
	
	private void OnMouseEnter() 
	{
		if (wasDown) 
		{
			isDown = true;
		}
	}

	private void OnMouseUp()
	{
		wasDown = false;
		isDown = false;
	}
	
	private void OnMouseUpAsButton() 
	{
		if (isDown) 
		{
			TriggerButton();
		}
	}
	
	private void TriggerButton() 
	{
        GameObject.Find("Book").GetComponent<BookController>().TabClicked(tabId);
	}
}
