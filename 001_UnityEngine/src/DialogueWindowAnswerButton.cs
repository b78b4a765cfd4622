/*
 * Drives one answer button of the dialogue window: sets its localized label and its availability,
 * and registers the click action. The Button is cached in Awake, so SetupButton wires clicks only
 * once the object has been activated.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Button))]
public class DialogueWindowAnswerButton : AbstractUIItem
{
    #region Editables

    [SerializeField]
    private LocalizedText label;

    #endregion
    #region Private Vars

    private Button button;

    #endregion
    #region Public Properties

    /// <summary>
    /// Reports true when no Button was found, so callers treat such an item as clickable.
    /// </summary>
    public bool interactable
    {
        get { return button != null ? button.interactable : true; }
    }

    #endregion
    #region Unity Events

    protected override void Awake()
    {
        base.Awake();
        button = GetComponent<Button>();
    }

    #endregion
    #region Public Methods

    public void SetupButton(PhraseAnswer answer, Action onClick)
    {
        SetupButton(answer.textLocaleKey, answer.isAvailable, onClick);
    }
    public void SetupButton(string localeKey, bool isAvailable, Action onClick)
    {
        if (label != null)
        {
            label.LocaleKey = localeKey;
        }

        if (button != null)
        {
            button.interactable = isAvailable;
            // Listeners are added, not replaced; the given action is registered before
            // OnPlayButtonClick.
            button.onClick.AddListener(onClick.Invoke);
            button.onClick.AddListener(OnPlayButtonClick);
        }
    }

    #endregion
}
