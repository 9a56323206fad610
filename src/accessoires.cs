/*
 * Handles a placed accessory object under a parent object. A click hands the object, its parent
 * and its stored name and index to the supprimeAccessoire script, then shows the alert panel. This
 * happens only when no UI element is under the pointer and Global.bAccessoiresEffacables is true.
 * majPareFilet and affMasqueAttaches each show at most one child of the grilleparefilet or
 * poteauAttaches objects. The child is chosen from Global height values for one side, which
 * definirParent picks from the parent's name and recupTaillePareBallon reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class accessoires : MonoBehaviour
{
    /// <summary>
    /// Read by OnClick and passed as the index to lancerAlerte; it stays -1 until something assigns
    /// it.
    /// </summary>
    public int indicePos = -1;
    public string nomAccessoire = "";
    public string sensOuverture = "";
    private GameObject palissadeParent;
    /// <summary>
    /// Side number set by definirParent: 1, 2 or 3 from the parent's name, otherwise left unchanged
    /// from its starting 0. It selects which Global height pair majPareFilet and
    /// recupTaillePareBallon use.
    /// </summary>
    private int palissadeFronton;
    public bool bHorsLigne;
    public supprimeAccessoire scriptSuppression;
    public CanvasGroup PanneauAlertes;
    public GameObject AlerteAccessoire;
    public Renderer rPortail1m;
    public Renderer rPortail2m;
    public Renderer rPortail3m;

    // Start is called before the first frame update
    void Start()
    {
        // Objects are found by name once, so PanelAlertes and CanvasAlertes must exist when Start
        // runs. The accessory alert is child index 6 of the panel, so reordering that panel's
        // children changes which alert is shown.
        PanneauAlertes = GameObject.Find("PanelAlertes").GetComponent<CanvasGroup>();
        AlerteAccessoire = GameObject.Find("PanelAlertes").transform.GetChild(6).gameObject;
        scriptSuppression = GameObject.Find("CanvasAlertes").GetComponent<supprimeAccessoire>();
    }
    
    void Update()
    {
        
    }
    
    void OnClick() {
        // Skipped while the pointer is over a UI element, so clicks on panels drawn above the
        // scene don't reach the accessory.
        if (!EventSystem.current.IsPointerOverGameObject() && Global.bAccessoiresEffacables)
        {
            palissadeParent = this.gameObject.transform.parent.gameObject;
            // Reads this component's own indicePos and nomAccessoire through GetComponent on the
            // same object.
            int indexAccessoire = this.gameObject.GetComponent<accessoires>().indicePos;
            string nomAccessoireSuppr = this.gameObject.GetComponent<accessoires>().nomAccessoire;
            // The alert script receives the data before the panel is made visible, so it is set up
            // by the time the user sees it.
            scriptSuppression.lancerAlerte(this.gameObject, palissadeParent, nomAccessoireSuppr, indexAccessoire);
            afficheAlerte();
        }
    }

    private void afficheAlerte()
    {
        // Alpha, interactable and blocksRaycasts are all set so the panel is both visible and able
        // to receive clicks.
        PanneauAlertes.alpha = 1;
        PanneauAlertes.interactable = true;
        PanneauAlertes.blocksRaycasts = true;
        AlerteAccessoire.SetActive(true);
    }

    private void definirParent()
    {
        palissadeParent = this.gameObject.transform.parent.gameObject;
        // The checks run in this order, so a name containing both Bas and Gauche maps to 1.
        if (palissadeParent.name.Contains("Bas"))
        {
            palissadeFronton = 1;
        }
        else if (palissadeParent.name.Contains("Gauche"))
        {
            palissadeFronton = 2;
        }
        else if (palissadeParent.name.Contains("Droite"))
        {
            palissadeFronton = 3;
        }
    }

    public void majPareFilet()
    {
        // Nothing is shown unless both the grilleparefilet45 and grilleparefilet140 scripts are
        // found among the children. If only the 45 one is found, its five children are hidden and
        // stay hidden.
        grilleparefilet45 scriptPareFilet45 = this.gameObject.GetComponentInChildren<grilleparefilet45>();
        if(scriptPareFilet45 != null)
        {
            // All children are hidden first so that at most one stays active after the switch.
            scriptPareFilet45.transform.GetChild(0).gameObject.SetActive(false);
            scriptPareFilet45.transform.GetChild(1).gameObject.SetActive(false);
            scriptPareFilet45.transform.GetChild(2).gameObject.SetActive(false);
            scriptPareFilet45.transform.GetChild(3).gameObject.SetActive(false);
            scriptPareFilet45.transform.GetChild(4).gameObject.SetActive(false);
            grilleparefilet140 scriptPareFilet140 = this.gameObject.GetComponentInChildren<grilleparefilet140>();
            if (scriptPareFilet140 != null)
            {
                scriptPareFilet140.transform.GetChild(0).gameObject.SetActive(false);
                scriptPareFilet140.transform.GetChild(1).gameObject.SetActive(false);
                scriptPareFilet140.transform.GetChild(2).gameObject.SetActive(false);

                definirParent();
                // Every case applies the same rule to its side's Global values. With
                // hauteurCadresDefaut at 2 or less, child (hauteurPareBallonDefaut - 2) of the 45
                // object is shown, e.g. 2 gives child 0 and 6 gives child 4. With
                // hauteurCadresDefaut at 3 and hauteurPareBallonDefaut above 3, child (value - 4)
                // of the 140 object is shown, e.g. 5 gives child 1. Other hauteurCadresDefaut
                // values show nothing.
                switch (palissadeFronton)
                {
                    // Side 0 applies when the parent's name matched none of the three words and no
                    // earlier call set another value.
                    case 0: {
                                if(Global.hauteurCadresDefaut0 <= 2)
                                {
                                    if (Global.hauteurPareBallonDefaut0 > 0) {
                                        scriptPareFilet45.transform.GetChild(Global.hauteurPareBallonDefaut0 - 2).gameObject.SetActive(true);
                                    }
                                }else if(Global.hauteurCadresDefaut0 == 3)
                                {
                                    if (Global.hauteurPareBallonDefaut0 > 3)
                                    {
                                        scriptPareFilet140.transform.GetChild(Global.hauteurPareBallonDefaut0 - 4).gameObject.SetActive(true);
                                    }
                                }
                                break;
                            }
                    case 1:
                        {
                            if (Global.hauteurCadresDefaut1 <= 2)
                            {
                                if (Global.hauteurPareBallonDefaut1 > 0)
                                {
                                    scriptPareFilet45.transform.GetChild(Global.hauteurPareBallonDefaut1 - 2).gameObject.SetActive(true);
                                }
                            }
                            else if (Global.hauteurCadresDefaut1 == 3)
                            {
                                if (Global.hauteurPareBallonDefaut1 > 3)
                                {
                                    scriptPareFilet140.transform.GetChild(Global.hauteurPareBallonDefaut1 - 4).gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case 2:
                        {
                            if (Global.hauteurCadresDefaut2 <= 2)
                            {
                                if (Global.hauteurPareBallonDefaut2 > 0)
                                {
                                    scriptPareFilet45.transform.GetChild(Global.hauteurPareBallonDefaut2 - 2).gameObject.SetActive(true);
                                }
                            }
                            else if (Global.hauteurCadresDefaut2 == 3)
                            {
                                if (Global.hauteurPareBallonDefaut2 > 3)
                                {
                                    scriptPareFilet140.transform.GetChild(Global.hauteurPareBallonDefaut2 - 4).gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                    case 3:
                        {
                            if (Global.hauteurCadresDefaut3 <= 2)
                            {
                                if (Global.hauteurPareBallonDefaut3 > 0)
                                {
                                    scriptPareFilet45.transform.GetChild(Global.hauteurPareBallonDefaut3 - 2).gameObject.SetActive(true);
                                }
                            }
                            else if (Global.hauteurCadresDefaut3 == 3)
                            {
                                if (Global.hauteurPareBallonDefaut3 > 3)
                                {
                                    scriptPareFilet140.transform.GetChild(Global.hauteurPareBallonDefaut3 - 4).gameObject.SetActive(true);
                                }
                            }
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// Hides all five attachment children. When bAfficher is true, it then shows at most one of
    /// them, chosen from this side's heights.
    /// </summary>
    public void affMasqueAttaches(bool bAfficher)
    {
        poteauAttaches scriptPoteauAttaches = this.gameObject.GetComponentInChildren<poteauAttaches>();
        if (scriptPoteauAttaches != null)
        {
            scriptPoteauAttaches.transform.GetChild(0).gameObject.SetActive(false);
            scriptPoteauAttaches.transform.GetChild(1).gameObject.SetActive(false);
            scriptPoteauAttaches.transform.GetChild(2).gameObject.SetActive(false);
            scriptPoteauAttaches.transform.GetChild(3).gameObject.SetActive(false);
            scriptPoteauAttaches.transform.GetChild(4).gameObject.SetActive(false);

            if (bAfficher)
            {
                definirParent();

                // Element 0 is the hauteurPareBallonDefaut value and element 1 the
                // hauteurCadresDefaut value.
                int[] taillePareBallon = recupTaillePareBallon();

                // A value of 2 or 3 shows child 0 or 1 only when the hauteurCadresDefaut value is
                // lower. For example, 3 with frames 2 shows child 1, but 3 with frames 3 shows
                // none. Values 4, 5 and 6 show children 2, 3 and 4 regardless of frames, and any
                // other value shows nothing.
                switch (taillePareBallon[0])
                {
                    case 2: {
                                if (taillePareBallon[1] < taillePareBallon[0]) { 
                                    scriptPoteauAttaches.transform.GetChild(0).gameObject.SetActive(true);
                                }
                                break;
                            }
                    case 3:
                        {
                            if (taillePareBallon[1] < taillePareBallon[0])
                            {
                                scriptPoteauAttaches.transform.GetChild(1).gameObject.SetActive(true);
                            }
                            break;
                        }
                    case 4:
                        {
                            scriptPoteauAttaches.transform.GetChild(2).gameObject.SetActive(true);
                            break;
                        }
                    case 5:
                        {
                            scriptPoteauAttaches.transform.GetChild(3).gameObject.SetActive(true);
                            break;
                        }
                    case 6:
                        {
                            scriptPoteauAttaches.transform.GetChild(4).gameObject.SetActive(true);
                            break;
                        }
                }
            }
             
        }
    }

    /// <summary>
    /// Returns the hauteurPareBallonDefaut and hauteurCadresDefaut values for the current
    /// palissadeFronton; any value outside 0 to 3 falls back to side 0. definirParent must run
    /// first for the side to match the parent.
    /// </summary>
    private int[] recupTaillePareBallon()
    {
        int pareBallon;
        int hauteurCadres;
        switch (palissadeFronton)
        {
            case 0: {
                        pareBallon = Global.hauteurPareBallonDefaut0;
                        hauteurCadres = Global.hauteurCadresDefaut0;
                        break;
                    }
            case 1:
                {
                    pareBallon = Global.hauteurPareBallonDefaut1;
                    hauteurCadres = Global.hauteurCadresDefaut1;
                    break;
                }
            case 2:
                {
                    pareBallon = Global.hauteurPareBallonDefaut2;
                    hauteurCadres = Global.hauteurCadresDefaut2;
                    break;
                }
            case 3:
                {
                    pareBallon = Global.hauteurPareBallonDefaut3;
                    hauteurCadres = Global.hauteurCadresDefaut3;
                    break;
                }
            default:
                {
                    pareBallon = Global.hauteurPareBallonDefaut0;
                    hauteurCadres = Global.hauteurCadresDefaut0;
                    break;
                }
        }
        return new int[2]{ pareBallon, hauteurCadres };
    }

    

}
