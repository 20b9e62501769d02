/*
 * Sends one canned chat message when its button is clicked in the open chat panel. It closes the
 * panel, sends a command naming the chosen message, and pops a bubble over the local player's
 * seat. Each button cycles through the messages of its own type, one per click. The bubble is
 * stored in slot 0 of the controller's activePhrase, so ClearChats can remove it.
 */
using UnityEngine;
using System.Collections;

public class ChatBubbleClick : MonoBehaviour
{
    /// <summary>
    /// wasDown remembers a press that started on this button until release; isDown says the pointer
    /// is still over it, so leaving and returning while held rearms the click.
    /// </summary>
    bool wasDown;
    bool isDown;

    public int type;
    /// <summary>
    /// Index of the next message of this type; it advances after each send and wraps.
    /// </summary>
    int curText;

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

    /// <summary>
    /// Unity raises this only when the release is over the same collider that was pressed.
    /// </summary>
    void OnMouseUpAsButton()
    {
        if (isDown)
        {
            StartCoroutine(TriggerButton());
        }
    }

    IEnumerator TriggerButton()
    {
        // Clicks while the panel is closed are ignored; the TriggerButton call below closes it.
        if (!ChatBubbleController.instance.isOpen)
        {
            yield break;
        }

        ChatBubbleController.instance.TriggerButton();

        // The command carries type and index: type 2 with index 0 gives "Chat:2,0".
        GameController.SendCommand("Chat:" + type + "," + curText);

        yield return new WaitForSeconds(0.1f);

        GameObject playerPhrase = ChatBubbleController.instance.playerBaloons[0];

        GameObject newPhrase = Instantiate(playerPhrase, playerPhrase.transform.position,
            playerPhrase.transform.rotation);

        newPhrase.SetActive(true);

        ChatBubbleController.instance.activePhrase[0] = newPhrase;

        Vector3 scale = ChatLibrary.library[type, curText].scale;
        Vector3 bScale = ChatLibrary.library[type, curText].baloonScale;

        // An entry with empty text is an image entry, and its texture is shown instead.
        if (ChatLibrary.library[type, curText].text != string.Empty)
        {
            newPhrase.transform.FindChild("ChatImages").gameObject.GetComponent<Renderer>().enabled = false;
            newPhrase.transform.FindChild("Text").GetComponent<Renderer>().enabled = true;
            newPhrase.transform.FindChild("Text").gameObject.GetComponent<TextMesh>().text = ChatLibrary.library[type, curText].text;

			newPhrase.transform.FindChild("Text").localScale = new Vector3(0.002163083f*scale.x,0.002163083f*scale.y,0.002163083f*scale.z);

        }
        else
        {
            newPhrase.transform.FindChild("Text").gameObject.GetComponent<Renderer>().enabled = false;
            newPhrase.transform.FindChild("ChatImages").GetComponent<Renderer>().enabled = true;
            newPhrase.transform.FindChild("ChatImages").GetComponent<Renderer>().material.mainTexture = ChatLibrary.library[type, curText].texture;

            newPhrase.transform.FindChild("ChatImages").localScale = Vector3.Scale(newPhrase.transform.FindChild("ChatImages").localScale, scale);
        }

        if (ChatLibrary.library[type, curText].chatAudio.clip != null)
        {
            SoundManager.PlaySound(ChatLibrary.library[type, curText].chatAudio, 1, 0);
        }
        // Advance, and wrap to the first entry when the next slot of this type is null. With three
        // messages of a type the index goes 0, 1, 2, 0.
        curText++;

        if (ChatLibrary.library[type, curText] == null)
        {
            curText = 0;
        }

        // Pops from 1% of the balloon scale: it grows to 115% of 93 times that scale, dips to 85%,
        // settles at 100%, holds 1.15 seconds, then shrinks away and is destroyed.
        newPhrase.transform.localScale = bScale * 0.01f;
        iTween.ScaleTo(newPhrase,
            iTween.Hash("scale", 93 * bScale * 1.15f, "time", 0.25f, "easeType", "linear"));

        yield return new WaitForSeconds(0.25f);
        // Each wait ends the pop if ClearChats has destroyed the bubble meanwhile.
        if (newPhrase == null) yield break;

        iTween.ScaleTo(newPhrase,
            iTween.Hash("scale", 93 * bScale * 0.85f, "time", 0.15f, "easeType", "linear"));

        yield return new WaitForSeconds(0.15f);
        if (newPhrase == null) yield break;

        iTween.ScaleTo(newPhrase,
            iTween.Hash("scale", 93 * bScale, "time", 0.15f, "easeType", "linear"));

        yield return new WaitForSeconds(1.15f);
        if (newPhrase == null) yield break;

        iTween.ScaleTo(newPhrase,
            iTween.Hash("scale", new Vector3(), "time", 0.25f, "easeType", "linear"));

        yield return new WaitForSeconds(0.25f);
        if (newPhrase == null) yield break;

        Destroy(newPhrase);
    }
}
