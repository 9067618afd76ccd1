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
