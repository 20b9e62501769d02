/*
 * Closes the book from a back button. A press counts only if it is released over the button while
 * still held; it then plays the click sound and calls CloseBook.
 */
using UnityEngine;

public class BookBackButton : MonoBehaviour {
	private bool wasDown;

	private bool isDown;
	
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
		SoundManager.PlaySound(SoundManager.instance.btnClick);

		BookController.CloseBook();
	}
}
