/*
 * Owns the chat panel and the chat bubbles shown over each of four seats. Clicking the panel's own
 * collider toggles it, and while it is open a click on anything other than the panel or its direct
 * children closes it. CreateBubble shows a message for any seat and replaces that seat's previous
 * bubble; ClearChats removes all of them at once. The static instance is set in Awake, so the
 * static members need this component in the scene first.
 */
using UnityEngine;
using System.Collections;

public class ChatBubbleController : MonoBehaviour
{
    /// <summary>
    /// Same press tracking as on the chat buttons: a click counts only if it was pressed here and
    /// released over this collider.
    /// </summary>
    bool wasDown;
    bool isDown;
    public bool isOpen;
    /// <summary>
    /// One bubble slot per seat, indexed like playerBaloons; slot 0 is the local player's.
    /// </summary>
    public GameObject[] activePhrase;
    public GameObject[] playerBaloons;

    public static ChatBubbleController instance;
    
    void Awake()
    {
        instance = this;
        // Four slots, matching the loop in ClearChats.
        activePhrase = new GameObject[4];
    }

    void OnMouseDown()
    {
        isDown = true;
        wasDown = true;
    }

    void OnMouseExit()
    {
        isDown = false;
    }

    void OnMouseEnter()
    {
        if (wasDown)
        {
            isDown = true;
        }
    }

    void OnMouseUp()
    {
        wasDown = false;
        isDown = false;
    }

    void OnMouseUpAsButton()
    {
        if (isDown)
        {
            TriggerButton();
        }
    }

    public void ClearChats()
    {
        for (int i = 0; i < 4; i++)
        {
            if (activePhrase[i] != null)
            {
                // Hidden at once, because Destroy only takes effect at the end of the frame.
                activePhrase[i].SetActive(false);
                Destroy(activePhrase[i]);
                activePhrase[i] = null;
            }
        }
    }

    /// <summary>
    /// Shows message msg of chat type type over seat player and animates it. The player index picks
    /// both the balloon template and the activePhrase slot, so it must be 0 to 3.
    /// </summary>
    public static IEnumerator CreateBubble(int type, int msg, int player)
    {
        GameObject playerPhrase = instance.playerBaloons[player];
        GameObject newPhrase = Instantiate(playerPhrase, playerPhrase.transform.position,
            playerPhrase.transform.rotation);

        newPhrase.SetActive(true);

        if (instance.activePhrase[player] != null)
        {
            // A new bubble replaces the old one. The old one is only hidden; its own coroutine
            // then skips its tweens through the activeSelf checks and destroys it at the end.
            instance.activePhrase[player].SetActive(false);
        }

        instance.activePhrase[player] = newPhrase;

        Vector3 scale = ChatLibrary.library[type, msg].scale;
        Vector3 bScale = ChatLibrary.library[type, msg].baloonScale;
        // The balloon scale is multiplied by the template's own local scale, component by
        // component: an entry of (1,1,1) on a template scaled (2,2,1) gives (2,2,1).
        bScale.Scale(playerPhrase.transform.localScale);

        if (ChatLibrary.library[type, msg].text != string.Empty)
        {
            newPhrase.transform.FindChild("ChatImages").gameObject.GetComponent<Renderer>().enabled = false;
            newPhrase.transform.FindChild("Text").GetComponent<Renderer>().enabled = true;
            newPhrase.transform.FindChild("Text").gameObject.GetComponent<TextMesh>().text = ChatLibrary.library[type, msg].text;

            // Seat 3 gets a negative x scale on the text, which mirrors it.
            if (player == 3)
            {
                newPhrase.transform.FindChild("Text").localScale = new Vector3(-0.002163083f*scale.x,0.002163083f*scale.y,0.002163083f*scale.z);
            }
            else
            {
                newPhrase.transform.FindChild("Text").localScale = new Vector3(0.002163083f*scale.x,0.002163083f*scale.y,0.002163083f*scale.z);
            }
        }
        else
        {
            newPhrase.transform.FindChild("Text").gameObject.GetComponent<Renderer>().enabled = false;
            newPhrase.transform.FindChild("ChatImages").GetComponent<Renderer>().enabled = true;
            newPhrase.transform.FindChild("ChatImages").GetComponent<Renderer>().material.mainTexture = ChatLibrary.library[type, msg].texture;

            newPhrase.transform.FindChild("ChatImages").localScale = Vector3.Scale(newPhrase.transform.FindChild("ChatImages").localScale, scale);
        }

        if (ChatLibrary.library[type, msg].chatAudio.clip != null)
        {
            SoundManager.PlaySound(ChatLibrary.library[type, msg].chatAudio, 1, 0);
        }

        // Starts from a fixed 0.1 scale, then grows to 115% of 93 times the balloon scale, dips to
        // 85% and settles at 100%.
        newPhrase.transform.localScale = new Vector3(0.1f,0.1f,0.1f);
        iTween.ScaleTo(newPhrase,
            iTween.Hash("scale", 93 * bScale * 1.15f, "time", 0.25f, "easeType", "linear"));

        yield return new WaitForSeconds(0.25f);

        // Tweens are skipped once the bubble is destroyed, or hidden by ClearChats or a newer
        // message.
        if (newPhrase != null && newPhrase.activeSelf)
        {
            iTween.ScaleTo(newPhrase,
                iTween.Hash("scale", 93 * bScale * 0.85f, "time", 0.15f, "easeType", "linear"));
        }

        yield return new WaitForSeconds(0.15f);

        if (newPhrase != null && newPhrase.activeSelf)
        {
            iTween.ScaleTo(newPhrase,
                iTween.Hash("scale", 93 * bScale, "time", 0.15f, "easeType", "linear"));
        }

        yield return new WaitForSeconds(1.15f);

        if (newPhrase != null && newPhrase.activeSelf)
        {
            iTween.ScaleTo(newPhrase,
                iTween.Hash("scale", new Vector3(), "time", 0.25f, "easeType", "linear"));
        }

        yield return new WaitForSeconds(0.25f);

        // A bubble hidden by a newer message is destroyed as well.
        if (newPhrase != null)
        {
            Destroy(newPhrase);
        }
    }

    void Update()
    {
        // While open, a press closes the panel if it hits nothing, or hits a collider that is
        // neither this one nor a direct child's, since those handle the click themselves.
        if (isOpen && Input.GetMouseButtonDown(0))
        {
            RaycastHit hit;
            Ray newRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(newRay, out hit))
            {
                if (hit.collider != GetComponent<Collider>() && hit.collider.gameObject.transform.parent != gameObject.transform)
                {
                    TriggerButton();
                }
            }
            else
            {
                TriggerButton();
            }
        }
    }

    /// <summary>
    /// Flips the panel state and drives the Animator's "open" bool. Opening plays a sound and hides
    /// the local player's current bubble.
    /// </summary>
    public void TriggerButton()
    {
        isOpen = !isOpen;

        GetComponent<Animator>().SetBool("open", isOpen);

        if (isOpen)
        {
            SoundManager.PlaySound(SoundManager.instance.chatHeadOpen, 0, 0);
        }

        if (isOpen && activePhrase[0] != null)
        {
            activePhrase[0].SetActive(false);
        }
    }
}
