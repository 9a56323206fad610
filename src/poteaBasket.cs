using UnityEngine;

/// <summary>
/// Poteau de panier de basket latéral, à côté du script poteau (dont les méthodes s'arrêtent sur
/// bBasket). Les enfants racine indexés par la hauteur de panier sont ses variantes.
/// </summary>
public class poteaBasket : MonoBehaviour
{
    public int palissadeFronton;
    public int indice;

    /// <summary>
    /// Attaches du pare-ballon, comme poteau.affMasqueAttaches sans rehausse : la palissade est
    /// passée car cela se fait avant tout Start.
    /// </summary>
    public void affMasqueAttaches(bool bAfficher, palissade pal)
    {
        poteauAttaches pa = gameObject.GetComponentInChildren<poteauAttaches>(true);
        foreach (Transform enfant in pa.transform)
        {
            enfant.gameObject.SetActive(false);
        }
        if (bAfficher)
        {
            int h = palissadeFronton == 1 ? Global.hauteurPareBallonDefaut1 : Global.hauteurPareBallonDefaut0;
            int cadre = Mathf.Max(pal.getHauteurPrecNextGrille(indice, -1), pal.getHauteurPrecNextGrille(indice, 1));
            if (h > 3 || (h >= 2 && cadre < h))
            {
                pa.transform.GetChild(h - 2).gameObject.SetActive(true);
            }
        }
    }
}
