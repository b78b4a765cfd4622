/*
 * Drives one cinematic frame: shows and hides it through its CanvasGroup alpha, and reveals its
 * image by raising a _MaskThreshold material value. While a canvas is set, it also drifts each
 * frame along a direction given by a helper transform, snapped to whole screen pixels. Show and
 * Hide reset the mask and alpha, so each FadeIn starts from invisible. The owner calls SetupItem,
 * then FadeIn, Play and FadeOut in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CinematicWindowFrameItem : AbstractUIItem
{
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private Image image;
    [SerializeField] private AnimationCurve moveSpeedCurve;
    [SerializeField] private RectTransform moveDirectionHolder;

    private Canvas canvas;
    private CanvasScaler canvasScaler;

    private Material mat;

    private float curTime;

    private Vector3 originLocalPosition = Vector3.zero;
    private Vector3 curOffsetRaw = Vector3.zero;
    private Vector3 curOffsetPixelPerfect = Vector3.zero;

    private Vector3 moveDirection
    {
        get
        {
            // World-space unit vector from this object toward the holder, or zero without a
            // holder, which stops both the drift and the gizmo arrow.
            return moveDirectionHolder != null ? (moveDirectionHolder.position - transform.position).normalized : Vector3.zero;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        if (image != null)
        {
            // A copy of the rendering material is assigned so that mask changes affect only this
            // image.
            mat = new Material(image.materialForRendering);
            image.material = mat;
        }

        // Captured once; drift offsets are always added to this start position rather than to the
        // current one.
        originLocalPosition = transform.localPosition;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        canvas = null;
        canvasScaler = null;
    }

    private void Update()
    {
        // Until SetupItem provides both, the frame does not move.
        if (canvas == null || canvasScaler == null)
        {
            return;
        }

        // Speed comes from the curve at the time accumulated since the first moving Update;
        // curTime is not reset by Show or Hide.
        curOffsetRaw += moveDirection * moveSpeedCurve.Evaluate(curTime) * Time.deltaTime;
        // The raw offset keeps its fractional part, so slow movement still adds up even though
        // only snapped positions are applied.
        curOffsetPixelPerfect = MakePixelPerfect(curOffsetRaw, canvas, canvasScaler);

        transform.localPosition = originLocalPosition + curOffsetPixelPerfect;

        curTime += Time.deltaTime;
    }

    private static Vector3 MakePixelPerfect(Vector3 vec, Canvas canvas, CanvasScaler canvasScaler)
    {
        if (canvas == null || canvasScaler == null)
        {
            return vec;
        }

        // Canvas units per screen pixel: with a reference width of 1920 and a canvas 960 pixels
        // wide, this is 2.
        float xCanvasScalePerPixel = canvasScaler.referenceResolution.x / canvas.pixelRect.width;
        float yCanvasScalePerPixel = canvasScaler.referenceResolution.y / canvas.pixelRect.height;

        float newX = MakePixelPerfect(vec.x, xCanvasScalePerPixel);
        float newY = MakePixelPerfect(vec.y, yCanvasScalePerPixel);
        float newZ = vec.z;

        return new Vector3(newX, newY, newZ);
    }

    private static float MakePixelPerfect(float val, float canvasScale)
    {
        // Casting to int truncates toward zero, so with 2 units per pixel, 5.3 becomes 4 and -5.3
        // becomes -4.
        return (int)(val / canvasScale) * canvasScale;
    }

    private void OnDrawGizmos()
    {
        DrawGizmos(Color.yellow);
    }

    private void OnDrawGizmosSelected()
    {
        DrawGizmos(Color.green);
    }

    private void DrawGizmos(Color color)
    {
        Color old = Gizmos.color;
        Gizmos.color = color;
        GizmosPlus.DrawArrow(transform.position, moveDirection, 0.25f, 20f, 1f);
        Gizmos.color = old;
    }

    public void SetupItem(Canvas canvas, CanvasScaler canvasScaler)
    {
        this.canvas       = canvas;
        this.canvasScaler = canvasScaler;
    }

    public IEnumerator Play(float animDuration, float textDuration, AudioClip drawAudioClip, AudioClip voiceoverAudioClip, List<AudioClip> customAudioClips)
    {
        // The voice-over and draw sound start together before the mask reveal begins. The extra
        // clips start only after the reveal ends, and then the method waits textDuration.
        GlobalSoundController.PlayCustomSound(voiceoverAudioClip);
        GlobalSoundController.PlayCustomSound(drawAudioClip);

        yield return Enumerators.LerpCoroutine<float>(0f, 1f, animDuration, Mathf.Lerp, (x) =>
        {
            if (mat != null)
            {
                mat.SetFloat("_MaskThreshold", x);
            }
        });

        if (customAudioClips != null)
        {
            for (int i = 0; i < customAudioClips.Count; i++)
            {
                AudioClip customAudioClip = customAudioClips[i];
                if (customAudioClip == null)
                {
                    continue;
                }

                GlobalSoundController.PlayCustomSound(customAudioClip);
            }
        }

        yield return new WaitForSeconds(textDuration);
    }

    public IEnumerator FadeIn(float transitionDuration)
    {
        Show();
        yield return Enumerators.LerpCoroutine(0f, 1f, transitionDuration, Mathf.Lerp, (x) =>
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = x;
            }
        });
    }

    public IEnumerator FadeOut(float transitionDuration, AudioClip hideAudioClip)
    {
        GlobalSoundController.PlayCustomSound(hideAudioClip);
        yield return Enumerators.LerpCoroutine(1f, 0f, transitionDuration, Mathf.Lerp, (x) =>
        {
            if (canvasGroup != null)
            {
                canvasGroup.alpha = x;
            }
        });

        // Hide resets the mask and alpha before deactivating the object.
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
        ResetInternal();
    }

    public void Hide()
    {
        ResetInternal();
        gameObject.SetActive(false);
    }

    private void ResetInternal()
    {
        if (mat != null)
        {
            mat.SetFloat("_MaskThreshold", 0f);
        }

        if (canvasGroup != null)
        {
            canvasGroup.alpha = 0f;
        }
    }
}
