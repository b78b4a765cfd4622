/*
 * Controls the lifetime of a sprite-animated buff marker. Awake plays the "born" clip and then
 * loops into "living". Setup parents the marker to a character at the buff socket and matches the
 * character's facing. DestroySelf detaches the marker and plays the death clip before destroying
 * the object. Born and Death both stop any running phase before starting their own.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(SpriteAnimator3000))]
public class BuffProvocation : MonoBehaviour
{
    private static readonly Log4Unity logger = Log4Unity.GetLogger<BuffProvocation>();

    [SerializeField]
    private SpriteAnimator3000 spriteAnimator;
    private Coroutine coroutine;


    private const string DEATH_ANIM = "death";


    private void Awake()
    {
        // A serialized reference takes priority, and the component lookup runs only when none was
        // assigned.
        if (spriteAnimator == null)
        {
            spriteAnimator = GetComponent<SpriteAnimator3000>();
        }
        Born();
    }

    public void Setup(Character character)
    {
        Vector3 buffForwardSocketPosition;
        // If the socket is missing, the marker sits at the character's own position and an error
        // is logged.
        if (!character.GetSocketWorldPosition(Constants.Sockets.BUFF_FORWARD_SOCKET, out buffForwardSocketPosition))
        {
            buffForwardSocketPosition = character.transform.position;
            logger.Error("Setup: socket not found for socket name=BUFF_FORWARD_SOCKET");
        }
        transform.SetParent(character.transform);
        transform.position = buffForwardSocketPosition;
        spriteAnimator.flipX = character.isFliped;
    }

    public void DestroySelf()
    {
        // Detaching first keeps the marker from following or being destroyed with the character
        // while the death clip plays.
        transform.SetParent(null);
        Death();
    }

    private void Stop()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }
    
    private void Born()
    {
        Stop();
        coroutine = StartCoroutine(BornCoroutine());
    }

    private IEnumerator BornCoroutine()
    {
        if (spriteAnimator != null)
        {
            // When Play returns false the wait is skipped and "living" starts at once.
            if (spriteAnimator.Play("born"))
            {
                float bornTime = spriteAnimator.GetClipLength("born");
                yield return new WaitForSeconds(bornTime);
            }
            spriteAnimator.Play("living");
        }
        coroutine = null;
    }
    
    private void Death()
    {
        Stop();
        coroutine = StartCoroutine(DeathCoroutine());
    }

    private IEnumerator DeathCoroutine()
    {
        if (spriteAnimator != null)
        {
            if (spriteAnimator.Play(DEATH_ANIM))
            {
                float deathTime = spriteAnimator.GetClipLength(DEATH_ANIM);
                yield return new WaitForSeconds(deathTime);
            }
            // The object is destroyed whether or not the death clip could play.
            Destroy(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
        coroutine = null;
    }
}
