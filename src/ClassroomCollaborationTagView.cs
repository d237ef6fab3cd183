/*
 * Sets a tag's base sprite, either the system sprite or the one for the player's team, and sets
 * its text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ClassroomCollaborationTagView : MonoBehaviour
{
    public Image baseImage;
    public Text tagText;

    public Sprite[] teamBaseSprites;
    public Sprite systemBaseSprite;

    public void Init(bool isSystemTag, int playerTeam, string tagString)
    {
        if(isSystemTag)
        {
            this.baseImage.sprite = this.systemBaseSprite;
        }
        else
        {   
            int index = playerTeam;

            // Out-of-range teams use sprite 0; for example, team 5 with 4 team sprites gets sprite
            // 0.
            if(index >= this.teamBaseSprites.Length || index < 0)
            {
                index = 0;
            }
            this.baseImage.sprite = this.teamBaseSprites[index];
        }

        this.tagText.text = tagString;
    }
}
