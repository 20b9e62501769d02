/*
 * Keeps a panel of the most recent plays, newest first. Awake registers the single instance and
 * hides the panel, so it starts closed; the history button shows it and a click on the panel hides
 * it again. AddEntry builds one row from EntryPrefab with the card, the source avatar and the
 * target avatar. It then lays out all rows and drops any beyond the sixth.
 */
using UnityEngine;
using System.Collections.Generic;

public class HistoryController : MonoBehaviour {

	public GameObject EntryPrefab;

	public static HistoryController instance;

	void Awake() {
		instance = this;
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Rows in display order: index 0 is always the newest play.
	/// </summary>
	List<GameObject> entries = new List<GameObject>();
	/// <summary>
	/// Local position of the newest row; older rows are offset from it along z.
	/// </summary>
	Vector3 firstPosition = new Vector3(1.252685f, -8.657272f, -22.76179f);
	void OnMouseUpAsButton() {
		gameObject.SetActive(false);
	}
	/// <summary>
	/// Stepping i back after each RemoveAt keeps the index on the row that slid into the freed
	/// slot, so every row is destroyed and the list ends empty.
	/// </summary>
	public void ClearEntries() {
		for(int i = 0; i < entries.Count; i++) {
			GameObject entry = entries[i];
			entries.RemoveAt(i);
			i--;
			Destroy(entry);
		}
	}

	/// <summary>
	/// With no card, the row shows the skull instead of a card model. With no target, the target
	/// arrow and avatar are hidden. showNext toggles the next arrow, and source must not be null.
	/// </summary>
	public void AddEntry(PlayerCard source, Card card, PlayerCard target = null, bool showNext = false) {
		GameObject newEntry = Instantiate(EntryPrefab);
		// Inserting at 0 pushes every older row one slot down before the layout pass below.
		entries.Insert(0, newEntry);
		newEntry.transform.parent = transform;

		if (card != null) {
			newEntry.transform.FindChild("Card").gameObject.GetComponent<MeshFilter>().mesh = card.model.GetComponent<MeshFilter>().mesh;
			newEntry.transform.FindChild("Card").GetComponent<Renderer>().materials = card.model.GetComponent<Renderer>().materials;

			newEntry.transform.FindChild("Skull").gameObject.SetActive(false);
		} else {
			newEntry.transform.FindChild("Card").gameObject.SetActive(false);
		}

		newEntry.transform.FindChild("ArrowNext").gameObject.SetActive(showNext);

		newEntry.transform.FindChild("Avatar_Me").transform.FindChild("Player_Name").GetComponent<TextMesh>().text = source.name;
		newEntry.transform.FindChild("Avatar_Me").transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material = source.avatarMaterial;

		if (target != null) {
			newEntry.transform.FindChild("ArrowTarget").gameObject.SetActive(true);
			
			newEntry.transform.FindChild("Avatar_Target").transform.FindChild("Player_Name").GetComponent<TextMesh>().text = target.name;
			newEntry.transform.FindChild("Avatar_Target").transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material = target.avatarMaterial;
		} else {
			newEntry.transform.FindChild("ArrowTarget").gameObject.SetActive(false);
			newEntry.transform.FindChild("Avatar_Target").gameObject.SetActive(false);
		}

		// Row i goes 17 units further along local z than the newest, so row 3 lands at
		// firstPosition.z + 51. The new row snaps into place while older rows tween there over 0.8
		// s. Rows past index 5 are destroyed, which caps the list at six.
		for(int i = 0; i < entries.Count; i++) {

			if (i > 5) {
				GameObject entry = entries[i];
				entries.RemoveAt(i);
				i--;
				Destroy(entry);
			} else if (i == 0) {
				entries[i].transform.localPosition = firstPosition + new Vector3(0, 0, 17 * i);
			} else {
				iTween.MoveTo(entries[i], iTween.Hash("islocal", true, "position", firstPosition + new Vector3(0, 0, 17 * i), "time", 0.8f));
			}
		}
	}
}
