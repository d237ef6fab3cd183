/*
 * Shows one player's status slot: a ready marker, name, avatar and a disconnected overlay, filled
 * in by SetPlayerValues and toggled by the disconnect and reconnect calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class InGamePlayerStatus : MonoBehaviour
{
    public GameObject readyCase;
    public Image readyCaseImage;
    public Image avatarImage;
    public Text playerName;

    public int playerId;
    public int playerNumber;

    public GameObject disconnectedImage;

    public void SetPlayerValues(bool isReady, string _playerName, Sprite _readyCaseImage, Sprite _avatarImage, int playerId)
    {
        readyCase.SetActive(isReady);
        playerName.text = _playerName;
        readyCaseImage.sprite = _readyCaseImage;
        avatarImage.sprite = _avatarImage;

        // The parameter shadows the field, so this. is needed to store it; playerNumber is not set
        // here.
        this.playerId = playerId;
    }

    public void SetDisconnect()
    {
        disconnectedImage.SetActive(true);
    }

    public void SetReconnect()
    {
        disconnectedImage.SetActive(false);
    }
}
