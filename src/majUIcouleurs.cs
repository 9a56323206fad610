/*
 * Keeps the colors of a set of scene materials in step with a color-picker panel. Start gives each
 * material its first color from the Global palettes. selectionnerObjet records which part, 1 to 7,
 * is being edited in objetSelec, fills the panel's toggles with that part's palette and shows its
 * current color in the reminder swatch. When a toggle turns on, changeCouleur passes its index to
 * changeCouleurAction, which uses objetSelec to pick the palette, set the material, remember the
 * index per part and refresh the swatch through majRappelCouleur. The per-part indices are what
 * selectionnerObjet reads back the next time the panel is filled, so both methods must use the
 * same palette arrays for each part.
 */
using UnityEngine;
using UnityEngine.UI;

public class majUIcouleurs : MonoBehaviour
{
    public GameObject panneauToggleCouleurs;
    public int objetSelec;

    public Material matPoteaux;
    public Material matEntretoises;
    public Material matGrilles, matGrillesHautBut;
    public Material materiauPiste;
    public int indiceCouleurPiste;
    public Material materiauTerrain;
    public Material materiauRaquette;
    public Material materiauPF;
    public int indiceCouleurPF;
    public Material materiauBois;

    public int indiceCouleurBois;
    public Material materiauPlastique;
    public int indiceCouleurPlastique;
    public GameObject imageRappelCouleur;
    private int nbCouleursMax = 12;
    /// <summary>
    /// These defaults match the palette slots Start assigns: tabCouleur[10] for the posts,
    /// tabCouleur[8] for the grilles, and couleursTerrain[4] and couleursRaquette[4]. This keeps
    /// the swatch right before any change is made.
    /// </summary>
    public int indiceCouleurPoteaux = 10;
    public int indiceCouleurGrilles = 8;
    public int indiceCouleurTerrain = 4;
    public int indiceCouleurRaquette = 4;

    public fronton frontonGauche;
    public Text UITextCouleurchoisie;
    public Global scriptGlobal;

    // Use this for initialization
    void Start()
    {
        materiauBois.color = Global.couleursBois[0];
        materiauPlastique.color = Global.couleursPlastique[0];
        materiauPF.color = Global.couleursPF[0];

        matGrilles.color = Global.tabCouleur[8];
        matGrillesHautBut.color = Global.tabCouleur[8];
        matPoteaux.color = Global.tabCouleur[10];
        // At start the spacers take their own palette slot, 9. After changeCouleurAction runs for
        // part 3, they take the post color instead.
        Color couleurEntretoise = Global.tabCouleur[9];
        
        // A hidden spacer keeps its RGB but gets alpha 0, so showing it again only needs the alpha
        // restored.
        if (!Global.bEntretoiseVisible) couleurEntretoise.a = 0;    
        matEntretoises.color = couleurEntretoise;

        materiauTerrain.color = Global.couleursTerrain[4];
        materiauPiste.color = Global.couleursPiste[0];
        materiauRaquette.color = Global.couleursRaquette[4];
        
    }

    public void majCouleurs()
    {
    }

    /// <summary>
    /// Each branch first hides every toggle (alpha 0, not interactable) and then shows it again
    /// only while the count is below the palette length. Each shown toggle is tinted through its
    /// CanvasGroup and its child Image at index 1. For example, with a palette of 5 and 12 toggles,
    /// toggles 0 to 4 get colors 0 to 4 and the other 7 stay hidden. Toggles are visited in
    /// GetComponentsInChildren order.
    /// </summary>
    public void selectionnerObjet(int indiceObjet)
    {
        objetSelec = indiceObjet;
        Toggle[] lesToggles;
        lesToggles = panneauToggleCouleurs.transform.GetComponentsInChildren<Toggle>();
        int indiceCouleur = 0;
        switch(indiceObjet)
        {
            case 2:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursRaquette.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursRaquette[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                majRappelCouleur(Global.couleursRaquette[indiceCouleurRaquette],Global.sCouleursRaquette[indiceCouleurRaquette]);
                break;

            case 1:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursTerrain.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursTerrain[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                majRappelCouleur(Global.couleursTerrain[indiceCouleurTerrain],Global.sCouleursTerrain[indiceCouleurTerrain]);
                break;

            // Posts and grilles share tabCouleur and use a fixed count of 15 toggles rather than
            // the palette length. Only the reminder differs, depending on which stored index is
            // read.
            case 3: 
            case 4:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < 15)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.tabCouleur[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                if (indiceObjet == 3) majRappelCouleur(Global.tabCouleur[indiceCouleurPoteaux],Global.tabNomCouleur[indiceCouleurPoteaux]);
                else majRappelCouleur(Global.tabCouleur[indiceCouleurGrilles],Global.tabNomCouleur[indiceCouleurGrilles]);
                break;

            // The count is bounded by couleursPlastique, but the tints come from
            // couleursPlastiqueIcones, so the icon array must be at least as long.
            case 5:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursPlastique.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursPlastiqueIcones[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                majRappelCouleur(Global.couleursPlastiqueIcones[indiceCouleurPlastique],Global.sCouleursPlastique[indiceCouleurPlastique]);
                break;

            case 6:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursBois.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursBoisIcones[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                indiceCouleurBois = Mathf.Min(0, indiceCouleurBois);
                majRappelCouleur(Global.couleursBoisIcones[indiceCouleurBois],Global.sCouleursBois[indiceCouleurBois]);
                break;

            case 7:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursPiste.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursPiste[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                majRappelCouleur(Global.couleursPiste[indiceCouleurPiste],Global.sCouleursPiste[indiceCouleurPiste]);
                break;

            // Any other value, such as 0 or 8, shows the ground palette, but objetSelec keeps that
            // value, so changeCouleurAction then matches no case.
            default:
                foreach (Toggle t in lesToggles)
                {
                    t.GetComponent<CanvasGroup>().alpha = 0;
                    t.interactable = false;
                    if (indiceCouleur < Global.couleursTerrain.Length)
                    {
                        t.GetComponent<CanvasGroup>().alpha = 1;
                        t.interactable = true;
                        t.transform.GetChild(1).GetComponent<Image>().color = Global.couleursTerrain[indiceCouleur];
                        indiceCouleur++;
                    }
                }
                majRappelCouleur(Global.couleursTerrain[indiceCouleurTerrain],Global.sCouleursTerrain[indiceCouleurTerrain]);
                break;
        }
    }

    /// <summary>
    /// Toggle events fire both when a toggle turns off and when it turns on. Acting only on a
    /// toggle whose isOn is true means a change of selection applies just the newly chosen color.
    /// The toggle is found by the name "ToggleCouleur" followed by the index; if there is no such
    /// object or Toggle, nothing happens.
    /// </summary>
    public void changeCouleur(int indiceCouleur)
    {
        GameObject monToggle;
        monToggle = GameObject.Find("ToggleCouleur" + indiceCouleur.ToString());
        if (monToggle!=null)
        {
            Toggle t;
            t = monToggle.GetComponent<Toggle>();
            
            if (t!=null)
            {
                if (t.isOn)
                {
                    changeCouleurAction(indiceCouleur);
                }                
            }
        }
        

    }

    /// <summary>
    /// The swatch defaults to couleursRaquette[0] with an empty name, and that is what
    /// majRappelCouleur shows when objetSelec matches no case. For example, after
    /// selectionnerObjet(0), the material colors stay unchanged.
    /// </summary>
    public void changeCouleurAction(int indiceCouleur, bool bGalva = false)
    {
        Color couleurChoisie = Global.couleursRaquette[0];
        string nomCouleurChoisie = "";


        // bGalva forces the post branch whatever part is selected.
        switch (bGalva ? 3 : objetSelec)
        {
            case 2:
                couleurChoisie = Global.couleursRaquette[indiceCouleur];
                nomCouleurChoisie = Global.sCouleursRaquette[indiceCouleur];
                indiceCouleurRaquette = indiceCouleur;
                materiauRaquette.color = couleurChoisie;
                // Both ground-related cases ask the left fronton to redraw its lines after the
                // material changes.
                frontonGauche.majLignesTerrain();
                break;

            case 1:
                couleurChoisie = Global.couleursTerrain[indiceCouleur];
                nomCouleurChoisie = Global.sCouleursTerrain[indiceCouleur];
                indiceCouleurTerrain = indiceCouleur;
                materiauTerrain.color = couleurChoisie;
                frontonGauche.majLignesTerrain();
                break;

            case 3:
                couleurChoisie = Global.tabCouleur[indiceCouleur];
                nomCouleurChoisie = Global.tabNomCouleur[indiceCouleur];

                // The stainless color and name replace the palette entry, yet indiceCouleurPoteaux
                // still records the palette index passed in.
                if (bGalva)
                {
                    couleurChoisie = Global.couleurInox;
                    nomCouleurChoisie = Global.sCouleurInox;
                }

                indiceCouleurPoteaux = indiceCouleur;
                matPoteaux.color = couleurChoisie;
                Color couleurEntretoise = couleurChoisie;
                if (!Global.bEntretoiseVisible) couleurEntretoise.a = 0;
                matEntretoises.color = couleurEntretoise;
                break;

            case 4:
                couleurChoisie = Global.tabCouleur[indiceCouleur];
                nomCouleurChoisie = Global.tabNomCouleur[indiceCouleur];

                indiceCouleurGrilles = indiceCouleur;
                matGrilles.color = couleurChoisie;
                // For grille types 3 and up, every grille in the scene whose perso is below 3 is
                // asked to rebuild its mesh with that same perso value.
                if (Global.typeGrille>=3)
                {
                    grille[] lesGrilles = (grille[])FindObjectsOfType(typeof(grille));
                    foreach(grille g in lesGrilles)
                    {
                        if (g.perso<3)
                        {
                            g.changeMesh(g.perso);
                        }
                    }
                }

                matGrillesHautBut.color = couleurChoisie;
                break;

            case 5:
                // Indices above 2 fall back to 0; for example, 4 gives the first plastic color.
                // The material takes the couleursPlastique color, while the swatch is shown with
                // the matching couleursPlastiqueIcones entry.
                indiceCouleur = indiceCouleur > 2 ? 0 : indiceCouleur;
                couleurChoisie = Global.couleursPlastique[indiceCouleur];
                nomCouleurChoisie = Global.sCouleursPlastique[indiceCouleur];
                indiceCouleurPlastique = indiceCouleur;
                materiauPlastique.color = couleurChoisie;
                couleurChoisie = Global.couleursPlastiqueIcones[indiceCouleur];
                break;

            case 6:
                indiceCouleur = Mathf.Min(0, indiceCouleur);
                couleurChoisie = Global.couleursBois[indiceCouleur];
                nomCouleurChoisie = Global.sCouleursBois[indiceCouleur];
                indiceCouleurBois = indiceCouleur;
                materiauBois.color = couleurChoisie;
                couleurChoisie = Global.couleursBoisIcones[indiceCouleur];
                break;

            case 7:
                couleurChoisie = Global.couleursPiste[indiceCouleur];
                nomCouleurChoisie = Global.sCouleursPiste[indiceCouleur];
                indiceCouleurPiste = indiceCouleur;
                materiauPiste.color = couleurChoisie;
                // The track also takes a texture from texturePiste at the same index, so that
                // array must be as long as couleursPiste.
                materiauPiste.mainTexture = Global.texturePiste[indiceCouleur];
                break;

        }

        majRappelCouleur(couleurChoisie, nomCouleurChoisie);

    }



    /// <summary>
    /// The swatch is the Image on the reminder's child at index 2. The text field shows the color
    /// name.
    /// </summary>
    public void majRappelCouleur(Color couleurChoisie, string texteCouleurChoisie)
    {
        imageRappelCouleur.transform.GetChild(2).GetComponent<Image>().color = couleurChoisie;
        UITextCouleurchoisie.text = texteCouleurChoisie;
    }
}
