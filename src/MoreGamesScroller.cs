/*
 * Scrolls the more-games container vertically. A drag moves it directly, and release gives it a
 * fling speed that Update applies and slows. Both paths clamp y between lowerLimit and upperLimit.
 */
using UnityEngine;

public class MoreGamesScroller : MonoBehaviour {
	
	public float lowerLimit;
	public float upperLimit;

	float speed;

	Vector3 mousePos;
	bool isDraging;

	public void Setup(int count) {
		lowerLimit= -9.679108f;
		// Four rows fit without scrolling: with 6 apps, upperLimit is lowerLimit + 2 * 3.88947, and
		// with four or fewer it is lowerLimit.
		upperLimit= lowerLimit+ System.Math.Max(count-4, 0)*3.88947f;
	}

	public void OnMouseDown() {
		mousePos= Input.mousePosition;
		isDraging= true;
		speed= 0;
	}

	public void OnMouseUp() {
		isDraging= false;
		Vector3 delta= Input.mousePosition-mousePos;
		mousePos= Input.mousePosition;
		// The fling speed adds twice the vertical mouse movement since the last drag event.
		speed+= delta.y*2;
	}

	public void OnMouseDrag() {
		Vector3 delta= Input.mousePosition-mousePos;
		mousePos= Input.mousePosition;

		Vector3 pos= this.transform.localPosition;
		pos.y+= (delta.y)*Time.deltaTime*2;
		if(pos.y < lowerLimit) {
			pos.y= lowerLimit;
		} else if(pos.y > upperLimit) {
			pos.y= upperLimit;
		}
		this.transform.localPosition= pos;
	}

	void Update() {
		if(!isDraging) {
			Vector3 pos= this.transform.localPosition;
			pos.y+= speed*Time.deltaTime;
			if(pos.y < lowerLimit) {
				pos.y= lowerLimit;
			} else if(pos.y > upperLimit) {
				pos.y= upperLimit;
			}
			this.transform.localPosition= pos;
		}
		// Speed shrinks by 3% each frame and snaps to zero once its magnitude is at most 1.
		if(Mathf.Abs(speed) > 1) {
			speed*= 0.97f;
		} else {
			speed= 0;
		}
	}
}
