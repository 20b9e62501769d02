/*
 * Draws the aiming arrow. The pointer follows the mouse at the height of fromPoint, and a stream
 * of block segments flows along an arched five-point path from fromPoint to the pointer. Each
 * block's place is a fraction of the path, held in positions in parallel with blocks. While the
 * arrow is shown, blocks advance at a steady world speed, are corrected when the path length
 * changes, fade in near the start and out near the end, and new blocks spawn at a fixed spacing.
 * isShown and isShownCircle are set from outside and only toggle renderers.
 */
using UnityEngine;
using System.Collections.Generic;

public class TargetArrow : MonoBehaviour {

	public bool isShown, isShownCircle;
	public GameObject ArrowPointer, ArrowCircleInner, ArrowCircleIOuter;

	public Vector3 fromPoint = new Vector3();
	/// <summary>
	/// Control points at the start, 25%, 50%, 75% and the tip, raised by 8, 10, 8 and 5 to form the
	/// arc.
	/// </summary>
	Vector3[] path = new Vector3[5];

	public GameObject blockPrefab;
	List<GameObject> blocks = new List<GameObject>();
	/// <summary>
	/// Fraction from 0 to 1 along path for the block at the same index in blocks.
	/// </summary>
	List<float> positions = new List<float>();
	/// <summary>
	/// Path length from the previous frame, used to rescale the fractions when the length changes.
	/// </summary>
	float oldDistance = 0;
	
	void Start () {
		iTween.Init(this.gameObject);
		path[0] = fromPoint;
		path[1] = Vector3.Lerp(fromPoint, transform.position, 0.25f);
		path[2] = Vector3.Lerp(fromPoint, transform.position, 0.5f);
		path[3] = Vector3.Lerp(fromPoint, transform.position, 0.75f);
		path[4] = transform.position;

		path[1].y += 8;
		path[2].y += 10;
		path[3].y += 8; 
		path[4].y += 5;
		oldDistance = iTween.PathLength(path);
		SpawnBlockPart();

		ArrowPointer.GetComponent<Renderer>().enabled = false;
		ArrowCircleInner.GetComponent<Renderer>().enabled = false;
		ArrowCircleIOuter.GetComponent<Renderer>().enabled = false;
	}

	void SpawnBlockPart() {
		GameObject s = Instantiate(blockPrefab);
		// New blocks start fully transparent at the path's start.
		s.GetComponentInChildren<Renderer>().material.color = new Color(1, 1, 1, 0f);
		s.transform.position = path[0];
		s.transform.rotation = Quaternion.LookRotation(transform.position - s.transform.position);
		iTween.Init(s);
		blocks.Add(s);
		positions.Add(0);

		iTween.PutOnPath(s, path, 0);
	}
	void Update () {
		
		if (Input.GetMouseButton(0)) {

			if (Camera.main == null) return;

			Vector3 temp = Input.mousePosition; 
			temp.z = 61; //Starting z position is -15 + 76 = 61
			Vector3 pos_move = Camera.main.ScreenToWorldPoint (temp);
			// Locking y to fromPoint keeps the pointer on a flat plane.
			pos_move.y = fromPoint.y;
			transform.position = pos_move;

			Vector3 direction = transform.position - fromPoint;
			direction.y = 0;
			Quaternion toRotation = Quaternion.LookRotation(direction);
			transform.rotation = toRotation;
			
			path[0] = fromPoint;
			path[1] = Vector3.Lerp(fromPoint, transform.position, 0.25f);
			path[2] = Vector3.Lerp(fromPoint, transform.position, 0.5f);
			path[3] = Vector3.Lerp(fromPoint, transform.position, 0.75f);
			// The last point stops at 90% of the way, short of the pointer.
			path[4] = Vector3.Lerp(fromPoint, transform.position, 0.9f);
			
			path[1].y += 8;
			path[2].y += 10;
			path[3].y += 8;
			path[4].y += 5;

		}
		ArrowPointer.GetComponent<Renderer>().enabled = isShown;
		ArrowCircleInner.GetComponent<Renderer>().enabled = isShown && isShownCircle;
		ArrowCircleIOuter.GetComponent<Renderer>().enabled = isShown && isShownCircle;
		for(int i = 0; i < blocks.Count; i++) {
			blocks[i].GetComponentInChildren<Renderer>().enabled = isShown;
		}
		if (isShown) {
			float dis = iTween.PathLength(path);
			// Fraction per second for roughly 10 world units a second; on a 50-unit path that is
			// 0.2.
			float speed = 10 / dis;
			for(int i = 0; i < blocks.Count; i++) {
				// Shifts each fraction by the relative length change. If the path shrinks from 50
				// to 40, every block moves back 0.2, and any block pushed below 0 is removed.
				positions[i] -= (oldDistance - dis) / oldDistance;
				positions[i] += Time.deltaTime * speed;
				if (positions[i] < 0) {
					Destroy(blocks[i]);
					blocks.RemoveAt(i);
					positions.RemoveAt(i);
					i--;
				} else {
					iTween.PutOnPath(blocks[i], path, positions[i]);
					// Facing the point 0.05 further on aligns each block with the curve.
					blocks[i].transform.rotation = Quaternion.LookRotation(iTween.PointOnPath(path, positions[i] + 0.05f) - blocks[i].transform.position);
					if (positions[i] < 0.2f) {
						// Alpha rises as position/0.15 and reaches 1 at 0.15.
						blocks[i].GetComponentInChildren<Renderer>().material.color = new Color(1, 1, 1, positions[i] / 0.15f);
					} else if (positions[i] > 0.95f) {
						Destroy(blocks[i]);
						blocks.RemoveAt(i);
						positions.RemoveAt(i);
						i--;
					} else if (dis - positions[i] * dis < 12) {
						blocks[i].GetComponentInChildren<Renderer>().material.color = new Color(1, 1, 1, (dis - positions[i] * dis) / 12f);
					}
				}
			}
			if (GameController.instance.players != null) {
				// The newest block is last in the list. A new one spawns once it is more than 10
				// units along, or when none remain, which gives about 10-unit spacing.
				if (positions.Count > 0 && positions[blocks.Count - 1] * dis > 10) {
					SpawnBlockPart();
				} else if(positions.Count <= 0) {
					SpawnBlockPart();
				}
			}
			oldDistance = dis;
		}
	}
}
