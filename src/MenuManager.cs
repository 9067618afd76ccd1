/*
 * Drives the start menu. Three panels (menu, social and theme) are swapped by ActivarPanel, which
 * also restyles the shared left button and shows or hides the right button and back image
 * according to the incoming panel's name. Awake reads the LastScene pref, so returning from the
 * main scene opens straight on the theme panel. CheckEvent takes a theme name, writes the Tema,
 * LastScene and MODE prefs, logs an analytics event, and loads the theme's scene through
 * ChangeScene. ChangeScene holds activation until loading reaches 0.9 and then waits one second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour {

    [SerializeField]
    private Button _leftButton;
    [SerializeField]
    private Button _rightButton;
    [SerializeField]
    private Button _empezar;

    [SerializeField]
    private GameObject _navidad;
    [SerializeField]
    private GameObject _halloween;
    [SerializeField]
    private GameObject _colorear;
    [SerializeField]
    private GameObject _artmania;
    [SerializeField]
    private GameObject _minihuerto;
    [SerializeField]
    private GameObject _explorador;

    [SerializeField]
    private GameObject _menuPanel;
    [SerializeField]
    private GameObject _redesPanel;
    [SerializeField]
    private GameObject _temaPanel;
    [SerializeField]
    private GameObject _backImagen;
    /// <summary>
    /// Index 0 is the left-button sprite for the social and theme panels, and index 1 is the one
    /// for the menu panel. At least two entries are needed.
    /// </summary>
    public Sprite[] _buttons;
    private DateTime localTime;
    /// <summary>
    /// When true, Start opens the theme panel. Awake sets it from LastScene, and CheckEvent also
    /// sets it.
    /// </summary>
    private bool mostrado;

    public GoogleAnalyticsV4 googleAnalytics;

    void Awake()
    {
        var lastScene = PlayerPrefs.GetString("LastScene");
        // Exact string match against the scene name that the main scene stores. A missing key
        // returns the default, which does not match, so a first launch shows the menu panel.
        if (lastScene == "04 - Main") mostrado = true;
        else mostrado = false;
    }
    // Use this for initialization
    void Start () {
        // Runs before the listeners are added, so the button styling for the theme panel is
        // already applied when the menu becomes clickable.
        if (mostrado) ActivarPanel(_temaPanel, _menuPanel);

        //Eventos
        _leftButton.onClick.AddListener(() =>
        {
            LeftButtonClick();
        });
        _rightButton.onClick.AddListener(() =>
        {
            RightButtonClick();
        });
        _empezar.onClick.AddListener(() =>
        {
            EmpezarButtonClick();
        });
    }

    void LeftButtonClick()
    {
        // The checks run in order and the first active panel wins: menu goes to social, social
        // goes back to menu, and theme goes back to menu.
        if (_menuPanel.activeSelf) ActivarPanel(_redesPanel, _menuPanel);
        else if (_redesPanel.activeSelf) ActivarPanel(_menuPanel, _redesPanel);
        else if (_temaPanel.activeSelf) ActivarPanel(_menuPanel, _temaPanel);
    }
    void RightButtonClick()
    {
        Debug.Log("No hay implementacion");
    }
    void EmpezarButtonClick()
    {
        ActivarPanel(_temaPanel, _menuPanel);
    }
    /// <summary>
    /// Shows the next panel before hiding the current one. The switch matches GameObject names, so
    /// a panel with any other name still swaps but leaves the buttons and back image as they were.
    /// </summary>
    void ActivarPanel(GameObject nextPanel, GameObject actualPanel)
    {
        nextPanel.SetActive(true);
        actualPanel.SetActive(false);

        switch (nextPanel.name)
        {
            case "MenuPanel":
                _leftButton.GetComponent<Image>().sprite = _buttons[1];
                _rightButton.gameObject.SetActive(true);
                _backImagen.SetActive(true);
                break;
            case "RedesPanel":
                _leftButton.GetComponent<Image>().sprite = _buttons[0];
                _rightButton.gameObject.SetActive(false);
                _backImagen.SetActive(true);
                break;
            case "TematicaPanel":
                _leftButton.GetComponent<Image>().sprite = _buttons[0];
                _rightButton.gameObject.SetActive(false);
                _backImagen.SetActive(false);
                break;
        }
    }
    /// <summary>
    /// Every recognized name runs the same steps and differs only in the Tema value, the analytics
    /// label and the target scene. Explorador loads Explorador_Main, and the others load 04 - Main.
    /// An unknown name only sets mostrado.
    /// </summary>
    public void CheckEvent(string name)
    {
        mostrado = true;
        switch (name)
        {
            case "Navidad":
                localTime = DateTime.Now;
                if (localTime.Month == localTime.Month)
                {
                    PlayerPrefs.SetString("Tema", "Navidad");
                    PlayerPrefs.SetString("LastScene", "03 - Menu");
                    PlayerPrefs.SetString("MODE", "Normal");
                    // The prefs are saved before the load starts, so the next scene can read Tema
                    // and MODE.
                    PlayerPrefs.Save();
                    // The coroutine runs synchronously up to its first yield, after LoadSceneAsync
                    // has started. The LogEvent call below therefore still runs in this frame.
                    StartCoroutine(ChangeScene("04 - Main"));
                    // Reads the "Email" key that the register screen stores.
                    googleAnalytics.LogEvent("Acceso contenido", "Navidad", PlayerPrefs.GetString("Email"), 0);
                }
                else Debug.Log("No es Diciembre aun");
                break;
            case "Halloween":
                localTime = DateTime.Now;
                if (localTime.Month == localTime.Month)
                {
                    PlayerPrefs.SetString("Tema", "Halloween");
                    PlayerPrefs.SetString("LastScene", "03 - Menu");
                    PlayerPrefs.SetString("MODE", "Normal");
                    PlayerPrefs.Save();
                    StartCoroutine(ChangeScene("04 - Main"));
                    googleAnalytics.LogEvent("Acceso contenido", "Halloween", PlayerPrefs.GetString("Email"), 0);
                }
                else Debug.Log("No es fecha aun");
                break;
            case "LibroActividades":
                        localTime = DateTime.Now;
                        if (localTime.Month == localTime.Month)
                        {
                            PlayerPrefs.SetString("Tema", "LibroActividades");
                            PlayerPrefs.SetString("LastScene", "03 - Menu");
                            PlayerPrefs.SetString("MODE", "Normal");
                            PlayerPrefs.Save();
                            StartCoroutine(ChangeScene("04 - Main"));
                            googleAnalytics.LogEvent("Acceso contenido", "LibroActividades", PlayerPrefs.GetString("Email"), 0);
                        }
                        else Debug.Log("No es fecha aun");
                        break;
            case "ArtMania":
                localTime = DateTime.Now;
                if (localTime.Month == localTime.Month)
                {
                    PlayerPrefs.SetString("Tema", "ArtMania");
                    PlayerPrefs.SetString("LastScene", "03 - Menu");
                    PlayerPrefs.SetString("MODE", "Normal");
                    PlayerPrefs.Save();
                    StartCoroutine(ChangeScene("04 - Main"));
                    googleAnalytics.LogEvent("Acceso contenido", "ArtMania", PlayerPrefs.GetString("Email"), 0);
                }
                    break;
            case "MiniHuerto":
                localTime = DateTime.Now;
                if (localTime.Month == localTime.Month)
                {
                    PlayerPrefs.SetString("Tema", "MiniHuerto");
                    PlayerPrefs.SetString("LastScene", "03 - Menu");
                    PlayerPrefs.SetString("MODE", "Normal");
                    PlayerPrefs.Save();
                    StartCoroutine(ChangeScene("04 - Main"));
                    googleAnalytics.LogEvent("Acceso contenido", "MiniHuerto", PlayerPrefs.GetString("Email"), 0);
                }
                    break;
            case "Explorador":
                localTime = DateTime.Now;
                if (localTime.Month == localTime.Month)
                {
                    PlayerPrefs.SetString("Tema", "Explorador");
                    PlayerPrefs.SetString("LastScene", "03 - Menu");
                    PlayerPrefs.SetString("MODE", "Normal");
                    PlayerPrefs.Save();
                    StartCoroutine(ChangeScene("Explorador_Main"));
                    googleAnalytics.LogEvent("Acceso contenido", "Explorador", PlayerPrefs.GetString("Email"), 0);
                }
                break;
        }
    }
    /// <summary>
    /// With no argument, it loads 04 - Main.
    /// </summary>
    System.Collections.IEnumerator ChangeScene(string scene = "04 - Main")
    {
        var sync = SceneManager.LoadSceneAsync(scene);
        // With activation held back, Unity stops progress at 0.9 and isDone stays false until
        // activation is allowed.
        sync.allowSceneActivation = false;
        while (!sync.isDone)
        {
            yield return new WaitForEndOfFrame();
            // Once loading reaches 0.9, waits one more second, then lets the scene activate. The
            // loop keeps yielding until isDone becomes true.
            if (sync.progress == 0.9f)
            {
                yield return new WaitForSeconds(1);
                sync.allowSceneActivation = true;
            }
        }
    }
}
