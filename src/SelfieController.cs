/*
 * Builds a scrollable picker of mask sprites for the theme stored under "Tema" in PlayerPrefs, and
 * shows the chosen mask in _mascaraContainer. Each enable rereads the theme and shows the
 * container. FillMasksViewer then drops old listeners and items, adds one prefab item per sprite
 * of the theme's array, and preselects the first sprite. SetButtons then wires each item to
 * ChangeMask and wires _openScroll to ShowScroll. ChangeMask and ShowScroll set the scroll view
 * animator's "In" and "Out" bools in opposite directions.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class SelfieController : MonoBehaviour {

    public ScrollRect _scrollMasks;
    public Image _mascaraContainer;

    public Sprite[] _navidadMasks;
    public Sprite[] _halloweenMasks;
    public Sprite[] _materialesMasks;
    public Sprite[] _artmaniaMasks;

    public GameObject _itemPrefab;
    public Button _openScroll;

    string _tema;

    /// <summary>
    /// Holds the buttons from the last fill, so their listeners can be removed before the items are
    /// rebuilt.
    /// </summary>
    private List<Button> _activeButtons = new List<Button>();

    void OnEnable()
    {
        _tema = PlayerPrefs.GetString("Tema");
        _mascaraContainer.gameObject.SetActive(true);
        FillMasksViewer();
    }

    void OnDisable()
    {
        // The check skips the container once it has been destroyed.
        if(_mascaraContainer != null)
            _mascaraContainer.gameObject.SetActive(false);
    }

    void FillMasksViewer()
    {
        foreach (Button button in _activeButtons)
        {
            button.onClick.RemoveAllListeners();
        }
        _activeButtons.Clear();

        Transform content = _scrollMasks.content.transform;
        Debug.Log("sm.c.t " + content.name);
        Debug.Log("sm.c.t " + content.childCount);
		for (int i = 0; i < content.childCount; i++)
		{
            Debug.Log(content.GetChild(i).gameObject.name);
			// Destroy is deferred to the end of the frame, so childCount does not shrink inside
			// this loop and every old item is visited. The old items still exist while the new
			// ones are added below.
			Destroy(content.GetChild(i).gameObject);
		}
        // Only four themes have masks. For any other value no items are created, the container
        // keeps its current sprite, and SetButtons still wires _openScroll.
        switch (_tema)
        {
            case "Halloween":
                // Reading index 0 requires a non-empty array. The first mask is preselected on
                // every enable.
                _mascaraContainer.sprite = _halloweenMasks[0];

                for (int i = 0; i < _halloweenMasks.Length; i++)
                {
                    GameObject item = Instantiate(_itemPrefab, _scrollMasks.content);

                    // The prefab's first child holds the Image that shows the sprite. SetButtons
                    // reads the same child back to know which mask the button stands for.
                    item.transform.GetChild(0).GetComponent<Image>().sprite = _halloweenMasks[i];
                    _activeButtons.Add(item.GetComponent<Button>());
                }
                break;
            case "Navidad":
                _mascaraContainer.sprite = _navidadMasks[0];

                for (int i = 0; i < _navidadMasks.Length; i++)
                {
                    GameObject item = Instantiate(_itemPrefab, _scrollMasks.content);

                    item.transform.GetChild(0).GetComponent<Image>().sprite = _navidadMasks[i];
                    _activeButtons.Add(item.GetComponent<Button>());
                }
                break;
            case "LibroActividades":
                _mascaraContainer.sprite = _materialesMasks[0];

                for (int i = 0; i < _materialesMasks.Length; i++)
                {
                    GameObject item = Instantiate(_itemPrefab, _scrollMasks.content);

                    item.transform.GetChild(0).GetComponent<Image>().sprite = _materialesMasks[i];
                    _activeButtons.Add(item.GetComponent<Button>());
                }
                break;
            case "ArtMania":
                _mascaraContainer.sprite = _artmaniaMasks[0];

                for (int i = 0; i < _artmaniaMasks.Length; i++)
                {
                    GameObject item = Instantiate(_itemPrefab, _scrollMasks.content);

                    item.transform.GetChild(0).GetComponent<Image>().sprite = _artmaniaMasks[i];
                    _activeButtons.Add(item.GetComponent<Button>());
                }
                break;
        }

        SetButtons();
    }

    void SetButtons()
    {
        // This runs on every enable, so the previous listener on _openScroll is removed first.
        _openScroll.onClick.RemoveAllListeners();
        _openScroll.onClick.AddListener(() =>
        {
            ShowScroll();
        });
        // Moves the first child of _openScroll to the layer named NoScreenShot.
        _openScroll.transform.GetChild(0).gameObject.layer = LayerMask.NameToLayer("NoScreenShot");
        foreach (Button btn in _activeButtons)
        {
            // The foreach variable is captured per iteration, so each lambda refers to its own
            // button. The sprite is read from the item's child Image when the click happens, not
            // when the listener is added.
            btn.onClick.AddListener(() =>
           {
               ChangeMask(btn.transform.GetChild(0).GetComponent<Image>().sprite);
               Debug.Log("SE CLICKEO EL BOTON: " + btn.name);
           });
        }
    }

    void ChangeMask(Sprite mask)
    {
        _mascaraContainer.sprite = mask;
        // Sets Out and clears In after a mask is picked. ShowScroll sets the same two bools the
        // other way.
        _scrollMasks.GetComponent<Animator>().SetBool("Out", true);
        _scrollMasks.GetComponent<Animator>().SetBool("In", false);
    }

    void ShowScroll()
    {
        _scrollMasks.GetComponent<Animator>().SetBool("Out", false);
        _scrollMasks.GetComponent<Animator>().SetBool("In", true);
    }
}
