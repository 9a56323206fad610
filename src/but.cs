/*
 * Shows the chosen options of one goal from the Global settings of its side. The side is left when
 * the parent fronton's current line is 2, and right otherwise. Each option array has at most one
 * active element, the one at the chosen index. Start applies the stored side fills, backs and
 * basket, and the main basket and high grids. The public maj methods refresh one option after a
 * setting changes. majPanierBasketBut also writes the new basket choice back into Global.
 */
using UnityEngine;

/// <summary>
/// But principal d'un fronton. Chaque tableau d'options est indexé par la valeur choisie :
/// seul l'élément de cette valeur est affiché.
/// </summary>
public class but : MonoBehaviour
{
    public UltimateOrbitCamera cameraBut;
    public GameObject[] remplissagesCoteGauche;
    public GameObject[] remplissagesCoteDroite;
    public GameObject[] remplissagesHaut;
    public GameObject[] remplissagesBas;
    // Panier sur le but : index 0 = aucun.
    public GameObject[] paniersBasket;
    public GameObject panierBasketPrincipal;
    public GameObject grillesHautes;
    // Rallonges de pare-ballon : hauteurs 2 à 6.
    public GameObject[] pareFilets;
    public GameObject persos;

    void Start()
    {
        majBut(2);
        majBut(3);
        majFondBut(0);
        majFondBut(1);
        afficher(paniersBasket, bGauche() ? Global.hauteurPanierBasketGauche : Global.hauteurPanierBasketDroite);
        affichePaniersButPrincipal();
    }

    private bool bGauche()
    {
        // Needs a fronton on the parent, or this throws NullReferenceException. Any line other
        // than 2 counts as the right goal.
        return transform.parent.GetComponent<fronton>().getLigneActu() == 2;
    }

    private void afficher(GameObject[] elements, int valeur)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            // An index outside the array, such as -1, deactivates every element.
            elements[i].SetActive(i == valeur);
        }
    }

    public void majPareFilet()
    {
        int hauteurPB = bGauche() ? Global.hauteurPareBallonDefaut2 : Global.hauteurPareBallonDefaut3;
        int hauteurCadre = bGauche() ? Global.hauteurCadresDefaut2 : Global.hauteurCadresDefaut3;
        // The child index is the net height minus 2. For example, a net of 4 over frames of 2
        // shows element 2. A net not above the frames gives -1, which hides them all.
        afficher(pareFilets, hauteurPB > hauteurCadre ? hauteurPB - 2 : -1);
    }

    // cote : 2 = côté gauche du but, sinon côté droit.
    public void majBut(int cote)
    {
        if (cote == 2)
        {
            afficher(remplissagesCoteGauche, bGauche() ? Global.butGaucheRemplissageCoteGauche : Global.butDroiteRemplissageCoteGauche);
        }
        else
        {
            afficher(remplissagesCoteDroite, bGauche() ? Global.butGaucheRemplissageCoteDroite : Global.butDroiteRemplissageCoteDroite);
        }
    }

    // i : 1 = fond haut, 0 = fond bas.
    public void majFondBut(int i)
    {
        if (i == 1)
        {
            afficher(remplissagesHaut, bGauche() ? Global.butGaucheRemplissageHaut : Global.butDroiteRemplissageHaut);
        }
        else
        {
            afficher(remplissagesBas, bGauche() ? Global.butGaucheRemplissageBas : Global.butDroiteRemplissageBas);
        }
    }

    public void majPanierBasketBut(int valeur)
    {
        if (bGauche())
        {
            Global.hauteurPanierBasketGauche = valeur;
            // The flag follows the height, so 0 means no basket on this side.
            Global.bPanierBasketGauche = valeur > 0;
        }
        else
        {
            Global.hauteurPanierBasketDroite = valeur;
            Global.bPanierBasketDroite = valeur > 0;
        }
        afficher(paniersBasket, valeur);
    }

    public void affichePaniersButPrincipal()
    {
        panierBasketPrincipal.SetActive(bGauche() ? Global.bButPanierBasketPrincipalGauche : Global.bButPanierBasketPrincipalDroite);
        grillesHautes.SetActive(bGauche() ? Global.bGrilleHauteButGauche : Global.bGrilleHauteButDroite);
    }

    public void affichePersosSeconds()
    {
        // Each call flips the current visibility.
        persos.SetActive(!persos.activeSelf);
    }
}
