/*
 * Serializable settings: a category's word list asset and puzzles, each with grid size, fixed
 * words and word count.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class category
{
    public string name;
    public TextAsset words;
    public List<wordPuzzle> wordPuzzles;
}

[System.Serializable]
public class wordPuzzle
{
    public int size;
    public List<string> words;
    public int numberOfWords;
}
