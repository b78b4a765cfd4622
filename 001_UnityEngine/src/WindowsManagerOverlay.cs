/*
 * Shows a pulsing save indicator while the game saves. It subscribes to GamerController's save
 * events, activates the canvas group when a save starts and hides it when the save finishes, while
 * Update fades its alpha in and out over the planned save duration.
 */
using UnityEngine;

public class WindowsManagerOverlay : MonoBehaviour
{
    [SerializeField]
    private CanvasGroup saveFakeButtonCanvasGroup = null;

    private float curSaveFakeButtonTime = 0f;
    private float plannedSaveFakeButtonDuration = 0f;

    private void Awake()
    {
        // Starts hidden, before any save event arrives.
        this.OnSaveFinished();

        GamerController.onSaveStarted += this.OnSaveStarted;
        GamerController.onSaveFinished += this.OnSaveFinished;
    }

    private void OnDestroy()
    {
        GamerController.onSaveStarted -= this.OnSaveStarted;
        GamerController.onSaveFinished -= this.OnSaveFinished;
    }

    private void OnSaveStarted(float plannedDuration)
    {
        if (this.saveFakeButtonCanvasGroup != null) {
            this.saveFakeButtonCanvasGroup.gameObject.SetActive(true);
            this.saveFakeButtonCanvasGroup.alpha = 0f;
        }

        this.curSaveFakeButtonTime = 0f;
        this.plannedSaveFakeButtonDuration = plannedDuration;
    }

    private void OnSaveFinished()
    {
        if (this.saveFakeButtonCanvasGroup != null) {
            this.saveFakeButtonCanvasGroup.gameObject.SetActive(false);
            this.saveFakeButtonCanvasGroup.alpha = 0f;
        }

        this.curSaveFakeButtonTime = 0f;
    }

    private void Update()
    {
        if (this.saveFakeButtonCanvasGroup != null && this.saveFakeButtonCanvasGroup.gameObject.activeSelf) {
            var durationPerHalf = this.plannedSaveFakeButtonDuration * 0.5f;

            // PingPong rises from 0 to half the duration and back, so alpha cycles 0 to 1 to 0
            // once per planned duration and is then halved to peak at 0.5. For example, with 2 s
            // planned, the peak comes at 1 s.
            var alpha = Mathf.PingPong(this.curSaveFakeButtonTime, durationPerHalf) / durationPerHalf;
            this.saveFakeButtonCanvasGroup.alpha = alpha * 0.5f;

            this.curSaveFakeButtonTime += Time.deltaTime;
        }
    }
}
