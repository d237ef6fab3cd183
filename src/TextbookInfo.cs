/*
 * Holds a textbook's identifiers, name, chapter, page count and checksum, plus references to the
 * UI elements that show its cover, name and type.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextbookInfo : MonoBehaviour
{
    public int bookId;
    public string uuid;
    public int chapterId;
    public string bookName;
    public int totalPageNo;

    public string checksum;

    public Image bookCoverImage;
    public Text bookNameText;
    public Text textbookTypeText;
    public GameObject bookNameObject;

    void Start()
    {
    }

    //For Selection Panel
    public void OnBookClick()
    {
    }
}
