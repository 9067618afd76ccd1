/*
 * Shows at most one model group at load, chosen by the "Tema" string stored in PlayerPrefs. Awake
 * caches the animator on the _navidad group's first child, hides every group, and then activates
 * the group that matches the theme. The public Show and Hide pairs toggle each group. The _navidad
 * pair also switches its animator's three bools on or off.
 */
using UnityEngine;

public class ModelController : MonoBehaviour {

    public GameObject _navidad, _halloween, _actividades, _artmania, _minihuerto, _explorador;

    private Animator navidadAnimator;
    
	void Awake () {

        // This must be cached before HideAll, because HideNavidad sets bools on this animator. It
        // needs _navidad to have at least one child that carries an Animator.
        navidadAnimator = _navidad.transform.GetChild(0).GetComponent<Animator>();

        string theme = PlayerPrefs.GetString("Tema");
        // Every group is hidden first so the switch only has to turn one on. Any theme value that
        // matches no case leaves all groups hidden.
        HideAll();

        switch(theme)
        {
            case "Halloween":
                ShowHalloween();
                break;

            case "Navidad":
                ShowNavidad();
                break;

            case "LibroActividades":
                ShowActividades();
                break;

            case "ArtMania":
                ShowArtMania();
                break;

            case "MiniHuerto":
                ShowMiniHuerto();
                break;

            case "Explorador":
                ShowExplorador();
                break;
        }
        
        
	}

    /// <summary>
    /// Hides every group, including ones never shown. It also clears the _navidad animator bools
    /// through HideNavidad.
    /// </summary>
    public void HideAll()
    {
        HideNavidad();
        HideHalloween();
        HideActividades();
        HideArtMania();
        HideMiniHuerto();
        HideExplorador();
    }

    //Navidad
    public void ShowNavidad()
    {
        // The group is activated before the animator bools are set, as an inactive animator
        // ignores them.
        _navidad.SetActive(true);
        navidadAnimator.SetBool("Santa", true);
        navidadAnimator.SetBool("Reno", true);
        navidadAnimator.SetBool("Pinguino", true);
    }

    public void HideNavidad()
    {
        // The bools are cleared while the group is still active, before it is deactivated below.
        navidadAnimator.SetBool("Santa", false);
        navidadAnimator.SetBool("Reno", false);
        navidadAnimator.SetBool("Pinguino", false);
        _navidad.SetActive(false);
    }

    //Actividades
    public void ShowActividades()
    {
        _actividades.SetActive(true);
    }

    public void HideActividades()
    {
        _actividades.SetActive(false);
    }

    //ArtMania
    public void ShowArtMania()
    {
        _artmania.SetActive(true);
    }

    public void HideArtMania()
    {
        _artmania.SetActive(false);
    }

    //MiniHuerto
    public void ShowMiniHuerto()
    {
        _minihuerto.SetActive(true);
    }

    public void HideMiniHuerto()
    {
        _minihuerto.SetActive(false);
    }

    //Explorador
    public void ShowExplorador()
    {
        _explorador.SetActive(true);
    }

    public void HideExplorador()
    {
        _explorador.SetActive(false);
    }

    //Halloween
    public void ShowHalloween()
    {
        _halloween.SetActive(true);
    }

    public void HideHalloween()
    {
        _halloween.SetActive(false);
    }
}
