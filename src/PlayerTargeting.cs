/*
 * Sits on one player's avatar frame and lets the local player pick that player as a card target.
 * Setup binds the frame to the player whose localId equals frameId and starts loading that
 * player's avatar. Hovering shows the target arrow's circle. Releasing the mouse while the local
 * player is targeting casts a ray, and a hit on this frame's collider finishes targeting with this
 * player.
 */
using UnityEngine;
using System.Collections;

public class PlayerTargeting : MonoBehaviour {
	
	public int frameId;
	public PlayerCard player;
	/// <summary>
	/// Shared by every frame: once any frame has taken the target, misses on the other frames do
	/// not cancel targeting.
	/// </summary>
	public static bool didTarget = false;

	public void Setup () {
		for(int i = 0; i < GameController.instance.players.Length; i++) {
			if (frameId == GameController.instance.players[i].localId) {
				player = GameController.instance.players[i];
				StartCoroutine(LoadAvatar(player.avatarUrl));
			}
		}
	}


	void OnMouseEnter() {
		GameObject.Find("TargetArrow").GetComponent<TargetArrow>().isShownCircle = true;
	}
	void OnMouseExit() {
		GameObject.Find("TargetArrow").GetComponent<TargetArrow>().isShownCircle = false;
	}

	void Update() {
		if (GameController.instance == null || GameController.instance.players == null || GameController.instance.players[GameController.instance.playerId] == null) {
			return;
		}
		if (GameController.instance.players[GameController.instance.playerId].isTargeting && Input.GetMouseButtonUp(0)) {
			RaycastHit hit; //Check for what you hit
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			Physics.Raycast(ray, out hit);
			if(hit.collider == GetComponent<Collider>()) {
				TargetPlayer();
				didTarget = true;
			} else {
				if (!didTarget) {
					// A miss cancels targeting half a second later through DelayedCall.
					DelayedCall.call(0.5f, GameController.instance.players[GameController.instance.playerId].StopTargeting, null);
				}
			}
		}
	}

	public void TargetPlayer() {
		GameController.instance.players[GameController.instance.playerId].FinishTargeting(player);
	}


	IEnumerator LoadAvatar(string path) {
		// Scene avatars are numbered from 1, so localId 0 maps to Avatar_1 and to
		// playerAvatars[0].
		int id = player.localId + 1;
		GameController.instance.playerAvatars[id - 1].transform.FindChild("Player_Name").GetComponent<TextMesh>().text = player.name;
		// The name is always set; the picture is downloaded only for a non-empty URL outside the
		// tutorial.
		if (path != string.Empty && !GameController.isTutorial) {

			WWW www = new WWW(path);
			yield return www;
			
			// 2x2 is only a starting size; LoadImageIntoTexture resizes the texture to the
			// downloaded image.
			Texture2D texTmp = new Texture2D(2, 2, TextureFormat.RGB24, false);
			www.LoadImageIntoTexture(texTmp);
			
			GameObject.Find("Avatar_" + id).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().material.mainTexture = texTmp;
			// Reading .material gave the renderer its own material copy, so sharedMaterial now
			// returns that textured copy. HistoryController uses it for history rows.
			player.avatarMaterial = GameObject.Find("Avatar_" + id).transform.FindChild("Avatar_ImageHolder").GetComponent<Renderer>().sharedMaterial;
		}
	}

}
