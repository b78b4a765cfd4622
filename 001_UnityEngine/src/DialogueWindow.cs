/*
 * Shows a dialogue tree as a chat window with one speaker on the left and one on the right, typing
 * each phrase letter by letter and offering its answers as buttons. Callers use the static
 * ShowWindow, HideWindow and DestroyWindow, which go through a lazily loaded single instance.
 * ShowWindow stores the dialogue before showing because OnShow reads it. OnShow sets the starting
 * icons and starts the first phrase, and each answer button either starts its next phrase or hides
 * the window. Only one phrase coroutine runs at a time; it is kept in coroutine so that a new
 * phrase or OnHide can stop the one in progress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A window that is used to chat with characters.
/// </summary>
public class DialogueWindow : BaseWindow
{
    #region Editables

    [SerializeField]
    private GameObject leftGroup;
    [SerializeField]
    private LocalizedText leftLabel;
    [SerializeField]
    private Image leftIcon;
    [SerializeField]
    private Animator leftAnim;
    [SerializeField]
    private GameObject rightGroup;
    [SerializeField]
    private LocalizedText rightLabel;
    [SerializeField]
    private Image rightIcon;
    [SerializeField]
    private Animator rightAnim;

    /// <summary>
    /// Put on the non-speaking side at start when both initial speakers share one icon, so the same
    /// portrait does not appear on both sides.
    /// </summary>
    [SerializeField]
    private Sprite emptySprite;

    /// <summary>
    /// Passed to SetupScript of every answer button created for a phrase.
    /// </summary>
    [SerializeField]
    private RectTransform phraseLayout;
    [SerializeField]
    private Text phraseLabel;
    /// <summary>
    /// Seconds waited after each typed character.
    /// </summary>
    [SerializeField]
    private float textSpeed = 0.05f;
    /// <summary>
    /// Characters at indices 0 through this value are always typed; from the next one on, any key
    /// press shows the rest of the phrase at once. With 10, the first 11 characters cannot be
    /// skipped.
    /// </summary>
    [SerializeField]
    private uint textLettersToSkip = 10;
    /// <summary>
    /// Kept inactive from OnAwake on; each phrase clones it once per answer.
    /// </summary>
    [SerializeField]
    private DialogueWindowAnswerButton answerButtonTemplate;

    #endregion
    #region Private Vars

    /// <summary>
    /// Set by ShowWindow before showing and read by OnShow; HideWindow sets it back to null after
    /// hiding.
    /// </summary>
    private Dialogue dialogue;
    /// <summary>
    /// Buttons of the current phrase, cleared through UIUtils.Clear when a new phrase starts and
    /// when the window hides.
    /// </summary>
    private readonly List<DialogueWindowAnswerButton> answerButtonsList = new List<DialogueWindowAnswerButton>();
    /// <summary>
    /// Handle of the running typing coroutine, or null, so CancelPhrase can stop it.
    /// </summary>
    private Coroutine coroutine;

    private static DialogueWindow _instance = null;
    /// <summary>
    /// Set true by the first access to instance even when loading gives null, so loading happens at
    /// most once until DestroyWindow resets it.
    /// </summary>
    private static bool initialized = false;

    private static readonly int ANIM_ICON_SHOW = Animator.StringToHash("Icon_Show");
    private static readonly int ANIM_ICON_HIDE = Animator.StringToHash("Icon_Hide");

    /// <summary>
    /// This enum mask is a mask of states that inform how speakers changed their states.
    /// <para>We need this mask to correctly execute some animations.</para>
    /// </summary>
    private enum ESpeakerAnimationMask : byte
    {
        /// <summary>
        /// Each flag has its own bit so changes of both sides combine in one value. Per side, SHOW
        /// and HIDE never occur together: HIDE is set only for the side that is not speaking and
        /// SHOW only for the speaking side.
        /// </summary>
        LEFT_SHOW = 1 << 0,
        LEFT_HIDE = 1 << 1,
        RIGHT_SHOW = 1 << 2,
        RIGHT_HIDE = 1 << 3
    }

    #endregion
    #region Public Static Properties

    /// <summary>
    /// Loads the window through WindowsManager on first use; afterwards returns the cached object.
    /// </summary>
    private static DialogueWindow instance
    {
        get
        {
            if (_instance == null && !initialized)
            {
                _instance = WindowsManager.LoadAndGet<DialogueWindow>();
                initialized = true;
            }
            return _instance;
        }
    }
    public static bool IsInitialized
    {
        get { return initialized; }
    }
    /// <summary>
    /// Checks initialized first, so asking before any window exists does not load one.
    /// </summary>
    public static bool IsVisible
    {
        get { return initialized && _instance.visible; }
    }

    #endregion
    #region Unity Events

    protected override void OnAwake()
    {
        base.OnAwake();
        // Hides the template so it never shows as a button itself; its clones start inactive too
        // and are activated one by one in ShowPhraseCoroutine.
        if (answerButtonTemplate != null)
        {
            answerButtonTemplate.gameObject.SetActive(false);
        }
    }

    #endregion
    #region Public Static Methods

    public static void ShowWindow(Dialogue dialogue)
    {
        instance.dialogue = dialogue;
        instance.ShowNow();
    }
    public static void HideWindow()
    {
        instance.HideNow();
        instance.dialogue = null;
    }
    public static void DestroyWindow()
    {
        if (initialized)
        {
            // Clearing initialized first does not cause a reload, since instance still returns the
            // non-null cached object; after _instance is cleared, the next access loads a fresh
            // window.
            initialized = false;

            instance.DestroyNow();
            _instance = null;
        }
    }

    #endregion
    #region Protected Methods

    protected override void OnShow()
    {
        Phrase startPhrase = dialogue.startPhrase;
        // Sprites are nulled here and set again by ShowInitialSprites, so the first phrase
        // compares its speaker icon against the initial icons; if they match, that side gets no
        // show trigger from an icon change.
        ClearPhrase();

        ShowInitialSprites(dialogue);
        ShowPhrase(startPhrase);
    }
    protected override void OnHide()
    {
        // Also stops the typing coroutine so it cannot keep appending to the cleared label or add
        // answer buttons after hiding.
        ClearPhrase();
        CancelPhrase();
        UIUtils.Clear(answerButtonsList);

        GlobalTutorialController.Triggers.Invoke(ECustomTriggerType.DIALOGUE_WINDOW_HIDE);
    }

    #endregion
    #region Private Methods

    private void ClearPhrase()
    {
        if (leftIcon != null)
        {
            leftIcon.sprite = null;
        }
        if (rightIcon != null)
        {
            rightIcon.sprite = null;
        }
        if (phraseLabel != null)
        {
            phraseLabel.text = string.Empty;
        }
    }
    private void CancelPhrase()
    {
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
            coroutine = null;
        }
    }

    /// <summary>
    /// The side of the start phrase gets its initial speaker's icon; the other side gets its own
    /// initial speaker's icon, or emptySprite when both icons are equal. Example: start phrase on
    /// the right, both initial speakers with icon A: right shows A, left shows emptySprite.
    /// </summary>
    private void ShowInitialSprites(Dialogue dialogue)
    {
        if (dialogue == null)
        {
            return;
        }

        Image initialImage;
        PhraseSpeaker initialSpeaker;
        Image secondImage;
        PhraseSpeaker secondSpeaker;
        if (dialogue.startPhrase.speakerSideAtRight)
        {
            initialImage = rightIcon;
            initialSpeaker = dialogue.initialRightSpeaker;
            secondImage = leftIcon;
            secondSpeaker = dialogue.initialLeftSpeaker;
        }
        else
        {
            initialImage = leftIcon;
            initialSpeaker = dialogue.initialLeftSpeaker;
            secondImage = rightIcon;
            secondSpeaker = dialogue.initialRightSpeaker;
        }

        if (initialImage != null)
        {
            initialImage.sprite = initialSpeaker.icon;
        }
        if (secondImage != null)
        {
            secondImage.sprite = initialSpeaker.icon == secondSpeaker.icon ? emptySprite : secondSpeaker.icon;
        }
    }
    /// <summary>
    /// Stops any phrase still typing before starting the next, so two coroutines never write to the
    /// label at once.
    /// </summary>
    private void ShowPhrase(Phrase phrase)
    {
        CancelPhrase();
        coroutine = StartCoroutine(ShowPhraseCoroutine(phrase));
    }
    private IEnumerator ShowPhraseCoroutine(Phrase phrase)
    {
        // Old answer buttons are removed first, including when the phrase is null and the window
        // hides.
        UIUtils.Clear(answerButtonsList);

        if (phrase != null)
        {
            // Collects which side groups appear or disappear and which speaker icon changes, to
            // pick animator triggers below. Example: previous phrase on the left, new one on the
            // right: the left group was active, giving LEFT_HIDE; the right group was inactive,
            // giving RIGHT_SHOW.
            ESpeakerAnimationMask changedSideMask = 0;

            if (leftGroup != null)
            {
                bool showLeftSide = !phrase.speakerSideAtRight;
                if (leftGroup.activeSelf != showLeftSide)
                {
                    if (showLeftSide)
                    {
                        changedSideMask |= ESpeakerAnimationMask.LEFT_SHOW;
                    }
                    else
                    {
                        changedSideMask |= ESpeakerAnimationMask.LEFT_HIDE;
                    }
                }
                leftGroup.SetActive(showLeftSide);
            }
            if (leftIcon != null)
            {
                // The speaking side's icon is fully opaque, the other one half transparent.
                float leftIconAlpha = !phrase.speakerSideAtRight ? 1f : 0.5f;
                Utils.ChangeAlpha(leftIcon, leftIconAlpha);
            }

            if (rightGroup != null)
            {
                bool showRightSide = phrase.speakerSideAtRight;
                if (rightGroup.activeSelf != showRightSide)
                {
                    if (showRightSide)
                    {
                        changedSideMask |= ESpeakerAnimationMask.RIGHT_SHOW;
                    }
                    else
                    {
                        changedSideMask |= ESpeakerAnimationMask.RIGHT_HIDE;
                    }
                }
                rightGroup.SetActive(showRightSide);
            }
            if (rightIcon != null)
            {
                float rightIconAlpha = phrase.speakerSideAtRight ? 1f : 0.5f;
                Utils.ChangeAlpha(rightIcon, rightIconAlpha);
            }

            if (!phrase.speakerSideAtRight)
            {
                if (leftLabel != null)
                {
                    leftLabel.LocaleKey = phrase.speaker.localeKey;
                }
                if (leftIcon != null)
                {
                    // A new speaker on the same side also plays the show animation, even though
                    // its group stays active.
                    bool updateIcon = leftIcon.sprite != phrase.speaker.icon;
                    if (updateIcon)
                    {
                        changedSideMask |= ESpeakerAnimationMask.LEFT_SHOW;
                    }
                    leftIcon.sprite = phrase.speaker.icon;
                }
            }
            else
            {
                if (rightLabel != null)
                {
                    rightLabel.LocaleKey = phrase.speaker.localeKey;
                }
                if (rightIcon != null)
                {
                    bool updateIcon = rightIcon.sprite != phrase.speaker.icon;
                    if (updateIcon)
                    {
                        changedSideMask |= ESpeakerAnimationMask.RIGHT_SHOW;
                    }
                    rightIcon.sprite = phrase.speaker.icon;
                }
            }

            // Both triggers are reset before one is set, so a trigger left from an earlier phrase
            // does not fire; through the else branch SHOW wins over HIDE.
            if (changedSideMask != 0)
            {
                if (leftAnim != null)
                {
                    leftAnim.ResetTrigger(ANIM_ICON_SHOW);
                    leftAnim.ResetTrigger(ANIM_ICON_HIDE);
                    if ((changedSideMask & ESpeakerAnimationMask.LEFT_SHOW) != 0)
                    {
                        leftAnim.SetTrigger(ANIM_ICON_SHOW);
                    }
                    else if ((changedSideMask & ESpeakerAnimationMask.LEFT_HIDE) != 0)
                    {
                        leftAnim.SetTrigger(ANIM_ICON_HIDE);
                    }
                }
                if (rightAnim != null)
                {
                    rightAnim.ResetTrigger(ANIM_ICON_SHOW);
                    rightAnim.ResetTrigger(ANIM_ICON_HIDE);
                    if ((changedSideMask & ESpeakerAnimationMask.RIGHT_SHOW) != 0)
                    {
                        rightAnim.SetTrigger(ANIM_ICON_SHOW);
                    }
                    else if ((changedSideMask & ESpeakerAnimationMask.RIGHT_HIDE) != 0)
                    {
                        rightAnim.SetTrigger(ANIM_ICON_HIDE);
                    }
                }
            }

            if (phraseLabel != null)
            {
                phraseLabel.text = string.Empty;

                string localizedText = LocaleResources.GetStringByName(phrase.phraseLocaleKey);
                // Appends one character per textSpeed seconds; after a skip or the last character,
                // the whole localized text is assigned so the phrase always ends complete.
                for (int i = 0; i < localizedText.Length; i++)
                {
                    if (i > textLettersToSkip && UniversalInput.anyKeyDown)
                    {
                        break;
                    }

                    phraseLabel.text += localizedText[i];
                    yield return new WaitForSeconds(textSpeed);
                }
                phraseLabel.text = localizedText;
            }

            if (answerButtonTemplate != null)
            {
                for (int i = 0; i < phrase.answers.Count; i++)
                {
                    PhraseAnswer answer = phrase.answers[i];

                    // Activated before SetupButton so the clone's Awake runs and caches its
                    // Button; while it is inactive, as cloned from the template, that field is
                    // still null and SetupButton would add no listener.
                    DialogueWindowAnswerButton buttonScript = Instantiate(answerButtonTemplate);
                    buttonScript.gameObject.SetActive(true);
                    buttonScript.SetupScript(phraseLayout);
                    // answer is declared inside the loop, so each lambda captures its own answer.
                    // With a next phrase, the callback runs before that phrase starts; without
                    // one, the window hides first and the callback runs after.
                    buttonScript.SetupButton(answer, () =>
                    {
                        if (answer.next != null)
                        {
                            if (answer.callback != null)
                            {
                                answer.callback();
                            }
                            ShowPhrase(answer.next);
                        }
                        else
                        {
                            HideNow();
                            if (answer.callback != null)
                            {
                                answer.callback();
                            }
                        }
                    });

                    answerButtonsList.Add(buttonScript);
                }

                // Moves the mouse cursor to the left-middle of the first interactable answer,
                // offset by (60, 0); if none is interactable the cursor stays where it is.
                for (int i = 0; i < answerButtonsList.Count; i++)
                {
                    DialogueWindowAnswerButton item = answerButtonsList[i];

                    if (item.interactable)
                    {
                        UniversalInput.SetMousePosition(item.rectTransform, canvas, EAnchor.LEFT_MIDDLE, new Vector2(60f, 0f));
                        break;
                    }
                }
            }
        }
        else
        {
            // A null phrase, such as the next phrase of an answer, hides the window.
            HideNow();
        }
    }

    #endregion
}
