/*
 * Abstract base for UI windows whose visibility is the active state of a container child. Awake
 * finds any unassigned container, animator and canvas, hides the container, and binds the canvas
 * to the UI camera or to overlay mode. It then subscribes to language changes and registers with
 * WindowsManager before calling the subclass OnAwake hook. ShowNow and HideNow toggle the
 * container, play optional sounds only when its state really changes, and run the OnShow and
 * OnHide hooks with exceptions logged instead of thrown. Update forwards to OnUpdate only while
 * visible, and OnDestroy unsubscribes and unregisters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

public abstract class BaseWindow : MonoBehaviour
{
	#region Fields.

	private Log4Unity _logger;

	#endregion

	#region Consts.
	
	private static readonly int ANIM_WINDOW_SHOW = Animator.StringToHash("window_show");
	
	#endregion
	
	#region Inspector settings.
	
	/// <summary>
	/// Initial sorting order for the canvas; sortingOrder returns it directly when there is no
	/// canvas.
	/// </summary>
	[Range(0, 100)]
	[SerializeField] private int priorityLayer;

	[SerializeField] private Animator windowAnimator;
	[SerializeField] protected RectTransform container;
	[SerializeField] protected Canvas canvas;

	[SerializeField] private bool playShowSound;
	[SerializeField] private AudioClip customShowSound;

	[SerializeField] private bool playHideSound;
	[SerializeField] private AudioClip customHideSound;
	
	#endregion
	
	#region Private members.

	private RectTransform cachedRectTransform;
	/// <summary>
	/// Snapshot filled once in Awake; IsExistGameObject searches only this list, so objects created
	/// later are not found.
	/// </summary>
	private List<GameObject> gameObjects = new List<GameObject>();
	
	#endregion

	#region Protected properties.
	
	protected Log4Unity logger
	{
		get
		{
			if (_logger == null)
			{
				_logger = Log4Unity.GetLogger(GetType());
			}

			return _logger;
		}
	}
	
	#endregion

	#region Public properties.

	public Canvas Canvas
	{
		get { return canvas; }
	}
	
	public RectTransform RectTransform
	{
		get
		{
			if (cachedRectTransform == null)
			{
				cachedRectTransform = GetComponent<RectTransform>();
			}
			
			return cachedRectTransform;
		}
	}
	
	public RectTransform Container
	{
		// Falls back to the window's own RectTransform when no container is set or found.
		get { return container != null ? container : RectTransform; }
	}

	public bool visible
	{
		// Uses activeSelf, so a container under a disabled parent still reports visible.
		get { return container != null && container.gameObject.activeSelf; }
	}

	public int sortingOrder
	{
		get { return canvas != null ? canvas.sortingOrder : priorityLayer; }
		
		// With no canvas the value is dropped, and the getter keeps returning priorityLayer.
		set
		{
			if (canvas != null)
			{
				canvas.sortingOrder = value;
			}
		}
	}
	
	protected float containerWidth
	{
		get { return container != null ? container.rect.width : 0.0f; }
	}
	
	protected float containerHeight
	{
		get { return container != null ? container.rect.height : 0.0f; }
	}

	#endregion

	#region Unity lifecycle.
	
	private void Awake()
	{
		gameObjects = Utils.FindGameObjects(transform).ToList();

		if (container == null)
		{
			container = Utils.FindChild<RectTransform>(transform, "container");
		}

		if (container != null)
		{
			// Every window starts hidden until ShowNow activates the container.
			container.gameObject.SetActive(false);
		}
		
		if (windowAnimator == null)
		{
			windowAnimator = GetComponent<Animator>();
		}

		if (canvas == null)
		{
			canvas = GetComponent<Canvas>();
		}
		
		if (canvas != null)
		{
			var camera = UICamera.GetCamera();
			
			if (camera != null)
			{
				canvas.renderMode = RenderMode.ScreenSpaceCamera;
				canvas.worldCamera = camera;
			}
			else
			{
				canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			}
		}
	    
		// Applied after the canvas lookup so a canvas found by GetComponent also gets the layer.
		sortingOrder = priorityLayer;

		LocaleResources.onLanguageChanged += OnLanguageChanged;

		WindowsManager.AddWindow(this);
		
		// Called last so subclasses see the resolved container, canvas and animator.
		OnAwake();
	}

	private void OnDestroy()
	{
		LocaleResources.onLanguageChanged -= OnLanguageChanged;
		
		cachedRectTransform = null;

		WindowsManager.RemoveWindow(this);
	}

	private void Start()
	{
		OnStart();
	}

	private void Update()
	{
		if (visible)
		{
			OnUpdate();
		}
	}

	#endregion Unity lifecycle.

	#region Main methods.
	
	protected abstract void OnShow();
	protected abstract void OnHide();
	
	protected virtual void OnAwake() { }
	protected virtual void OnStart() { }
	protected virtual void OnUpdate() { }

	protected virtual void OnLanguageChanged() { }

	#endregion
	
	#region Protected methods.

	protected bool IsExistGameObject(GameObject go)
	{
		return gameObjects.Exists(x => x == go);
	}

	protected virtual void Preload() { }

	protected void ShowNow()
	{
		// The sound plays only when the container was inactive, so repeated ShowNow calls stay
		// silent.
		if (playShowSound && ! container.gameObject.activeSelf)
		{
			if (customShowSound != null)
			{
				OnPlayCustomAudio(customShowSound);
			}
			else
			{
				OnPlayWindowOpen();
			}
		}

		container.gameObject.SetActive(true);
		
		try
		{
			if (windowAnimator != null)
			{
				windowAnimator.SetTrigger(ANIM_WINDOW_SHOW);
			}
			
			// If the trigger or OnShow throws, OnLanguageChanged is skipped, but the container is
			// already active.
			OnShow();
			OnLanguageChanged();
		}
		catch (Exception exception)
		{
			logger.Error(exception);
		}
	}

	protected void HideNow()
	{
		try
		{
			// OnHide runs while the container is still active; a failure is logged and hiding
			// continues.
			OnHide();
		}
		catch (Exception exception)
		{
			logger.Error(exception);
		}

		if (playHideSound && container.gameObject.activeSelf)
		{
			if (customHideSound != null)
			{
				OnPlayCustomAudio(customHideSound);
			}
			else
			{
				OnPlayWindowClose();
			}
		}

		container.gameObject.SetActive(false);
	}

	protected void DestroyNow()
	{
		try
		{
			// Unlike HideNow, this plays no sound and leaves the container active; OnDestroy later
			// unregisters the window.
			OnHide();
		}
		catch (Exception exception)
		{
			logger.Error(exception);
		}

		Destroy(gameObject);
	}
	
	protected virtual void OnMouseEnter() { }
	protected virtual void OnMouseOver() { }
	protected virtual void OnMouseExit() { }
	
	protected void SetSelectedButton(Button button)
	{
		// Clearing first makes an already selected button go through deselection and selection
		// again instead of being ignored; a null button leaves nothing selected.
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
            
		if (button != null)
		{
			UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(button.gameObject);
		}
	}

	#endregion
	
	#region Callback methods
	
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

	#endregion
	
	public Vector3 GetWorldPositionFromScreenPosition(Vector2 screenPosition)
	{
		// The conversion uses this window's canvas, so results follow its render mode and camera.
		return UIUtils.GetWorldPositionFromScreenPosition(screenPosition, canvas);
	}
}
