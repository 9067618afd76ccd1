/*
 * Handles the registration screen. Registrar checks the fields in order (all filled, terms
 * accepted, email pattern) and shows the first failing message in the alert. On success it stores
 * the Registrado, Email and LastScene prefs, loads the menu scene, and posts name, age and email
 * as a form to BASE_URL. SaltarRegistro stores Registrado as 0 and goes to the menu without
 * posting. Its button is hidden in Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using UnityEngine.Networking;

public class RegisterManager : MonoBehaviour {

    [SerializeField]
    private InputField _names;
    [SerializeField]
    private InputField _age;
    [SerializeField]
    private InputField _email;
    [SerializeField]
    private Button _acetpar;
    [SerializeField]
    private Button _saltar;
    [SerializeField]
    private Button _terminos;
    [SerializeField]
    private Button _politica;
    [SerializeField]
    private Toggle _terms;
    /// <summary>
    /// Copies taken only when registration succeeds, so Post sends the values that passed
    /// validation.
    /// </summary>
    private string _nombres;
    private string _edad;
    private string _correo;

    public GameObject alert;
    public Text message;

    [SerializeField]
    string BASE_URL = "https://docs.google.com/forms/d/e/YOUR_FORM_ID/formResponse";
    // Use this for initialization
    void Start () {
        _acetpar.onClick.AddListener(() =>
        {
            Registrar();
        });
        _saltar.onClick.AddListener(() =>
        {
            SaltarRegistro();
        });
        _terminos.onClick.AddListener(() =>
        {
            Application.OpenURL("http://www.garriza.example/mitetec/mlp.html");
        });
        _politica.onClick.AddListener(() =>
        {
            Application.OpenURL("http://www.garriza.example/mitetec/mlp.html");
        });
        _saltar.gameObject.SetActive(false);
    }

    void Registrar()
    {
        // Cleared first, so the alert at the end shows only when one of the checks below sets a
        // message.
        message.text = string.Empty;
        if (_names.text == string.Empty || _age.text == string.Empty || _email.text == string.Empty)
            message.text = "Todos los campos son necesarios";
        else if(!_terms.isOn)
            message.text = "Debes aceptar los términos legales y la política de privacidad";
        else if(!IsValidEmail(_email.text))
            message.text = "El formato del email es incorrecto";
        else
        {
            _nombres = _names.text;
            _edad = _age.text;
            _correo = _email.text;
            PlayerPrefs.SetInt("Registrado", 1);
            PlayerPrefs.SetString("Email", _email.text);
            PlayerPrefs.SetString("LastScene", "02 - Register");
            PlayerPrefs.Save();
            SceneManager.LoadScene("03 - Menu");
            StartCoroutine(Post());
        }
        alert.SetActive(message.text != string.Empty);
	}

    public void CloseAlert()
    {
        alert.SetActive(false);
    }

    bool IsValidEmail(string strIn)
    {
        return Regex.IsMatch(strIn, @"^([\w-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([\w-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
    }

    void SaltarRegistro()
    {
        PlayerPrefs.SetInt("Registrado", 0);
        PlayerPrefs.SetString("LastScene", "02 - Register");
        PlayerPrefs.Save();
        SceneManager.LoadScene("03 - Menu");
    }

    /// <summary>
    /// Encodes the three saved values as form fields and waits for the request to finish.
    /// </summary>
    IEnumerator Post()
    {
        WWWForm _form = new WWWForm();
        _form.AddField("entry.1193010644", _nombres);
        _form.AddField("entry.1948054502", _edad);
        _form.AddField("entry.1991848800", _correo);
        byte[] rawData = _form.data;
        WWW www = new WWW(BASE_URL, rawData);
        yield return www;
    }
}
