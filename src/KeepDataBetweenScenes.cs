/*
 * Keeps a handful of values alive across scene loads, such as the last screenshot texture, a
 * memory-game play counter and several panel flags, all reached through the static Instance. Awake
 * makes the first copy the shared one, and other scenes read and write its values through the
 * paired getters and setters.
 */
using UnityEngine;

public class KeepDataBetweenScenes : MonoBehaviour
{
    private string memoryGameSize = "small";
    private Texture2D tex;
    private int memoryGamePlays;
    private bool selfiePanel;
    private bool onSharePanel;
    private bool mhPlantInfoShown;

    public static KeepDataBetweenScenes Instance;

    public void SetMHPlantInfoShown(bool b)
    {
        mhPlantInfoShown = b;
    }
    public bool GetMHPlantInfoShown()
    {
        return mhPlantInfoShown;
    }
    public bool GetSelfiePanel()
    {
        return selfiePanel;
    }
    public void SetSelfiePanel(bool b)
    {
        selfiePanel = b;
    }
    public bool GetSharePanel()
    {
        return onSharePanel;
    }
    public void SetSharePanel(bool b)
    {
        onSharePanel = b;
    }
    public int GetMemoryGamePlays()
    {
        return memoryGamePlays;
    }
    /// <summary>
    /// The count only grows through this method and returns to zero only through
    /// ResetMemoryGamePlay.
    /// </summary>
    public void AddMemoryGamePlay()
    {
        memoryGamePlays += 1;
    }
    public void ResetMemoryGamePlay()
    {
        memoryGamePlays = 0;
    }
    public Texture2D GetLastScreenshot()
    {
        Debug.Log("GetLastScreenshot");
        Debug.Log(tex);
        return tex;
    }

    public void SetLastScreenshot(Texture2D texture)
    {
        tex = texture;
        Debug.Log("SetLastScreenshot");
        Debug.Log(texture);
    }

    /// <summary>
    /// The first copy to wake claims Instance, and any later copy destroys its own GameObject, so
    /// callers using Instance always reach the first object's values.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Debug.Log("KeepData new instance");
        }
        else if (Instance != this)
        {
            Debug.Log("KeepData tried to create a new instance, destroyed");
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject.transform);
    }
}
