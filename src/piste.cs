/*
 * Holds the terrain size as static centimetre values shared by every script, and the platform and
 * athletics-track settings as instance fields. Each UI handler converts the typed metre text to
 * centimetres and stores it, then refreshes what depends on it. Terrain changes redraw the top and
 * bottom palissade lines. Platform and track changes go through majDimensions, which refreshes the
 * palissade and its reference fronton before rebuilding. construirePiste scales the platform in
 * metres and shows the track and its fill only when there are lanes.
 */
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Dimensions du terrain (statiques, en cm), de la plateforme (PF) et de la piste d'athlétisme.
/// Les champs de saisie sont en mètres.
/// </summary>
public class piste : MonoBehaviour
{
    /// <summary>
    /// The defaults are 30 m by 15 m, kept in centimetres; Awake copies them back into the statics.
    /// </summary>
    const int longueurTerrainDefaut = 3000;
    const int largeurTerrainDefaut = 1500;
    public static int longueurTerrain = longueurTerrainDefaut;
    public static int largeurTerrain = largeurTerrainDefaut;
    // Rayon des demi-cercles de la piste quand QuartOuDemi est faux.
    public static int RayonPisteInfo = 500;

    public bool PFLibre = true;
    public bool QuartOuDemi = false;
    public int nbCouloirs = 0;
    /// <summary>
    /// Lane count remembered while the track is off; switchPisteAthle restores it, falling back to
    /// 4 when it is 0.
    /// </summary>
    public int nbCouloirsPrec = 4;
    public int largeurCouloirs = 100;
    public int securiteAutourPiste = 100;
    public int securiteInterieurPiste = 100;
    public int longueurPF = 3200;
    public int largeurPF = 1700;
    public int longueurPFMax = 0;
    public int largeurPFMax = 0;
    public int largeurTerrainVraie = 0;

    public accueil scriptAccueil;
    public palissade palissadeHaut;
    public palissade palissadeBas;
    public InputField inputNbCouloirs;
    public GameObject plateforme;
    public GameObject pisteAthle;
    public GameObject remplissagePiste;
    public CanvasGroup PanneauAlertes;
    public GameObject alerteLargeurFronton;

    // Longueur minimale affichée du terrain (m) pour chaque type d'angle : droit, arrondi, 45°.
    private float[] longueurMinAngle = { 12f, 14f, 14f };

    // Chaque chargement de la scène repart du terrain par défaut, celui qu'affichent les champs.
    void Awake()
    {
        longueurTerrain = longueurTerrainDefaut;
        largeurTerrain = largeurTerrainDefaut;
    }

    /// <summary>
    /// Rebuilds only when bInit is true, but always hands on to scriptAccueil, so the loading
    /// sequence continues either way.
    /// </summary>
    public void InitPiste(bool bInit)
    {
        if (bInit)
        {
            construirePiste();
        }
        scriptAccueil.lanceSuiteOpenAccessories();
    }

    public void construirePiste()
    {
        // Centimetres become scale units: 3200 by 1700 gives 32 on x and 17 on z, with the height
        // left at 1.
        plateforme.transform.localScale = new Vector3(longueurPF / 100f, 1, largeurPF / 100f);
        pisteAthle.SetActive(nbCouloirs > 0);
        remplissagePiste.SetActive(nbCouloirs > 0 && Global.bRemplirPiste);
    }

    public void changerLongueurTerrain(int longueur)
    {
        longueurPF = longueur;
        construirePiste();
    }

    public void changerLargeurTerrain(int largeur, int largeurFronton)
    {
        largeurPF = largeur;
        largeurTerrainVraie = largeurFronton;
        construirePiste();
    }

    /// <summary>
    /// typeAngle 0, 1 or 2 returns 12, 14 or 14 metres; any other index throws
    /// IndexOutOfRangeException.
    /// </summary>
    public float checkLongueurMinButBr(int typeAngle)
    {
        return longueurMinAngle[typeAngle];
    }

    public void afficheAlerteLargeurFronton()
    {
        PanneauAlertes.alpha = 1;
        PanneauAlertes.interactable = true;
        PanneauAlertes.blocksRaycasts = true;
        alerteLargeurFronton.SetActive(true);
    }

    // ============ Champs et boutons du panneau terrain / piste ============

    public void entrerLongueurTerrain(string valeur)
    {
        // Redraws the palissade lines but does not rebuild the platform.
        longueurTerrain = enCentimetres(valeur);
        palissadeHaut.majLigne();
        palissadeBas.majLigne();
    }

    public void entrerLargeurTerrain(string valeur)
    {
        largeurTerrain = enCentimetres(valeur);
        palissadeHaut.majLigne();
        palissadeBas.majLigne();
    }

    public void entrerLongueurPF(string valeur)
    {
        longueurPF = enCentimetres(valeur);
        majDimensions();
    }

    public void entrerLargeurPF(string valeur)
    {
        largeurPF = enCentimetres(valeur);
        majDimensions();
    }

    public void switchPFLibre(bool bLibre)
    {
        PFLibre = bLibre;
        majDimensions();
    }

    public void switchQuartOuDemi(bool bQuart)
    {
        QuartOuDemi = bQuart;
        majDimensions();
    }

    public void switchPisteAthle(bool bPiste)
    {
        if (bPiste)
        {
            nbCouloirs = nbCouloirsPrec > 0 ? nbCouloirsPrec : 4;
        }
        else
        {
            // A count of 0 is not stored, so turning the track off twice keeps the last real
            // count.
            if (nbCouloirs > 0)
            {
                nbCouloirsPrec = nbCouloirs;
            }
            nbCouloirs = 0;
        }
        inputNbCouloirs.interactable = bPiste;
        inputNbCouloirs.text = nbCouloirs.ToString();
        majDimensions();
    }

    public void entrerNbCouloirs(string valeur)
    {
        // Text that is not an integer, such as "4,5" or an empty field, throws before any field
        // changes; entering 0 also clears nbCouloirsPrec, so turning the track back on gives 4
        // lanes.
        nbCouloirs = int.Parse(valeur);
        nbCouloirsPrec = nbCouloirs;
        majDimensions();
    }

    public void changeLargeurCouloirs(int largeur)
    {
        largeurCouloirs = largeur;
        majDimensions();
    }

    public void entrerSecuriteInt(string valeur)
    {
        securiteInterieurPiste = enCentimetres(valeur);
        majDimensions();
    }

    public void entrerSecuriteExt(string valeur)
    {
        securiteAutourPiste = enCentimetres(valeur);
        majDimensions();
    }

    public void switchRemplirPiste(bool bRemplir)
    {
        Global.bRemplirPiste = bRemplir;
        construirePiste();
    }

    private void majDimensions()
    {
        palissadeHaut.majInfos();
        palissadeHaut.frontonRefGauche.majInfos();
        construirePiste();
    }

    private int enCentimetres(string valeur)
    {
        // Accepts a comma or a point as the decimal mark: "12,5" becomes 12.5 and then 1250, and
        // "3.456" gives 345.6, rounded to 346. Invalid or empty text throws FormatException.
        return Mathf.RoundToInt(float.Parse(valeur.Replace(',', '.'), CultureInfo.InvariantCulture) * 100);
    }
}
