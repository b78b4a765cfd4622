/*
 * Exposes its RectTransform, cached in Awake, and the CharacterEntity of the serialized character
 * item, or null when no item is assigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class RogueLikeMapHUDWindowCharacterItemIconButton : MonoBehaviour
{
    [SerializeField]
    private RogueLikeMapHUDWindowCharacterItem characterItem;

    public RectTransform rectTransform
    {
        get;
        private set;
    }

    public CharacterEntity entity
    {
        get
        {
            return characterItem != null ? characterItem.entity : null;
        }
    }

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }
}
