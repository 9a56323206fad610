/*
 * Models one fence or fronton panel whose level-1 object owns the height, line and fill type. Its
 * grille2m and grille3m children are levels 2 and 3, and they forward height changes to it.
 * Heights and mesh types come from Global line defaults until the user sets one. From then on
 * bPersonnalisee makes later default calls ignore the panel. A height change shows or hides the
 * upper levels, then picks the ball-stop extension matching the line's net height. A click selects
 * the panel, opens the edit panel and syncs its toggles.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Grille (panneau) d'une palissade ou d'un fronton, niveaux 1 à 3. Le niveau 1 porte la ligne ;
/// les niveaux 2 et 3 sont ses enfants grille2m et grille3m, visibles selon la taille.
/// </summary>
public class grille : MonoBehaviour
{
    public int indice = -1;
    public int niveau = 1;
    public int taille = 1;
    // =0 palissade du haut, =1 palissade du bas, =2 fronton gauche, =3 fronton droit.
    public int palissadeFronton;
    public GameObject paliFrontonObjet;
    // 0 = 1 m, 1 = 1,55 m, 2 = 2 m.
    public int largeurGrille = 0;
    public bool bAngle = false;
    public bool bAngleRond = false;
    public bool bPortail = false;
    public bool bCombineBresilien = false;
    public bool bNearButs = false;
    public int iDernierPremier = 0;
    public bool bPareFiletSet = false;
    public bool bPersonnalisee = false;
    // Type de remplissage (codes de Global.typeGrille).
    public int perso = 0;
    public GameObject grille2m;
    public GameObject grille3m;
    public Material matGrille;
    public Material matInox;

    void Start()
    {
        // Finds the owner here because the object that sets the fields right after Instantiate may
        // leave paliFrontonObjet empty.
        trouverPaliFronton();
    }

    private void trouverPaliFronton()
    {
        // Only a level-1 panel without an owner searches. A palissade parent wins over a fronton
        // parent when both exist.
        if (paliFrontonObjet == null && niveau == 1)
        {
            palissade pal = GetComponentInParent<palissade>();
            fronton fr = GetComponentInParent<fronton>();
            if (pal != null)
            {
                paliFrontonObjet = pal.gameObject;
            }
            else if (fr != null)
            {
                paliFrontonObjet = fr.gameObject;
            }
        }
    }

    /// <summary>
    /// bDefaut : hauteur par défaut de la ligne, sans effet sur une grille personnalisée.
    /// Sinon (choix de l'utilisateur ou rechargement) la grille devient personnalisée.
    /// </summary>
    public void changeHauteur(int hauteur, bool bDefaut)
    {
        // Upper levels hold no height of their own, so the call goes to the level-1 parent, which
        // may forward again at level 3.
        if (niveau > 1)
        {
            transform.parent.GetComponent<grille>().changeHauteur(hauteur, bDefaut);
            return;
        }
        // A line default never overrides a height the user chose or that was reloaded.
        if (bDefaut && bPersonnalisee)
        {
            return;
        }
        if (!bDefaut)
        {
            bPersonnalisee = true;
        }
        taille = hauteur;
        // Taille 1 hides both upper levels, 2 shows only grille2m, and 3 shows both.
        grille2m.SetActive(taille >= 2);
        grille3m.SetActive(taille >= 3);
        // Runs after taille is set, because the extension choice depends on the new height.
        majPareFilet();
    }

    public void changeMesh()
    {
        changeMesh(-1);
    }

    public void changeMesh(int typeMaillage)
    {
        // A negative type means the Global default type, which a personalised panel ignores.
        if (typeMaillage < 0)
        {
            if (bPersonnalisee)
            {
                return;
            }
            typeMaillage = Global.typeGrille;
        }
        else if (typeMaillage != perso)
        {
            bPersonnalisee = true;
        }
        perso = typeMaillage;
        lancerChangeMateriau(perso);
    }

    public void lancerChangeMateriau(int typeGrille)
    {
        // Type codes below 3 use matGrille, and 3 or above use matInox.
        maille().sharedMaterial = typeGrille < 3 ? matGrille : matInox;
    }

    private Renderer maille()
    {
        if (niveau == 1)
        {
            // At level 1 the mesh is the parent's second child, a sibling of this panel. Upper
            // levels use their own second child. A missing child makes GetChild throw.
            return transform.parent.GetChild(1).GetComponent<Renderer>();
        }
        return transform.GetChild(1).GetComponent<Renderer>();
    }

    public void initGrille(bool bDefaut, int pasDouble = 0)
    {
        // Searched again here because initGrille can run before Start.
        trouverPaliFronton();
        if (bDefaut)
        {
            int hauteur = hauteurDefaut(palissadeFronton);
            if (bAngle && !Global.bAnglesDansPalissade && palissadeFronton < 2)
            {
                hauteur = hauteurDefaut(iDernierPremier == -1 ? 2 : 3);
            }
            // Passing true keeps any personalised height.
            changeHauteur(hauteur, true);
        }
    }

    private int hauteurDefaut(int ligne)
    {
        switch (ligne)
        {
            case 1: return Global.hauteurCadresDefaut1;
            case 2: return Global.hauteurCadresDefaut2;
            case 3: return Global.hauteurCadresDefaut3;
            default: return Global.hauteurCadresDefaut0;
        }
    }

    private int hauteurPareBallon()
    {
        switch (palissadeFronton)
        {
            case 1: return Global.hauteurPareBallonDefaut1;
            case 2: return Global.hauteurPareBallonDefaut2;
            case 3: return Global.hauteurPareBallonDefaut3;
            default: return Global.hauteurPareBallonDefaut0;
        }
    }

    /// <summary>
    /// Rallonge de pare-ballon au-dessus de la grille, comme accessoires.majPareFilet : la 45
    /// porte les hauteurs 2 à 6, la 140 les hauteurs 4 à 6 sur un cadre de 3 m.
    /// </summary>
    public void majPareFilet()
    {
        grilleparefilet45 pareFilet45 = GetComponentInChildren<grilleparefilet45>(true);
        grilleparefilet140 pareFilet140 = GetComponentInChildren<grilleparefilet140>(true);
        // Both extension sets are needed, so nothing changes if either is missing.
        if (pareFilet45 == null || pareFilet140 == null)
        {
            return;
        }
        // Hides every extension first so that at most one stays visible.
        foreach (Transform enfant in pareFilet45.transform)
        {
            enfant.gameObject.SetActive(false);
        }
        foreach (Transform enfant in pareFilet140.transform)
        {
            enfant.gameObject.SetActive(false);
        }
        int hauteurPB = hauteurPareBallon();
        // For example, taille 2 with a net of 5 shows child 3 of the 45 set. Taille 3 with a net
        // of 5 shows child 1 of the 140 set. Taille 3 with a net of 3 or less shows nothing.
        if (taille <= 2 && hauteurPB > 0)
        {
            pareFilet45.transform.GetChild(hauteurPB - 2).gameObject.SetActive(true);
        }
        else if (taille == 3 && hauteurPB > 3)
        {
            pareFilet140.transform.GetChild(hauteurPB - 4).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Cadre doré de sélection, comme poteau.activerPoteau.
    /// </summary>
    public void activerGrille(bool actif)
    {
        // Child 0 is the selection frame.
        transform.GetChild(0).gameObject.SetActive(actif);
    }

    // OnClick.
    private void OnClick()
    {
        // Clicks count only outside ball-stop mode, while panels are editable. Clicks over UI
        // elements are ignored.
        if (!Global.bModePareBallon && Global.bGrillesEditables)
        {
            if (EventSystem.current.IsPointerOverGameObject())
                return;
            // Deselects the previous panel so only one frame stays lit.
            if (Global.grilleSelec != null && Global.grilleSelec != this)
            {
                Global.grilleSelec.activerGrille(false);
                Global.grilleSelec = null;
            }
            // Found by name, so a missing PanelE31 throws here before the selection is stored.
            GameObject.Find("PanelE31").GetComponent<notifierAnimPanneaux>().ouvrirPanneau31(true);
            Global.grilleSelec = this;
            activerGrille(true);
            majUIGrille();
        }
    }

    // Les toggles du panneau reprennent la grille choisie, sans relancer leurs actions.
    private void majUIGrille()
    {
        // The height comes from the level-1 base, while the type comes from this panel's own
        // perso. For example, taille 2 gives ToggleHauteurGrille2. A toggle that is not found is
        // skipped.
        grille base1 = niveau > 1 ? transform.parent.GetComponent<grille>() : this;
        GameObject toggleHauteur = GameObject.Find("ToggleHauteurGrille" + base1.taille);
        if (toggleHauteur != null)
            toggleHauteur.GetComponent<Toggle>().SetIsOnWithoutNotify(true);
        GameObject toggleType = GameObject.Find("ToggleTypeGrille" + perso);
        if (toggleType != null)
            toggleType.GetComponent<Toggle>().SetIsOnWithoutNotify(true);
    }
}
