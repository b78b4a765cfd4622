/*
 * Shows quest-status icons over one NPC in the church on a HUD canvas. SetupNPC stores the NPC and
 * canvas, applies the NPC's current quest info, then subscribes to its changes. LateUpdate moves
 * the item to the NPC every frame, and OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChurchHUDWindowNPCItem : AbstractUIItem
{
	[SerializeField] private Image questWaitingIcon;
	[SerializeField] private Image questProgressIcon;

	public NPCInChurch npcInChurch { get; private set; }
	public Canvas canvas { get; private set; }

	public void SetupNPC(NPCInChurch npcInChurch, Canvas canvas)
	{
		this.npcInChurch = npcInChurch;
		this.canvas      = canvas;

		// Applying the current info first sets the icons correctly before any change event
		// arrives.
		OnNPCQuestChanged(this.npcInChurch.GetQuestsInfo());
		this.npcInChurch.onQuestChanged += OnNPCQuestChanged;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		if (npcInChurch != null)
		{
			// Unsubscribing keeps the NPC's event from calling back into this destroyed item.
			npcInChurch.onQuestChanged -= OnNPCQuestChanged;
			npcInChurch = null;
		}

		canvas = null;
	}

	public void LateUpdate()
	{
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		Vector3 position;

		if (GetSocketWorldPosition(npcInChurch, out position))
		{
			ScreenHelper.SetUIPosition(rectTransform, canvas, position, Vector2.zero);
		}
	}

	/// <summary>
	/// Tries the banter socket, then the info socket, then the NPC's own position. It returns false
	/// only when no NPC is set, so the item stays put before SetupNPC.
	/// </summary>
	private bool GetSocketWorldPosition(NPCInChurch npcInChurch, out Vector3 position)
	{
		if (npcInChurch != null)
		{
			if (npcInChurch.GetSocketWorldPosition(Constants.Sockets.BANTER_SOCKET, out position))
			{
				return true;
			}

			if (npcInChurch.GetSocketWorldPosition(Constants.Sockets.INFO_SOCKET, out position))
			{
				return true;
			}

			position = npcInChurch.transform.position;
			return true;
		}

		position = Vector3.zero;
		return false;
	}

	private void OnNPCQuestChanged(NPCInChurchQuestsInfo questsInfo)
	{
		// Only the summary status counts: SPAWNED shows the waiting icon, IN_PROGRESS shows the
		// progress icon, and any other status hides both.
		EQuestInfoStatus questInfoStatus = questsInfo.summaryStatus;

		if (questWaitingIcon != null)
		{
			questWaitingIcon.gameObject.SetActive(questInfoStatus == EQuestInfoStatus.SPAWNED);
		}

		if (questProgressIcon != null)
		{
			questProgressIcon.gameObject.SetActive(questInfoStatus == EQuestInfoStatus.IN_PROGRESS);
		}
	}
}
