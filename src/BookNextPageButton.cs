/*
 * Turns a tap on a page arrow into a flip. A press counts only when it is released over the arrow
 * while still held. isBack calls NextPageClicked(false), and anything else calls
 * NextPageClicked(true).
 */
using UnityEngine;

public class BookNextPageButton : MonoBehaviour {
	
	private bool wasDown;

	private bool isDown;

    public bool isBack;
	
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
        if (isBack)
        {
            BookController.instance.NextPageClicked(false);
        }
        else
        {
            BookController.instance.NextPageClicked(true);
        }
	}
}
