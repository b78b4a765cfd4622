/*
 * Dims the battle screen with a full-screen black sprite while chosen characters are drawn above
 * it. Update rescales the sprite whenever the screen size changes. BlackIn and BlackOut are
 * coroutines meant to run as a pair. BlackIn raises the characters' sorting order, enables the
 * sprite and fades its alpha from 0 up to blackAlpha over blackDuration seconds. BlackOut restores
 * the characters' order, fades the alpha back to 0 and then disables the sprite.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class BattleBlackFade : MonoBehaviour
{
    #region Inspector Properties

    [SerializeField]
    private SpriteRenderer spriteRenderer = null;

    [SerializeField]
    private float scaleFactor = 1.5f;

    [SerializeField]
    private float blackAlpha = 0.75f;

    [SerializeField]
    private float blackDuration = 0.85f;

    #endregion

    #region Privates

    /// <summary>
    /// Starts at zero, so the first Update rescales the sprite unless the screen reports 0x0.
    /// </summary>
    private Vector2 lastResolution = Vector2.zero;

    #endregion

    #region Methods

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();

        useGUILayout = false;  // No more annoying warning about OnGUI
    }
    
    void Update()
    {
        if (lastResolution.x == Screen.width && lastResolution.y == Screen.height)
        {
            return;
        }

        lastResolution = new Vector2(Screen.width, Screen.height);

        if (spriteRenderer != null)
        {
            // With a 1920x1080 screen and scaleFactor 1.5, the scale becomes 2880 by 1620.
            spriteRenderer.transform.localScale = lastResolution * scaleFactor;
        }
    }

    public IEnumerator BlackIn(Character[] characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            // Null entries are skipped, so arrays with empty slots are allowed.
            if (characters[i] != null)
            {
                characters[i].sortingOrder = Constants.CHARACTER_WITH_SUPER_ABILITY_ORDER_LAYER;
            }
        }

        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = true;

            float curTime = 0f;
            while (true)
            {
                if (curTime >= blackDuration)
                {
                    break;
                }
                else
                {
                    curTime += Time.deltaTime;
                    // Time is added before sampling, so the first frame already shows some alpha.
                    // Mathf.Lerp clamps t, so with 0.85 s and 0.5 s frames the second frame's t of
                    // 1.18 still ends at exactly blackAlpha.
                    spriteRenderer.color = Utils.ChangeAlpha(spriteRenderer.color, Mathf.Lerp(0f, blackAlpha, curTime / blackDuration));
                    yield return null;
                }
            }
        }
    }

    public IEnumerator BlackOut(Character[] characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            if (characters[i] != null)
            {
                characters[i].sortingOrder = Constants.CHARACTER_ORDER_LAYER;
            }
        }

        if (spriteRenderer != null)
        {
            float curTime = 0f;
            while (true)
            {
                if (curTime >= blackDuration)
                {
                    break;
                }
                else
                {
                    curTime += Time.deltaTime;
                    spriteRenderer.color = Utils.ChangeAlpha(spriteRenderer.color, Mathf.Lerp(blackAlpha, 0f, curTime / blackDuration));
                    yield return null;
                }
            }
        }

        // Disabling comes only after the fade finishes, so the sprite stays visible until its
        // alpha reaches 0.
        if (spriteRenderer != null)
        {
            spriteRenderer.enabled = false;
        }
    }

    #endregion
}
