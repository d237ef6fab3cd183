/*
 * Plain record of the book being read in interactive lessons: uuid, name, page count, focused page
 * and whether the reader returned from a game.
 */
using UnityEngine;

public class ILReadingBook
{
    public string uuid;
    public string name;

    public int totalPageNum;

    public int currentFocusPage;

    public bool isBackFromGame;

    public ILReadingBook() { }

    public ILReadingBook(string uuid, string name, int totalPageNum, int focusPage)
    {
        this.uuid = uuid;
        this.name = name;
        this.totalPageNum = totalPageNum;
        this.currentFocusPage = focusPage;
    }
}
