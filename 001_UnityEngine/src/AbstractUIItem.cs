/*
 * Base MonoBehaviour for UI items that caches its RectTransform in Awake, places itself under a
 * parent on setup, plays the shared UI sounds and destroys its GameObject at most once. Awake must
 * run before SetupScript, or rectTransform is still null there.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbstractUIItem : MonoBehaviour
{
    private Log4Unity _logger;
    private bool isDestroyed;

    public AbstractUIItem()
    {
    }

    /// <summary>
    /// Created on first access with the runtime type, so each subclass logs under its own type
    /// name.
    /// </summary>
    protected Log4Unity logger => _logger ?? (_logger = Log4Unity.GetLogger(GetType()));

    public RectTransform rectTransform { get; private set; }

	protected virtual void Awake()
	{
		rectTransform = GetComponent<RectTransform>();
	}

	public virtual void SetupScript(Transform parentTransform)
	{
		// SetParent with true keeps the world position, but the next two lines reset local
		// position and scale, so the item ends up at the parent's origin at unit scale.
		rectTransform.SetParent(parentTransform, true);
		rectTransform.localPosition = Vector3.zero;
		rectTransform.localScale = Vector3.one;
	}

    protected virtual void OnDestroy()
    {
        isDestroyed = true;
    }

	public virtual void DestroySelf()
	{
		// isDestroyed is set in OnDestroy, so a second DestroySelf call after Unity has destroyed
		// the object does nothing.
		if (!isDestroyed)
		{
			Object.Destroy(gameObject);
		}
	}

	public void OnPlayCustomAudio(AudioClip clip)
	{
		GlobalSoundController.PlayCustomSound(clip);
	}

	public void OnPlayButtonClick()
	{
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundButtonClickId);
	}

	public void OnPlayWindowOpen()
	{
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundWindowOpenId);
	}

	public void OnPlayWindowClose()
	{
		GlobalSoundController.PlaySound(BuiltinSettingsController.UIDefaultSoundWindowCloseId);
	}

    public static void ClearList<T>(List<T> list) where T : AbstractUIItem
    {
        if (list.Count > 0)
        {
            // Each slot is nulled after its item is destroyed, and null slots are skipped, so the
            // list may hold gaps; it ends up empty either way.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] != null)
                {
                    list[i].DestroySelf();
                    list[i] = null;
                }
            }

            list.Clear();
        }
    }
}
