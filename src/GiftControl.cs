/*
 * Publishes its parent as the static gift box and shows the gift advert when clicked.
 */
using UnityEngine;

public class GiftControl : MonoBehaviour
{
    public static GameObject GiftBoxGameObject;

    void Awake()
    {
        GiftBoxGameObject = transform.parent.gameObject;
    }

    void OnMouseUpAsButton()
    {
        GameAds.ShowGiftAdvert();
    }
}
