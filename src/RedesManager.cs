/*
 * Connects each of the four social buttons to open a fixed external page through
 * Application.OpenURL. The listeners are added in Start, so the buttons do nothing before this
 * component has started.
 */
using UnityEngine;
using UnityEngine.UI;

public class RedesManager : MonoBehaviour {

    [SerializeField]
    private Button _face;
    [SerializeField]
    private Button _tweet;
    [SerializeField]
    private Button _insta;
    [SerializeField]
    private Button _muerde;

    // Use this for initialization
    void Start () {
        _face.onClick.AddListener(() =>
        {
            Application.OpenURL("https://www.facebook.com/mitetec");
        });
        _tweet.onClick.AddListener(() =>
        {
            Application.OpenURL("https://twitter.com/mitetec");
        });
        _insta.onClick.AddListener(() =>
        {
            Application.OpenURL("https://www.instagram.com/mitetec/");
        });
        _muerde.onClick.AddListener(() =>
        {
            Application.OpenURL("http://www.mitetec.example/");
        });
    }
}
