/*
 * Base class for map-tile event panels. Callers use SetupState to store the window and tile and
 * ask the subclass whether the tile applies, then call Activate. Activate clears the title and
 * runs OnActivate, deactivating at once if that returns false. Deactivate calls OnDeactivate only
 * after a successful activation; otherwise it marks the tile visited and clears LAST_USED itself.
 * Either way it saves the gamer with the merged mask and hides the window. The class also swaps
 * icon and particle objects, keeps audio volume in step with the sound setting, and runs dissolve
 * effects.
 */
using System.Collections;
using System.Collections.Generic;
using Coffee.UIExtensions;
using UnityEngine;
using UnityEngine.UI;

public abstract class AbstractRogueLikeMapEvent : AbstractUIItem
{
    [SerializeField]
    private CanvasGroup canvasGroup = null;

    [SerializeField]
    protected GameObject particlesPrefab = null;
    [SerializeField]
    protected Transform particlesHolder = null;

    [SerializeField]
    protected GameObject iconPrefab = null;
    [SerializeField]
    protected Transform iconHolder = null;

    [SerializeField]
    private Audio audio = null;

    /// <summary>
    /// One horizontal step between stacked buttons, 25 units along x.
    /// </summary>
    private static readonly Vector3 OFFSET = new Vector3(25, 0, 0);

    protected RogueLikeMapEventWindowV2 window = null;
    protected RogueLikeTile tile = null;

    private bool isActivated = false;

    protected GameObject iconObject { get; private set; }

    /// <summary>
    /// Without a CanvasGroup the panel always reports visible and the setter does nothing.
    /// </summary>
    public bool visibleCanvas
    {
        get { return canvasGroup != null ? canvasGroup.alpha > 0 : true; }
        set { if(canvasGroup != null) { canvasGroup.alpha = value ? 1 : 0; } }
    }

    protected override void Awake()
    {
        base.Awake();

        ChangeParticles(particlesPrefab);
        ChangeIcon(iconPrefab);

        OnVolumeChanged(GlobalSettingsController.current.SoundVolume.value);
        // Applies the current volume first, then follows changes. The handler is removed in
        // OnDestroy.
        GlobalSettingsController.current.SoundVolume.onValueChanged += OnVolumeChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        window = null;
        tile = null;

        GlobalSettingsController.current.SoundVolume.onValueChanged -= OnVolumeChanged;
    }

    private void OnVolumeChanged(float volume01)
    {
        if(audio != null)
        {
            audio.volume = volume01;
        }
    }

    /// <summary>
    /// A null prefab leaves the existing particles in place. A new instance replaces the old
    /// children, is reset to the holder's origin and is scaled by 100.
    /// </summary>
    protected void ChangeParticles(GameObject prefab)
    {
        if(prefab != null)
        {
            particlesHolder.DestroyChildren();
            GameObject particles = Instantiate<GameObject>(prefab);
            particles.transform.SetParent(particlesHolder, true);
            FixTransform(particles.transform, Vector3.one * 100f);
        }
    }

    /// <summary>
    /// The old icon is destroyed even when the prefab is null, leaving iconObject null.
    /// </summary>
    protected void ChangeIcon(GameObject prefab)
    {
        iconHolder.DestroyChildren();
        iconObject = null;
        
        if(prefab != null)
        {
            iconObject = Instantiate<GameObject>(prefab);
            iconObject.transform.SetParent(iconHolder, true);
            FixTransform(iconObject.transform, Vector3.one);
        }
    }

    /// <summary>
    /// Swaps only the sprite of the current icon. It does nothing if there is no icon, the sprite
    /// is null, or the icon root has no Image.
    /// </summary>
    protected void ChangeIcon(Sprite sprite)
    {
        if(iconObject == null)
        {
            return;
        }

        if(sprite == null)
        {
            return;
        }

        Image image = iconObject.GetComponent<Image>();
        if(image == null)
        {
            return;
        }

        image.sprite = sprite;
    }

    private static void FixTransform(Transform transform, Vector3 localScale)
    {
        if(transform != null)
        {
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
            transform.localScale = localScale;
        }
    }

    protected abstract bool OnSetupState(RogueLikeTile tile);
    
    /// <summary>
    /// Must run before Activate, because the subclass hooks and Deactivate use window and tile.
    /// </summary>
    public bool SetupState(RogueLikeMapEventWindowV2 window, RogueLikeTile tile)
    {
        this.window = window;
        this.tile = tile;
        
        return OnSetupState(tile);
    }

    protected void SetLocalizedTitle(string title)
    {
        window.SetTitle(title);
    }

    protected abstract bool OnActivate();

    public void Activate()
    {
        SetLocalizedTitle(string.Empty);
        
        isActivated = OnActivate();
        if(!isActivated)
        {
            Deactivate();
        }
    }

    protected abstract ELoadInfoMask OnDeactivate();

    /// <summary>
    /// The mask from either branch is passed to the save with the current location id before the
    /// window is hidden.
    /// </summary>
    public void Deactivate()
    {
        ELoadInfoMask loadInfo = (ELoadInfoMask)0;
        if(isActivated)
        {
            loadInfo |= OnDeactivate();
        }
        else
        {
            logger.Error("Deactivate: state not activated, skip this state");
            loadInfo |= tile.ChangeStatus(ERogueLikeTileStatus.VISITED);
            RogueLikeController.ClearPosition(ERogueLikePositionType.LAST_USED);
            loadInfo |= ELoadInfoMask.LOCATION;
        }
        GamerController.gamer.Save(loadInfo, RogueLikeController.LocationId);

        window.HideWindow();
    }

    public Vector3 CalculateOffset(ERogueLikeEventStatePosition position, int curIndex, int maxIndex)
    {
        switch(position)
        {
            case ERogueLikeEventStatePosition.LEFT:
                return -1f * CalculateOffset(curIndex, maxIndex);
            case ERogueLikeEventStatePosition.RIGHT:
                return CalculateOffset(curIndex, maxIndex);
            default:
                return Vector3.zero;
        }
    }

    /// <summary>
    /// Distance grows toward lower indices. For example, curIndex 0 with maxIndex 2 gives (50,0,0),
    /// and curIndex equal to maxIndex gives zero.
    /// </summary>
    public Vector3 CalculateOffset(int curIndex, int maxIndex)
    {
        return (maxIndex - curIndex) * OFFSET;
    }

    /// <summary>
    /// Each tile-type modifier contributes the count it reports for this tile's type, or 0 when not
    /// affected. Nothing is processed when GlobalBuffs is null.
    /// </summary>
    protected ELoadInfoMask ProcessGlobalBuff()
    {
        ELoadInfoMask loadInfo = 0;

        if(RogueLikeController.GlobalBuffs != null)
        {
            loadInfo |= RogueLikeController.GlobalBuffs.Process<AbstractUseTileTypeGlobalBuffModifier>((AbstractUseTileTypeGlobalBuffModifier modifier) =>
            {
                int count;
                return modifier.Affected(tile.type, out count) ? count : 0;
            });
        }

        return loadInfo;
    }

    /// <summary>
    /// Animates every UIDissolve under this object plus any passed in by the parent. It returns
    /// null when there are none, so callers must handle a null coroutine.
    /// </summary>
    public Coroutine Dissolve(List<UIDissolve> parentDissolves, float duration)
    {
        List<UIDissolve> components = this.GetComponentsInHierarchy<UIDissolve>();
        if(parentDissolves != null)
        {
            components.AddRange(parentDissolves);
        }

        if(components != null && components.Count > 0)
        {
            return StartCoroutine(DissolveCoroutine(components, duration));
        }

        return null;
    }

    /// <summary>
    /// Starts every non-null dissolve in parallel and finishes when all of them have ended.
    /// </summary>
    private IEnumerator DissolveCoroutine(List<UIDissolve> components, float duration)
    {
        if(components.Count > 0)
        {
            WaitForParallelCoroutines task = new WaitForParallelCoroutines(this);
            for(int c = 0; c < components.Count; c++)
            {
                UIDissolve disolve = components[c];
                if(disolve == null)
                {
                    continue;
                }

                task.AddParallel(DisolveCoroutine(disolve, duration));
            }

            yield return task;
        }
    }

    /// <summary>
    /// Tracks dissolves that are still animating; isAnyEffectPlaying is true while any remain.
    /// </summary>
    private HashSet<object> effectObjects = new HashSet<object>();
    protected bool isAnyEffectPlaying { get { return effectObjects.Count > 0; } }

    /// <summary>
    /// Moves location from 0 toward 1 over duration. For example, duration 0.5 at curTime 0.25
    /// gives 0.5. With duration 0 or less, location is never set.
    /// </summary>
    private IEnumerator DisolveCoroutine(UIDissolve disolve, float duration)
    {
        if(disolve != null)
        {
            effectObjects.Add(disolve);

            float curTime = 0;

            while(true)
            {
                if(curTime < duration)
                {
                    disolve.location = Mathf.Lerp(0f, 1f, curTime / duration);
                    curTime += Time.deltaTime;
                    yield return null;
                }
                else
                {
                    break;
                }
            }

            effectObjects.Remove(disolve);
        }
    }
}
