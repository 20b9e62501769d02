/*
 * Fills the more-games screen from parsed MoreGames data with one button per app, stacked downward
 * in the scroll container. Each button gets a title, a description, a store link built from the
 * package ID, and an icon loaded in the background. The scroller is then sized to the app count.
 * The main menu's highlight turns on when that count differs from the one stored last time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoreGamesScreen : MonoBehaviour {
	
	public GameObject buttonContainer;
	public GameObject buttonPrefab;
	public List<GameObject> buttons;
	public static bool isSetup= false;

	public static string StoreLink(string packetId) {
		return "https://play.google.com/store/apps/details?id="+packetId;
	}

	public void Setup(MoreGames data) {
		this.gameObject.SetActive(true);
		buttons= new List<GameObject>();
		for(int a=0; a<data.Apps.Length; a++) {
			buttons.Add(Instantiate(buttonPrefab));
			buttons[a].transform.parent= buttonContainer.transform;
			// Rows sit 3.88947 units apart, the same step the scroller uses for its limits; the
			// third app (a = 2) sits at y 19.43932 - 7.77894.
			buttons[a].transform.localPosition= new Vector3(-1.422229f, 19.43932f-3.88947f*a, 0.1304932f);
			buttons[a].transform.FindChild("GameTitle").GetComponent<TextMesh>().text= data.Apps[a].TitleText;
			buttons[a].transform.FindChild("Description").GetComponent<TextMesh>().text= data.Apps[a].DescriptionText;
			buttons[a].GetComponent<MoreGamesButton>().appLink= StoreLink(data.Apps[a].PacketId);
			StartCoroutine(LoadAvatar(data.Apps[a].IconLink, buttons[a]));
		}
		buttonContainer.GetComponent<MoreGamesScroller>().Setup(data.Apps.Length);

		// GetInt returns 0 when no count is stored, so the first non-empty list always turns the
		// highlight on.
		if(PlayerPrefs.GetInt("MoreGamesLength") != data.Apps.Length) {
			PlayerPrefs.SetInt("MoreGamesLength", data.Apps.Length);
			PlayerPrefs.Save();
			MainMenuController.instance.moreButtonHighlight.SetActive(true);
		}
	}


	/// <summary>
	/// Waits for the download; LoadImageIntoTexture then resizes the 1x1 texture to the downloaded
	/// image.
	/// </summary>
	private IEnumerator LoadAvatar(string path, GameObject button) {
		WWW www= new WWW(path);
		yield return www;
		Texture2D texTmp= new Texture2D(1, 1, TextureFormat.RGB24, false);
		www.LoadImageIntoTexture(texTmp);
		button.transform.FindChild("MoreImage").GetComponent<Renderer>().material.mainTexture= texTmp;
	}
}
