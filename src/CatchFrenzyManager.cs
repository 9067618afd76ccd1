/*
 * Runs a timed catch game. After StartGame, Update counts the clock down, and each time the spawn
 * interval passes it starts three coroutines. Each one places a random prefab from the combined
 * positive-then-negative array as a child of this object and gives it physics and a FrenzyObject
 * that refers back to this manager. AddPoints and SubtractPoints change the score, and AddPoints
 * also raises the difficulty. When time runs out, EndGame stores any new record in PlayerPrefs and
 * destroys the spawned children. The buttons switch scenes after writing a MODE string to
 * PlayerPrefs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Utils.Media;

public class CatchFrenzyManager : MonoBehaviour
{
    [SerializeField] Button _back;
    [SerializeField] Button _game1;
    [SerializeField] Button _camara;
    [SerializeField] Button _selfie;
    public GameObject[] positiveObjects;
    public GameObject[] negativeObjects;
    [SerializeField] Text _scoreText;
    [SerializeField] Text _recordText;
    [SerializeField] Text _timerLabel;
    [SerializeField] Text _scoreLabel;
    public GameObject _gameOverPanel;
    public GameObject _preGamePanel;
    public AudioClip _clip;

    AudioSource audioSource;
    private Screenshot _screenShot;

    string _tema;
    int _score;
    int _record;

    public float startSpawnTime = 1.5f;
    public float minSpawnTime = 0.05f;
    float _spawnTime;
    float _originalSpawnTime;
    /// <summary>
    /// Seconds since the last spawn batch. StartGame does not reset it.
    /// </summary>
    float curTime = 0;

    public float gameTime = 60f;
    public int objectsToUpSpeed = 3;
    int upCounter;
    float time;

    bool isPlaying = false;

    public float objectStartSpeed = 3;
    float curSpeed = 3;

    GameObject[] objects;

    // Start is called before the first frame update
    void Start()
    {
        _spawnTime = startSpawnTime;
        _originalSpawnTime = _spawnTime;

        audioSource = GetComponent<AudioSource>();
        audioSource.clip = _clip;
        audioSource.Play();

        _game1.onClick.AddListener(delegate
        {
            SceneManager.LoadScene("Memory game");
        });

        _camara.onClick.AddListener(delegate
        {
            CapturarPantalla();
        });

        _selfie.onClick.AddListener(delegate
        {
            CambiarASelfie();
        });

        _back.onClick.AddListener(delegate
        {
            Return();
        });

        _screenShot = Camera.main.GetComponent<Screenshot>();

        _tema = PlayerPrefs.GetString("Tema");
        _record = PlayerPrefs.GetInt("RecordCatchFrenzy");

        _recordText.text = _record.ToString();
        _scoreText.text = _score.ToString();
        _timerLabel.text = gameTime.ToString();

        // Loading the scene waits for this callback, so it happens only after the capture
        // finishes.
        _screenShot.onComplete += OnCaptureComplete;
        // Positives come first, so an object's index in this array shows which group it came from.
        objects = CreateCombinedArrayFrom(positiveObjects, negativeObjects);

        _preGamePanel.SetActive(true);
    }

    /// <summary>
    /// Copies first into slots [0, first.Length) and second after it. For example, 2 positives and
    /// 3 negatives give a length of 5, with negatives at indices 2 to 4.
    /// </summary>
    public static T[] CreateCombinedArrayFrom<T>(T[] first, T[] second)
    {
        T[] combined = new T[first.Length + second.Length];

        System.Array.Copy(first, 0, combined, 0, first.Length);

        System.Array.Copy(second, 0, combined, first.Length, second.Length);

        return combined;
    }


    public void StartGame()
    {
        _score = 0;

        _scoreText.text = _score.ToString();
        _scoreLabel.text = _score.ToString();
        // Reloads the stored record so EndGame compares against the saved best.
        _record = PlayerPrefs.GetInt("RecordCatchFrenzy");

        _gameOverPanel.SetActive(false);
        _preGamePanel.SetActive(false);

        _spawnTime = startSpawnTime;
        curSpeed = objectStartSpeed;
        time = gameTime;
        upCounter = 0;

        isPlaying = true;
    }

    public void EndGame()
    {
        isPlaying = false;

        if (_score < 0)
        {
            _score = 0;
        }
        _scoreText.text = _score.ToString();

        if (_score > _record)
        {
            _recordText.text = _score.ToString();
            _record = _score;
            PlayerPrefs.SetInt("RecordCatchFrenzy", _score);
            PlayerPrefs.Save();
        }

        int childCount = transform.childCount;
        // The loop stops at i > 0, so the child at index 0 is kept while every later child,
        // including spawned objects, is destroyed.
        for (int i = childCount - 1; i > 0; i--)
            Destroy(transform.GetChild(i).gameObject);

        _gameOverPanel.SetActive(true);
    }

    public void AddPoints()
    {
        _score += 100;
        UpSpeed();
    }

    public void SubtractPoints()
    {
        _score -= 100;
        // Keeps the score from going below zero.
        _score = Mathf.Max(_score, 0);
    }

    private void UpSpeed()
    {
        upCounter++;

        // Difficulty rises once per objectsToUpSpeed calls. The interval drops by 0.01 down to
        // minSpawnTime, and speed rises by 0.01 up to 6. With 3 per step, 30 catches take the
        // interval from 1.5 to about 1.4.
        if (upCounter >= objectsToUpSpeed)
        {
            _spawnTime -= 0.01f;
            _spawnTime = Mathf.Max(_spawnTime, minSpawnTime);

            curSpeed += 0.01f;
            curSpeed = Mathf.Min(curSpeed, 6f);

            upCounter = 0;
        }
    }

    //--------------------------------TAKE SCREEN SHOT Y CAMBIO DE ESCENA------------------------------------//
    private void CapturarPantalla()
    {
        _screenShot.TakeScreenshot();
    }

    private void OnCaptureComplete(Texture2D imagen)
    {
        PlayerPrefs.SetString("MODE", "Captura");
        PlayerPrefs.Save();
        SceneManager.LoadScene("04 - Main");
    }

    private void CambiarASelfie()
    {
        PlayerPrefs.SetString("MODE", "Selfie");
        PlayerPrefs.Save();
        SceneManager.LoadScene("04 - Main");
    }

    public void Return()
    {
        PlayerPrefs.SetString("MODE", "Normal");
        PlayerPrefs.Save();
        SceneManager.LoadScene("04 - Main");
    }


    void Update()
    {
        if (isPlaying)
        {
            time -= Time.deltaTime;
            // The "f1" format shows one decimal place, such as 42.3.
            _timerLabel.text = time.ToString("f1");
            _scoreText.text = _score.ToString();
            _scoreLabel.text = _score.ToString();

            curTime += Time.deltaTime;

            // Each batch spawns three objects at once, then the interval timer restarts.
            if (curTime >= _spawnTime)
            {
                StartCoroutine(SpawnObject());
                StartCoroutine(SpawnObject());
                StartCoroutine(SpawnObject());
                curTime = 0;
            }

            // EndGame clears isPlaying, so this branch runs only once per round.
            if (time <= 0)
            {
                EndGame();
            }
        }
    }

    IEnumerator SpawnObject()
    {
        int idx = Random.Range(0, objects.Length);
        // The integer overload of Random.Range excludes its maximum, so x is -2, -1, 0 or 1. The
        // height is a float from 5 to 8 and the depth is fixed at -2.
        GameObject g = Instantiate(objects[idx], new Vector3(Random.Range(-2, 2), Random.Range(5f, 8f), -2), Quaternion.identity, gameObject.transform);
        g.transform.localScale = new Vector3(2, 2, 2);
        g.tag = "prop";
        g.AddComponent<FrenzyObject>();
        g.AddComponent<Rigidbody>();
        Rigidbody r = g.GetComponent<Rigidbody>();
        // Freezing Z keeps the object on the play plane while the torque spins it.
        r.constraints = RigidbodyConstraints.FreezePositionZ;
        r.useGravity = false;
        r.angularDrag = 0;
        Vector3 torque = new Vector3(Random.value, Random.value, Random.value) * 200;
        r.AddRelativeTorque(torque, ForceMode.VelocityChange);
        g.AddComponent<SphereCollider>();

        g.gameObject.GetComponent<FrenzyObject>().manager = this;
        // The speed is copied at spawn, so later UpSpeed calls affect only objects spawned
        // afterwards.
        g.gameObject.GetComponent<FrenzyObject>().speed = curSpeed;

        // An index past the positive block means the prefab came from negativeObjects.
        if (idx > positiveObjects.Length - 1)
        {
            g.gameObject.GetComponent<FrenzyObject>().isPositive = false;
        }

        // All the work runs before this single yield, so each spawn completes in the frame its
        // coroutine starts.
        yield return 0;
    }
}
