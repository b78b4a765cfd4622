/*
 * Fills one entry in a list of gamers. A created gamer shows its id, creation date and playtime,
 * while one not yet created shows only the alternative group. The click action is registered on
 * the button in both cases.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class IntroSelectGamerWindowItem : AbstractUIItem
{
    [SerializeField]
    private GameObject existGroup;
    [SerializeField]
    private GameObject nonExistGroup;

    [SerializeField]
    private Button gamerButton;
    [SerializeField]
    private Text gamerIdLabel;
    [SerializeField]
    private Text gamerCreateDateLabel;
    [SerializeField]
    private LocalizedText gamerPlaytimeLabel;

    public void SetupGamer(Gamer gamer, Action onButtonClick)
    {
        if (gamerButton != null)
        {
            // Added whether or not the gamer exists, and not removed here, so each SetupGamer call
            // on the same item adds one more listener.
            gamerButton.onClick.AddListener(onButtonClick.Invoke);
        }

        if (gamer.gamerInfo.isCreated)
        {
            if (existGroup != null)
            {
                existGroup.SetActive(true);
            }
            if (nonExistGroup != null)
            {
                nonExistGroup.SetActive(false);
            }
            if (gamerIdLabel != null)
            {
                // Example: id 7 gives "#7".
                gamerIdLabel.text = "#" + gamer.id;
            }
            if (gamerCreateDateLabel != null)
            {
                gamerCreateDateLabel.text = gamer.gamerInfo.createDate.ToString();
            }
            if (gamerPlaytimeLabel != null)
            {
                // Playtime is appended to the localized text: a positive number of seconds is
                // formatted by TimeUtils.ToShortString, while zero or a negative value shows "
                // ---".
                double playerInGameTime = gamer.gamerInfo.playingTimeSeconds;
                if (playerInGameTime > 0)
                {
                    gamerPlaytimeLabel.AdditionalText = " " + TimeUtils.ToShortString(TimeSpan.FromSeconds(gamer.gamerInfo.playingTimeSeconds), 1, ' ');
                }
                else
                {
                    gamerPlaytimeLabel.AdditionalText = " ---";
                }
            }
        }
        else
        {
            if (existGroup != null)
            {
                existGroup.SetActive(false);
            }
            if (nonExistGroup != null)
            {
                nonExistGroup.SetActive(true);
            }
        }
    }
}
