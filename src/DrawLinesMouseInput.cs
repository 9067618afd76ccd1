/*
 * Lets the player drag with the left mouse button from one grid letter to another, stretching a
 * line image between the two cells, and on release reports the pair of cell indices to WordSearch.
 * Press, hold and release are handled in that order across frames, and they share the start cell,
 * end cell and current line. Kept lines are stacked so undo can remove the newest and unmark its
 * word.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrawLinesMouseInput : MonoBehaviour
{

    public GameObject line;
    private WordSearch wordSearch;
    private characterCell startCharacterCell;
    private characterCell endCharacterCell;
    private RectTransform currentLine;
    public float lineWidth;
    public bool lineWithCellWidth;
    /// <summary>
    /// Extra length, in cell widths, added beyond the distance between the two cell centres.
    /// </summary>
    public float lineEndLength;
    public float lineTransparency;
    private bool drawing;
    public bool randomColors;
    /// <summary>
    /// Kept lines, newest last, each named "start-end" by cell index so undo can recover the pair.
    /// </summary>
    private List<GameObject> lines = new List<GameObject>();


    private void Start()
    {
        wordSearch = FindObjectOfType<WordSearch>();
    }

    void Update()
    {

        if (Input.GetMouseButtonDown(0))
        {
            startCharacterCell = closestCharacter();
            // The previous drag's end cell must not stand for this one's.
            endCharacterCell = null;
            // A press away from every cell starts no line and leaves drawing false, so holding
            // does nothing.
            if (startCharacterCell != null)
            {
                GameObject lineGameObject = Instantiate(line);
                currentLine = lineGameObject.GetComponent<RectTransform>();
                currentLine.gameObject.transform.SetParent(transform, false);
                if (randomColors)
                {
                    Color color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), lineTransparency);
                    currentLine.gameObject.GetComponent<Image>().color = color;
                    wordSearch.lastColor = color;
                }
                drawing = true;
            }

        }
        else if (Input.GetMouseButton(0) && drawing)
        {
            endCharacterCell = closestCharacter();
            // Away from every cell the line keeps its last shape, but the end cell is null.
            if (endCharacterCell != null)
            {
                Vector2 startPosition = startCharacterCell.label.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                Vector2 endPosition = endCharacterCell.label.transform.parent.GetComponent<RectTransform>().anchoredPosition;
                float distance = Vector2.Distance(startPosition, endPosition);
                if (!lineWithCellWidth)
                {
                    // Example: cells two apart at width 60 are 120 apart; with lineEndLength 1 the
                    // line is 180 long and, centred on the midpoint, reaches 30 past each cell
                    // centre.
                    currentLine.sizeDelta = new Vector2(distance + (wordSearch.width * lineEndLength), lineWidth);
                }
                else
                {
                    currentLine.sizeDelta = new Vector2(distance + (wordSearch.width * lineEndLength), wordSearch.width);
                }
                currentLine.anchoredPosition = new Vector2((startPosition.x + endPosition.x) / 2, (startPosition.y + endPosition.y) / 2);
                //dy/dx
                Vector2 dif = endPosition - startPosition;

                // The line lies along its local x axis, so turning it to the start-to-end angle
                // lays it over both cells.
                currentLine.localEulerAngles = new Vector3(currentLine.localEulerAngles.x, currentLine.localEulerAngles.y, Mathf.Atan2(dif.y, dif.x) * Mathf.Rad2Deg);
            }
        }
        else if (Input.GetMouseButtonUp(0))
        {

            drawing = false;
            // Releasing away from every cell, or on the start cell, discards the line without
            // telling WordSearch.
            if (startCharacterCell != null && endCharacterCell != null && startCharacterCell != endCharacterCell)
            {

                // Cell objects are named by index, so the names give the positions WordSearch
                // compares with each word's ends.
                int name1 = int.Parse(startCharacterCell.label.gameObject.transform.parent.name);
                int name2 = int.Parse(endCharacterCell.label.gameObject.transform.parent.name);
                wordSearch.drewNewLine(name1, name2, false, endCharacterCell.label.transform.parent.GetComponent<RectTransform>().anchoredPosition);
                currentLine.gameObject.name = name1 + "-" + name2;
                lines.Add(currentLine.gameObject);
            }
            else
            {
                if (currentLine != null)
                {
                    Destroy(currentLine.gameObject);
                }
            }
            currentLine = null;

        }

    }
    /// <summary>
    /// Returns the cell whose label is nearest the mouse, or null when even that one is more than
    /// half a cell width away; the mouse's screen position is compared directly with the labels'
    /// transform positions.
    /// </summary>
    characterCell closestCharacter()
    {
        float closestDistance = Mathf.Infinity;
        characterCell closestCharacter = null;
        for (int i = 0; i < wordSearch.characters.Count; i++)
        {
            if (Vector3.Distance(Input.mousePosition, wordSearch.characters[i].label.transform.position) < closestDistance)
            {
                closestDistance = Vector3.Distance(Input.mousePosition, wordSearch.characters[i].label.transform.position);
                closestCharacter = wordSearch.characters[i];
            }
        }
        if (closestDistance > wordSearch.width / 2)
        {
            return null;
        } else
        {
            return closestCharacter;
        }
    }

    public void undo()
    {
        if( lines.Count == 0)
        {
            return;
        }
        GameObject gameObjectToDestroy = lines[lines.Count - 1];
        lines.RemoveAt(lines.Count - 1);
        string name = gameObjectToDestroy.gameObject.name;
        var splitter = name.IndexOf("-");
        // The length expression reduces to splitter, so for the name "12-34" the first index is 12
        // and the second 34.
        int firstPos = int.Parse(name.Substring(0, name.Length - (name.Length - splitter)));
        int secondPos = int.Parse(name.Substring(splitter + 1));
        wordSearch.drewNewLine(firstPos, secondPos, true, new Vector2());
        Destroy(gameObjectToDestroy);
    
    }
}
