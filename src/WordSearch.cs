using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class characterCell
{ 
    public Text label;
    public string character;
    public int x;
    public int y;
}
public class wordData
{
    public string word;
    public bool found = false;
    /// <summary>
    /// Positions stay 0, and found stays false, until assigned.
    /// </summary>
    public int startPosition = 0;
    public int endPosition = 0;
    public GameObject labelCheckmark;
}

/// <summary>
/// Builds a puzzle's letter grid with its words hidden in straight lines, and marks a word found
/// when a line is drawn from its first to its last letter.
/// </summary>
public class WordSearch : MonoBehaviour
{
    public category currentCategory;
    public int currentPuzzle;
    /// <summary>
    /// A cell with its Text label as first child; each cell is named by its index, y * size + x.
    /// </summary>
    public GameObject cellPrefab;
    public RectTransform grid;
    /// <summary>
    /// A Text showing the word, with its checkmark as first child.
    /// </summary>
    public GameObject wordPrefab;
    public Transform wordList;
    public float width = 60;
    public Color lastColor;
    public List<characterCell> characters = new List<characterCell>();
    private List<wordData> words = new List<wordData>();
    private const string letters = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";

    void Start()
    {
        wordPuzzle puzzle = currentCategory.wordPuzzles[currentPuzzle];
        int size = puzzle.size;
        string[] cells = new string[size * size];
        // A puzzle without its own words takes numberOfWords words of the category's list.
        List<string> list = puzzle.words;
        if (list == null || list.Count == 0)
        {
            list = new List<string>();
            List<string> candidates = new List<string>(currentCategory.words.text.Split(new[] { '\n', '\r', ',' }, System.StringSplitOptions.RemoveEmptyEntries));
            while (list.Count < puzzle.numberOfWords && candidates.Count > 0)
            {
                int pick = Random.Range(0, candidates.Count);
                if (candidates[pick].Trim().Length <= size)
                {
                    list.Add(candidates[pick].Trim());
                }
                candidates.RemoveAt(pick);
            }
        }
        foreach (string word in list)
        {
            PlaceWord(word.ToUpper(), size, cells);
        }

        for (int i = 0; i < cells.Length; i++)
        {
            string character = cells[i] ?? letters[Random.Range(0, letters.Length)].ToString();
            int x = i % size;
            int y = i / size;
            GameObject cell = Instantiate(cellPrefab, grid);
            cell.name = i.ToString();
            cell.GetComponent<RectTransform>().anchoredPosition = new Vector2((x - (size - 1) / 2f) * width, ((size - 1) / 2f - y) * width);
            Text label = cell.transform.GetChild(0).GetComponent<Text>();
            label.text = character;
            characters.Add(new characterCell { label = label, character = character, x = x, y = y });
        }

        foreach (wordData data in words)
        {
            GameObject item = Instantiate(wordPrefab, wordList);
            item.GetComponent<Text>().text = data.word;
            data.labelCheckmark = item.transform.GetChild(0).gameObject;
            data.labelCheckmark.SetActive(false);
        }
    }

    /// <summary>
    /// Tries random straight lines, in any of the eight directions, until the word fits over empty
    /// cells or cells holding the same letter; a word that finds no place is left out.
    /// </summary>
    void PlaceWord(string word, int size, string[] cells)
    {
        for (int attempt = 0; attempt < 200 && word.Length <= size; attempt++)
        {
            int dx = Random.Range(-1, 2);
            int dy = Random.Range(-1, 2);
            if (dx == 0 && dy == 0)
            {
                continue;
            }
            int x = Random.Range(0, size);
            int y = Random.Range(0, size);
            int endX = x + dx * (word.Length - 1);
            int endY = y + dy * (word.Length - 1);
            if (endX < 0 || endX >= size || endY < 0 || endY >= size)
            {
                continue;
            }
            bool fits = true;
            for (int i = 0; i < word.Length && fits; i++)
            {
                string cell = cells[(y + dy * i) * size + x + dx * i];
                fits = cell == null || cell == word[i].ToString();
            }
            if (!fits)
            {
                continue;
            }
            for (int i = 0; i < word.Length; i++)
            {
                cells[(y + dy * i) * size + x + dx * i] = word[i].ToString();
            }
            words.Add(new wordData { word = word, startPosition = y * size + x, endPosition = endY * size + endX });
            return;
        }
    }

    /// <summary>
    /// A line from a word's first to its last letter, in either order, marks it found; remove
    /// unmarks it. A line that is no word changes nothing.
    /// </summary>
    public void drewNewLine(int start, int end, bool remove, Vector2 position)
    {
        foreach (wordData data in words)
        {
            if (data.startPosition == start && data.endPosition == end || data.startPosition == end && data.endPosition == start)
            {
                data.found = !remove;
                data.labelCheckmark.SetActive(!remove);
                return;
            }
        }
    }
}
