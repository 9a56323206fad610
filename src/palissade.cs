/*
 * Lays out one long side of a fence as a row of 25 cm cells and turns that row into posts, grids,
 * goals and accessories in the scene. majLigne derives the cell count and the centre and quarter
 * cells from the field length. creerTableaux and the set* helpers write fixed items into parallel
 * string arrays, remplirIntervalles fills the remaining gaps with grille1m, grille1m55 and
 * grille2m runs, and construireLigne instantiates one prefab per run of equal names before
 * creerBlocsCapteurs places the accessory sensors. The cell arrays are indexed from 1 and resized
 * together to nbCases + 1. Accessories are added or removed through ajoutAccessoire and
 * suppressionAccessoire, which either patch the built line in place or rebuild it and replay the
 * other accessories. Settings live in static Global fields, and most UI handlers update them, then
 * call majLigne on this line and on palissadeBas.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Linq;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// Each instance drives one side line. ligneActu is 1 when the GameObject name contains "Bas" and 0
/// otherwise, and that value picks rotations, offsets, height defaults and which sensor child
/// containers are used.
/// </summary>
public class palissade : MonoBehaviour {
    public Global scriptGlobal;
    public piste scriptPiste;

    /// <summary>
    /// Usable line length in centimetres and the same value rounded to a multiple of 50, both set
    /// by majLigne. longueurArrondie also bounds how far construireLigne may place objects.
    /// </summary>
    private int longueur, longueurArrondie;
    /// <summary>
    /// nbCases is the count of 25 cm cells and is always odd. After majLigne, case50, case25 and
    /// case75 are the centre and quarter cells, all odd, so they fall on post cells.
    /// </summary>
    private int nbCases, case50, case25, case75;
    /// <summary>
    /// Goal cells for 1 m and 2 m spacing, derived in majLigne from case50 and the gap around a
    /// centred grid.
    /// </summary>
    private int case25But1m, case75But1m, case25But2m, case75But2m;
    /// <summary>
    /// Copied from the static piste values when the component is created and copied again at each
    /// majLigne call, so the value read at rebuild time is the one used.
    /// </summary>
    private int longueurTerrain = piste.longueurTerrain;
    private int largeurTerrain = piste.largeurTerrain;

    /// <summary>
    /// Set when an accessory is added or removed on the top line (ligneActu 0). The next
    /// construireLigne then refreshes both frontons and clears the flag.
    /// </summary>
    private bool bInsertAccessoire;
    /// <summary>
    /// Counters of PMR and floor accessories on this line. suppressionAccessoire reads them to
    /// decide which overflow depth still applies once one kind is gone.
    /// </summary>
    public int countNbPMR, countNbPoubelles;

    public fronton frontonRef;
    public fronton frontonRefGauche;
    public palissade palissadeBas;
    public Material matGrille;
    public Material matGrilleHautBut;
    public majUIcouleurs scriptCouleur;
    private bool bDeplacee;
    /// <summary>
    /// 0 for the top line and 1 for the bottom line. Only Start sets it, to 1 when the name
    /// contains "Bas".
    /// </summary>
    private int ligneActu;
    /// <summary>
    /// Running x offset in world units, advanced by construireLigne. Once the line is built it
    /// holds the line length, which is used to centre the line and its sensors.
    /// </summary>
    public float posObjets;
    bool test;
    /// <summary>
    /// Containers shared by both lines. Start picks one child of each for this line.
    /// </summary>
    public GameObject conteneurCapteurs, ConteneurCapteurs1m, ConteneurCapteurs2m, ConteneurCapteurs3m,
        ConteneurCapteursAssisDebout, ConteneurCapteursPoubelle, ConteneurCapteursCoffre;

    /// <summary>
    /// This line's children of the shared containers, chosen in Start. creerBlocsCapteurs empties
    /// them and fills them again on every call.
    /// </summary>
    private GameObject ConteneurCapteursAssisDeboutPalissade, ConteneurCapteursPoubellePalissade,
        ConteneurCapteursCoffrePalissade, conteneurCapteurs1mPalissade, conteneurCapteurs2mPalissade,
        conteneurCapteurs3mPalissade;

    /// <summary>
    /// Holds the pending between-grids accessory. ajoutAccessoire sets it, and insererAccessoire
    /// consumes it and resets it to 0.
    /// </summary>
    private int positionInterAccessoire;
    public grille premiereGrille;
    public grille derniereGrille;
    public Material matInox;
    public Toggle toggleHauteurPanierBasketButBrGauche0;
    public Toggle toggleHauteurPanierBasketButBrDroite0;
    public Toggle toggleHauteurPanierBasketGauche2m;
    public Toggle toggleHauteurPanierBasketGauche3m;
    public Toggle toggleHauteurPanierBasketDroite2m;
    public Toggle toggleHauteurPanierBasketDroite3m;
    public Toggle toggleButBrGauche0;
    public Toggle toggleButBrDroite0;

    /// <summary>
    /// Per-cell arrays with index 0 left empty. tabBase holds the post/interval pattern and
    /// tabConstruction the items to build. tabObjetsBase holds fixed items that block sensors,
    /// tabAccessoires1m/2m/3m hold "OK" where a sensor fits, and the others hold the names of
    /// placed accessories.
    /// </summary>
    public string[] tabBase = new string[10], tabObjetsBase = new string[10], tabConstruction = new string[10],
        tabAccessoiresConstruction = new string[10], tabAccessoires1m = new string[10],
        tabAccessoires2m = new string[10], tabAccessoires3m = new string[10], tabAccessoiresPoubelle = new string[10],
        tabAccessoiresAssisDebout = new string[10], tabAccessoiresCoffre = new string[10];

    /// <summary>
    /// Name of the pending accessory. An empty string means nothing is pending, and then
    /// creerTableaux rebuilds the line instead of inserting into it.
    /// </summary>
    private string nomInterAccessoire = "";

    //liste des poteaux de la ligne
    public List<poteau> listePoteaux = new List<poteau>();

    // --- NOUVEAU SYSTEME DE GESTION DES POTEAUX ---
    private FenceSystem.RehausseurPoteaux _rehausseur;

    /// <summary>
    /// Creates the post raiser before any call to majRehaussePoteaux, which relies on it.
    /// </summary>
    void Awake() {
        _rehausseur = new FenceSystem.RehausseurPoteaux();
    }

    // Start is called before the first frame update
    void Start() {
        // The bottom line takes child 0 of the 1m/2m/3m containers and child 1 of the floor
        // containers, and the top line takes the opposite children, so the two lines never fill
        // the same container.
        if (gameObject.name.Contains("Bas")) {
            ligneActu = 1;
            conteneurCapteurs1mPalissade = ConteneurCapteurs1m.transform.GetChild(0).gameObject;
            conteneurCapteurs2mPalissade = ConteneurCapteurs2m.transform.GetChild(0).gameObject;
            conteneurCapteurs3mPalissade = ConteneurCapteurs3m.transform.GetChild(0).gameObject;
            ConteneurCapteursAssisDeboutPalissade = ConteneurCapteursAssisDebout.transform.GetChild(1).gameObject;
            ConteneurCapteursPoubellePalissade = ConteneurCapteursPoubelle.transform.GetChild(1).gameObject;
            ConteneurCapteursCoffrePalissade = ConteneurCapteursCoffre.transform.GetChild(1).gameObject;
        } else {
            conteneurCapteurs1mPalissade = ConteneurCapteurs1m.transform.GetChild(1).gameObject;
            conteneurCapteurs2mPalissade = ConteneurCapteurs2m.transform.GetChild(1).gameObject;
            conteneurCapteurs3mPalissade = ConteneurCapteurs3m.transform.GetChild(1).gameObject;
            ConteneurCapteursAssisDeboutPalissade = ConteneurCapteursAssisDebout.transform.GetChild(0).gameObject;
            ConteneurCapteursPoubellePalissade = ConteneurCapteursPoubelle.transform.GetChild(0).gameObject;
            ConteneurCapteursCoffrePalissade = ConteneurCapteursCoffre.transform.GetChild(0).gameObject;
        }
    }

    /// <summary>
    /// Recomputes the cell grid for the current field length and rebuilds the arrays. With
    /// bRazAccessoires true it first wipes every child and array. With false it merges
    /// tabAccessoiresConstruction back in, and creerTableaux skips setCasesAngles, which is the
    /// step that instantiates the line.
    /// </summary>
    public void majLigne(bool bRazAccessoires = true) {
        RazLigne(bRazAccessoires ? null : tabAccessoiresConstruction, bRazAccessoires);
        // Reads the current field size again, since piste may have changed it since the last call.
        longueurTerrain = piste.longueurTerrain;
        largeurTerrain = piste.largeurTerrain;

        //calcul de la longueur de la ligne (longueur du terrain - les angles ronds * le nb d'angles ronds)
        int longueurAngleGrille = 0;
        // Each corner grid takes its catalogue size minus 100 cm from the line, counted twice for
        // the two ends. For example, a size of 150 removes 2 × 50 = 100 cm. angleType 0 and 3
        // remove nothing here.
        if (Global.angleType == 1) {
            longueurAngleGrille = 2 * (Mathf.FloorToInt(uint.Parse(Global.tailleObjets["grilleAngleRond"].ToString())) -
                                       100);
        } else if (Global.angleType == 2) {
            longueurAngleGrille = 2 *
                                  (Mathf.FloorToInt(uint.Parse(Global.tailleObjets["grilleAngleDroit"].ToString())) -
                                   100);
        }

        // The 200 cm accounts for the end allowance. For example, a 2000 cm field with square
        // corners gives 2000 − 200 − 0 = 1800.
        longueur = longueurTerrain - 200 - longueurAngleGrille;
        // Math.Round uses banker's rounding by default: 1825 gives 36.5 → 36 → 1800, while 1875
        // gives 37.5 → 38 → 1900.
        longueurArrondie = (int)Math.Round(longueur / 50d) * 50;

        // longueurArrondie is a multiple of 50, so × 4 / 100 is even and nbCases is always odd.
        // For example, 1800 gives 73 cells, with odd cells for posts and even cells for intervals.
        nbCases = longueurArrondie * 4 / 100 + 1; //on va de 25 en 25cm 
        // Middle cell before the parity correction below. For example, 73 cells give 37.
        case50 = (nbCases + 1) / 2;
        Debug.Log("case centrale  " + case50);
        //trouver la case + grille au milieu à 25 %
        float caseBrute = (nbCases - 1) / 4f;
        if (caseBrute % 2 == 0) {
            case25 = (int)caseBrute + 1;
        } else if (caseBrute - Mathf.Floor(caseBrute) != 0) {
            if (Mathf.FloorToInt(caseBrute) % 2 == 0) {
                case25 = (int)caseBrute + 1;
            } else if (Mathf.FloorToInt(caseBrute) % 2 != 0) {
                case25 = (int)caseBrute + 2;
            }
        } else {
            case25 = (int)caseBrute;
        }

        // Mirrors case25 from the right end. nbCases and case25 are both odd, so the difference is
        // even and case75 = nbCases − case25 + 1. For example, 73 − 19 + 1 = 55, which is 18 cells
        // from the end, like case25.
        caseBrute = nbCases - case25;
        if (caseBrute % 2 == 0) {
            case75 = (int)caseBrute + 1;
        } else {
            case75 = (int)caseBrute;
        }

        int[] nbGrilles = getNbGrilles(longueurTerrain);
        // Same length as the one used in checkGrillesCentrees: the field minus 200, minus another
        // 200 whenever angleType is above 0.
        int longueurLigne = longueurTerrain - 200;
        int s200 = 0;
        if (Global.angleType > 0) {
            s200 = 200;
        }

        longueurLigne = longueurLigne - s200;
        bool bNbMetresPair;
        bool bMetresEntiers;
        bool bNb2mPair;
        bool b2mEntiers;
        // Parity flags of the line length in metres and in 2 m units. For example, 1800 cm is 18 m
        // (even, whole) and 9 × 2 m (odd, whole).
        bNbMetresPair = (longueurLigne / 100f % 2 == 0);
        bMetresEntiers = (longueurLigne / 100f % 1 == 0);
        bNb2mPair = (Mathf.FloorToInt(longueurLigne / 200f) % 2 == 0);
        b2mEntiers = (longueurLigne / 200f % 1 == 0);
        bool bMetresNonEntiers = false;
        bool bNb2mImpairAvecReste = false;
        // Set only when the metre count has a remainder. For example, 1850 cm → 18.5 m.
        if (!bNbMetresPair && !bMetresEntiers) {
            bMetresNonEntiers = true;
        }

        // Set when the 2 m count has a remainder and an odd floor. For example, 1850 cm → 9.25,
        // floor 9.
        if (!bNb2mPair && !b2mEntiers) {
            bNb2mImpairAvecReste = true;
        }

        print(case50);
        // Makes case50 odd so the centre lands on a post cell. Without a volley post and with both
        // remainder flags, an odd value moves two cells to the next post. For example, field 2050
        // gives 75 cells and case50 38, which is even, so it becomes 39.
        if (!Global.bVolley && (bMetresNonEntiers && bNb2mImpairAvecReste)) {
            case50 += case50 % 2 != 0 ? 2 : 1;
        } else {
            case50 += case50 % 2 != 0 ? 0 : 1;
        }

        Debug.Log("grille centrale corrigée  " + case50);
        // Index [0] flags a centred grille2m, [1] a centred grille1m55 and [2] a centred grille1m.
        // The gaps to the grid's end posts match the spans remplirIntervalles writes: 4/4 cells
        // for 2 m, 4 left and 2 right for grille1m55, 2/2 for grille1m.
        bool[] grillesCentrees = checkGrillesCentrees();

        int ecartCentre = grillesCentrees[0] ? 4 : grillesCentrees[2] ? 2 : 0;
        int ecartGauche = grillesCentrees[1] ? 4 : ecartCentre;

        int ecartDroite = grillesCentrees[1] ? 2 : ecartCentre;

        //trouver la case 25 des buts bresiliens
        //avec les ecart 
        //but avec ecart 2 m
        int restDemi = case50 - ecartGauche;
        // rest and restDemi start equal and both drop by 8 cells (one 2 m grid) per pass, while q
        // rises by 8. The loop stops on the first pass where q is no longer below restDemi.
        int q = ecartGauche;
        int rest = case50 - ecartGauche;
        do {
            rest -= 8;
            q += 8;
            restDemi -= 8;
        } while (q < restDemi);


        // Trace with case50 37 and gap 4: restDemi goes 33 → 25 → 17 while q goes 4 → 12 → 20, so
        // case25But2m = 17 + 4 = 21. Then 16 > 21 is false, so case25But1m = 21 − 2 = 19.
        case25But2m = rest + 4;
        // but avec ecart 1m
        case25But1m = q - 4 > restDemi + 4 ? case25But2m + 2 : case25But2m - 2;

        Debug.Log("case25 : " + case25But2m + ", " + case25But1m);

        //trouver la case 75 des buts bresiliens
        restDemi = case50 + ecartDroite;
        // On the right, rest climbs while restDemi falls. For case50 37 and gap 4: q goes 4 → 12 →
        // 20 → 28 and restDemi 41 → 33 → 25 → 17, so rest ends at 65 and case75But2m = 61. Since
        // 24 > 21, case75But1m = 59.
        q = ecartDroite;
        rest = case50 + ecartDroite;
        do {
            rest += 8;
            q += 8;
            restDemi -= 8;
        } while (q < restDemi);

        case75But2m = rest - 4;
        case75But1m = q - 4 > restDemi + 4 ? case75But2m - 2 : case75But2m + 2;

        Debug.Log("case75 : " + case75But2m + ", " + case75But1m);

        // Rebuilds the arrays for the new cell count. When bRazAccessoires is true this call also
        // runs setCasesAngles, which instantiates the line.
        creerTableaux(null, bRazAccessoires);
    }

    /// <summary>
    /// Takes one of two paths. If bRazAccessoires is false or an array is given, it merges
    /// accessory names through creerTableaux. Otherwise it wipes the line: it destroys every child,
    /// clears the cell arrays and counters, and resets this line's overflow depth in Global.
    /// </summary>
    public void RazLigne(string[] tabAccessoireInter, bool bRazAccessoires = true) {
        if (!bRazAccessoires) {
            tabAccessoireInter = tabAccessoiresConstruction;
        }

        if (tabAccessoireInter != null) {
            creerTableaux(tabAccessoireInter, bRazAccessoires);
        } else {
            // Destroy takes effect at the end of the frame, so the destroyed children are still in
            // the hierarchy for the rest of this frame.
            foreach (Transform child in gameObject.transform) {
                Destroy(child.gameObject);
            }

            Array.Clear(tabObjetsBase, 0, tabBase.Length);
            Array.Clear(tabConstruction, 0, tabConstruction.Length);
            Array.Clear(tabAccessoires1m, 0, tabAccessoires1m.Length);
            Array.Clear(tabAccessoires2m, 0, tabAccessoires2m.Length);
            Array.Clear(tabAccessoires3m, 0, tabAccessoires3m.Length);
            Array.Clear(tabAccessoiresPoubelle, 0, tabAccessoiresPoubelle.Length);
            Array.Clear(tabAccessoiresAssisDebout, 0, tabAccessoiresAssisDebout.Length);
            Array.Clear(tabAccessoiresCoffre, 0, tabAccessoiresCoffre.Length);
            // Returns the line to the origin so construireLigne lays objects out from x = 0.
            // deplacePalissade later centres the line and moves it beside the fronton.
            gameObject.transform.position = new Vector3(0, 0, 0);
            gameObject.transform.Rotate(new Vector3(0, 0, 0));
            countNbPMR = 0;
            countNbPoubelles = 0;
            // Each line owns one overflow value: the top line resets accessoireDepassePisteHaut
            // and the bottom line resets accessoireDepassePisteBas.
            if (ligneActu == 0) {
                Global.accessoireDepassePisteHaut = 0;
            } else {
                Global.accessoireDepassePisteBas = 0;
            }

            Array.Clear(tabBase, 0, tabBase.Length);
            Array.Clear(tabAccessoiresConstruction, 0, tabAccessoiresConstruction.Length);
        }
    }

    /// <summary>
    /// With null, it sizes every cell array to nbCases + 1 and writes the fixed items. Otherwise it
    /// merges accessory names into tabAccessoiresConstruction, then either rebuilds or places the
    /// pending accessory.
    /// </summary>
    private void creerTableaux(string[] tabAccessoireInter, bool bRazAccessoires = true) {
        if (tabAccessoireInter == null) {
            Array.Resize(ref tabBase, nbCases + 1);
            Array.Resize(ref tabObjetsBase, nbCases + 1);
            Array.Resize(ref tabConstruction, nbCases + 1);
            Array.Resize(ref tabAccessoires1m, nbCases + 1);
            Array.Resize(ref tabAccessoires2m, nbCases + 1);
            Array.Resize(ref tabAccessoires3m, nbCases + 1);
            Array.Resize(ref tabAccessoiresPoubelle, nbCases + 1);
            Array.Resize(ref tabAccessoiresAssisDebout, nbCases + 1);
            Array.Resize(ref tabAccessoiresCoffre, nbCases + 1);

            // Odd cells start as posts and even cells as intervals. For example, 73 cells give 37
            // posts and 36 intervals.
            for (int i = 1; i < tabBase.Length; i++) {
                if (i % 2 == 0) {
                    tabBase[i] = "intervalle";
                } else {
                    tabBase[i] = "poteau1";
                }
            }

            // The order matters. setButsBresiliens runs after setPoteauBasket because a goal on a
            // side overwrites case25 or case75 and can restore the basket post when it is removed.
            setPoteauVolley(Global.bVolley);
            setPoteauBasket(0, Global.bPanierBasketLateralGauche);
            setPoteauBasket(1, Global.bPanierBasketLateralDroite);
            setButsBresiliens(Global.bButBresilienGauche, Global.bButBresilienDroite);
            // Array.Resize keeps the existing entries, so merged accessory names survive a change
            // in cell count, up to the new length.
            Array.Resize(ref tabAccessoiresConstruction, nbCases + 1);

            // setCasesAngles ends in calculeAccessoires(true), which fills the gaps, flags sensors
            // and instantiates the line.
            if (bRazAccessoires == true) {
                setCasesAngles();
            }
        } else {
            // Only non-null names overwrite, so the accessories already recorded stay when a new
            // one is merged. The last cell is not copied.
            for (int i = 1; i < tabAccessoireInter.Length - 1; i++) {
                if (tabAccessoireInter[i] != null) {
                    tabAccessoiresConstruction[i] = tabAccessoireInter[i];
                }
            }

            // With no pending accessory and bRazAccessoires true, the line is fully rebuilt
            // through majLigne(true). With a pending one, setAccessoire places it into the already
            // built line.
            if (nomInterAccessoire == "") {
                if (bRazAccessoires == true) {
                    majLigne(true);
                }
            } else {
                setAccessoire();
            }

            // bReconstruitLigne is false, so this only refills gaps and sensor flags when
            // bRazAccessoires is true. Scene objects are not rebuilt here.
            calculeAccessoires(false, bRazAccessoires);
        }
    }

    /// <summary>
    /// Writes the flag back to Global and marks case50. When the post is turned off, nulling
    /// tabConstruction lets remplirIntervalles treat the centre as free.
    /// </summary>
    private void setPoteauVolley(bool bActiver) {
        Global.bVolley = bActiver;
        if (bActiver) {
            tabBase[case50] = "poteauVolley";
            tabConstruction[case50] = tabBase[case50];
            tabObjetsBase[case50] = tabBase[case50];
        } else {
            tabBase[case50] = "poteau1";
            tabConstruction[case50] = null;
            tabObjetsBase[case50] = null;
        }
    }

    /// <summary>
    /// gaucheDroite 0 uses case25 and any other value uses case75. When a Brazilian goal is on that
    /// side it owns the cell, so the basket is only recorded in Global, not written to the arrays.
    /// </summary>
    private void setPoteauBasket(int gaucheDroite, bool bActiver) {
        int poteauCase = case25;

        bool bButBresilien = false;
        if (gaucheDroite == 0) {
            Global.bPanierBasketLateralGauche = bActiver;
            if (Global.bButBresilienGauche) {
                bButBresilien = true;
            }
        } else {
            poteauCase = case75;
            Global.bPanierBasketLateralDroite = bActiver;
            if (Global.bButBresilienDroite) {
                bButBresilien = true;
            }
        }

        if (bActiver) {
            if (!bButBresilien) {
                tabBase[poteauCase] = "poteauBasket";
                tabConstruction[poteauCase] = "poteauBasket";
                tabObjetsBase[poteauCase] = "poteauBasket";
            }
        } else {
            if (!bButBresilien) {
                tabBase[poteauCase] = "poteau1";
                tabConstruction[poteauCase] = null;
                tabObjetsBase[poteauCase] = null;
            }
        }
    }

    private void setButsBresiliens(bool butGauche, bool butDroite) {
        // The combined flag also counts as a goal on that side.
        Global.bButBresilienDroite = butDroite || Global.bCombineBresilienDroite;
        Global.bButBresilienGauche = butGauche || Global.bCombineBresilienGauche;
        string nomButGauche = "butBresilien";
        string nomButDroite = "butBresilien";

        // The goal name comes from its width: 100 → butBresilien1m, 200 → butBresilien2m, 101 →
        // butBresilien1m1. Any other width appends 1m2 and then the side's basket height, so
        // height 1 gives butBresilien1m21.
        if ((butGauche || Global.bCombineBresilienGauche)) {
            if (Global.largeurButBresilienGauche == 100) {
                nomButGauche += "1m";
            } else if (Global.largeurButBresilienGauche == 200) {
                nomButGauche += "2m";
            } else if (Global.largeurButBresilienGauche == 101) {
                nomButGauche += "1m1";
            } else {
                nomButGauche += "1m2" + (Global.hauteurPanierBasketLateralGauche).ToString();
            }

            tabBase[case25] = nomButGauche;
            tabConstruction[case25] = tabBase[case25];
            tabObjetsBase[case25] = tabBase[case25];
        } else {
            // Without a goal, the quarter cell returns to a plain post or a basket post. A
            // non-accessory name in tabConstruction is cleared so remplirIntervalles can refill
            // it, while accessory names are kept.
            if (!Global.bPanierBasketLateralGauche) {
                tabBase[case25] = "poteau1";
                if (tabConstruction[case25] != null && !tabConstruction[case25].Contains("accessoire")) {
                    tabConstruction[case25] = null;
                }

                tabObjetsBase[case25] = null;
            } else {
                tabBase[case25] = "poteauBasket";
                tabConstruction[case25] = "poteauBasket";
                tabObjetsBase[case25] = "poteauBasket";
            }
        }

        if (butDroite || Global.bCombineBresilienDroite) {
            if (Global.largeurButBresilienDroite == 100) {
                nomButDroite += "1m";
            } else if (Global.largeurButBresilienDroite == 200) {
                nomButDroite += "2m";
            } else if (Global.largeurButBresilienDroite == 101) {
                nomButDroite += "1m1";
            } else {
                nomButDroite += "1m2" + Global.hauteurPanierBasketLateralDroite.ToString();
            }

            tabBase[case75] = nomButDroite;
            tabConstruction[case75] = tabBase[case75];
            tabObjetsBase[case75] = tabBase[case75];
        } else {
            if (!Global.bPanierBasketLateralDroite) {
                tabBase[case75] = "poteau1";
                if (tabConstruction[case75] != null && !tabConstruction[case75].Contains("accessoire")) {
                    tabConstruction[case75] = null;
                }

                tabObjetsBase[case75] = null;
            } else {
                tabBase[case75] = "poteauBasket";
                tabConstruction[case75] = "poteauBasket";
                tabObjetsBase[case75] = "poteauBasket";
            }
        }

        // Spreads each goal name over its cells and writes its end posts.
        setCasesButsBresiliens();
    }

    /// <summary>
    /// A 1 m goal covers case25 − 1 to case25 + 1, with posts at case25 ± 2. A 2 m goal covers
    /// case25 − 3 to case25 + 3, with posts at case25 ± 4. For example, with case25 19 a 1 m goal
    /// fills cells 18–20 with posts at 17 and 21, and a 2 m goal fills 16–22 with posts at 15 and
    /// 23.
    /// </summary>
    private void setCasesButsBresiliens() {
        int debutGauche = case25 - 1;
        int finGauche = case25 + 2;

        if (Global.largeurButBresilienGauche == 200) {
            debutGauche = case25 - 3;
            finGauche = case25 + 4;
        }

        int debutDroite = case75 - 1;
        int finDroite = case75 + 2;

        if (Global.largeurButBresilienDroite == 200) {
            debutDroite = case75 - 3;
            finDroite = case75 + 4;
        }

        if (Global.bButBresilienGauche) {
            for (int i = debutGauche; i < finGauche; i++) {
                tabConstruction[i] = tabBase[case25];
                tabObjetsBase[i] = tabBase[case25];
            }

            tabConstruction[debutGauche - 1] = "poteau1";
            tabConstruction[finGauche] = "poteau1";
            tabObjetsBase[debutGauche - 1] = "poteau1";
            tabObjetsBase[finGauche] = "poteau1";
        } else {
            // Removing a goal clears debutGauche through finGauche − 2 in tabConstruction, then
            // restores case25 as a plain post or a basket post.
            if (tabBase[case25].Contains("butBresilien")) {
                for (int i = debutGauche; i < finGauche - 1; i++) {
                    tabConstruction[i] = null;
                }

                if (!Global.bPanierBasketLateralGauche) {
                    tabBase[case25] = "poteau1";
                    tabConstruction[case25] = null;
                    tabObjetsBase[case25] = null;
                } else {
                    tabBase[case25] = "poteauBasket";
                    tabConstruction[case25] = "poteauBasket";
                    tabObjetsBase[case25] = "poteauBasket";
                }
            }
        }

        // Same layout around case75. The removal branch here also clears tabObjetsBase for those
        // cells.
        if (Global.bButBresilienDroite) {
            for (int i = debutDroite; i < finDroite; i++) {
                tabConstruction[i] = tabBase[case75];
                tabObjetsBase[i] = tabBase[case75];
            }

            tabConstruction[debutDroite - 1] = "poteau1";
            tabConstruction[finDroite] = "poteau1";
            tabObjetsBase[debutDroite - 1] = "poteau1";
            tabObjetsBase[finDroite] = "poteau1";
        } else {
            if (tabBase[case75].Contains("butBresilien")) {
                for (int i = debutDroite; i < finDroite - 1; i++) {
                    tabConstruction[i] = null;
                    tabObjetsBase[i] = null;
                }

                if (!Global.bPanierBasketLateralDroite) {
                    tabBase[case75] = "poteau1";
                    tabConstruction[case75] = null;
                    tabObjetsBase[case75] = null;
                } else {
                    tabBase[case75] = "poteauBasket";
                    tabConstruction[case75] = "poteauBasket";
                    tabObjetsBase[case75] = "poteauBasket";
                }
            }
        }
    }

    /// <summary>
    /// Writes corner items at both ends of tabConstruction and tabObjetsBase for Global.angleType,
    /// then triggers the rebuild. Values above 3 are reset to 0. The value 3 matches no case, so
    /// the ends keep their current content.
    /// </summary>
    private void setCasesAngles() {
        string nomGrille;
        if (Global.angleType > 3) {
            Global.angleType = 0;
        }

        switch (Global.angleType) {
            //angle carré
            case 0:
                // Square corners put posts at cell 1 and at the last cell. Corner grid names left
                // by a previous type are cleared from cells 2–5 and from Length − 5 to Length − 3.
                tabConstruction[1] = "poteau1";
                tabObjetsBase[1] = "poteau1";
                for (int i = 2; i < 6; i++) {
                    if (tabConstruction[i] != null && tabConstruction[i].Contains("Angle")) {
                        tabConstruction[i] = null;
                        tabObjetsBase[i] = null;
                    }
                }

                tabConstruction[tabConstruction.Length - 1] = "poteau1";
                tabObjetsBase[tabObjetsBase.Length - 1] = "poteau1";
                for (int i = tabConstruction.Length - 5; i < tabConstruction.Length - 2; i++) {
                    if (tabConstruction[i] != null && tabConstruction[i].Contains("Angle")) {
                        tabConstruction[i] = null;
                        tabObjetsBase[i] = null;
                    }
                }

                break;
            //angle arrondi
            case 1:
                // Rounded corners use four cells of corner grid at each end, with posts at cell 5
                // and at Length − 5. The bottom line uses the Bas variant. For example, with 73
                // cells (Length 74), cells 70–73 are corner and 69 is a post.
                nomGrille = "grilleAngleRond";
                if (ligneActu == 1) {
                    nomGrille += "Bas";
                }

                for (int i = 1; i < 5; i++) {
                    tabConstruction[i] = nomGrille;
                    tabObjetsBase[i] = nomGrille;
                }

                tabConstruction[5] = "poteau1";
                tabObjetsBase[5] = "poteau1";
                for (int i = tabConstruction.Length - 4; i < tabConstruction.Length; i++) {
                    tabConstruction[i] = nomGrille;
                    tabObjetsBase[i] = nomGrille;
                }

                tabConstruction[tabConstruction.Length - 5] = "poteau1";
                tabObjetsBase[tabConstruction.Length - 5] = "poteau1";
                break;
            case 2:
                // Straight-cut corners use the same cell layout as case 1, with a single prefab
                // name for both lines.
                for (int i = 1; i < 5; i++) {
                    tabConstruction[i] = "grilleAngleDroit";
                    tabObjetsBase[i] = "grilleAngleDroit";
                }

                tabConstruction[5] = "poteau1";
                tabObjetsBase[5] = "poteau1";
                for (int i = tabConstruction.Length - 4; i < tabConstruction.Length; i++) {
                    tabConstruction[i] = "grilleAngleDroit";
                    tabObjetsBase[i] = "grilleAngleDroit";
                }

                tabConstruction[tabConstruction.Length - 5] = "poteau1";
                tabObjetsBase[tabConstruction.Length - 5] = "poteau1";
                break;
        }

        // Rebuilds from tabConstruction: gap filling, then sensor flags, then construireLigne.
        calculeAccessoires(true);
    }

    /// <summary>
    /// Greedily splits a length into 200, 150 and 100 cm pieces and returns the counts in that
    /// order. The remainder under 100 is dropped. For example, 1850 gives 9 × 200 with 50 left, so
    /// [9, 0, 0].
    /// </summary>
    private int[] getNbGrilles(int longueur) {
        int f200, f150, f100;
        int[] tabReturn = new int[3];
        int longueurActu = longueur;

        f200 = (int)Mathf.Floor(longueurActu / 200);
        longueurActu = longueurActu - (f200 * 200);

        f150 = (int)Mathf.Floor(longueurActu / 150);
        longueurActu = longueurActu - (f150 * 150);

        f100 = (int)Mathf.Floor(longueurActu / 100);
        longueurActu = longueurActu - (f100 * 100);

        tabReturn[0] = (int)Mathf.Max(f200, 0f);
        tabReturn[1] = (int)Mathf.Max(f150, 0f);
        tabReturn[2] = (int)Mathf.Max(f100, 0f);

        return tabReturn;
    }

    /// <summary>
    /// Decides whether the centre of the line must be a grid instead of a post, from the line
    /// length in metres and in 2 m units. A volley post always keeps a post at the centre.
    /// </summary>
    private bool[] checkGrillesCentrees() {
        int longueurLigne = longueurTerrain - 200;
        if (Global.bVolley) {
            return new bool[] {
                false,
                false,
                false
            };
        }

        int s200 = 0;
        if (Global.angleType > 0) {
            s200 = 200;
        }

        longueurLigne = longueurLigne - s200;

        bool bNbMetresPair = (longueurLigne / 100f % 2 == 0);
        bool bMetresEntiers = (longueurLigne / 100f % 1 == 0);
        bool bNb2mPair = (Mathf.FloorToInt(longueurLigne / 200f) % 2 == 0);
        bool b2mEntiers = (longueurLigne / 200f % 1 == 0);

        // Even whole metres with an odd whole count of 2 m units, such as 1800 cm → 18 m and 9 × 2
        // m, give a centred grille2m.
        if (bNbMetresPair && bMetresEntiers) {
            if (!bNb2mPair && b2mEntiers) {
                return new bool[] {
                    true,
                    false,
                    false
                };
            }
        } else if (!bNbMetresPair && bMetresEntiers) {
            // Odd whole metres with a fractional count of 2 m units and an even floor, such as
            // 1700 cm → 17 m and 8.5, give a centred grille1m at [2].
            if (bNb2mPair && !b2mEntiers) {
                return new bool[] {
                    false,
                    false,
                    true
                };
            }
        } else {
            // Any length that is not whole metres with an even floor of 2 m units, such as 1650 cm
            // → 16.5 m and 8.25, gives a centred grille1m55 at [1].
            if (bNb2mPair && !b2mEntiers) {
                return new bool[] {
                    false,
                    true,
                    false
                };
            }
        }

        // Every other combination keeps a post at the centre.
        return new bool[] {
            false,
            false,
            false
        };
    }

    /// <summary>
    /// Fills every empty gap between posts with grids. Post cells are split at case50 into a left
    /// list and a right list. Each list is walked from the centre outwards, and each gap is
    /// measured in 25 cm cells.
    /// </summary>
    private void remplirIntervalles() {
        ArrayList cleTabPoteaux = new ArrayList();
        ArrayList cleTabPoteaux2eMoitie = new ArrayList();
        ArrayList cleTabGrilles = new ArrayList();
        ArrayList cleTabGrilles2eMoitie = new ArrayList();
        int plageGrilleCentreeIni = 0, plageGrilleCentreeFin = 0;

        //pour créer le tableau avec tous les intervalles a partir des tabConstruction
        //au départ tous les intervalles sont du type poteau1
        bool[] grillesCentrees = checkGrillesCentrees();
        bool grilleCentree2m = grillesCentrees[0];
        bool grilleCentree1m55 = grillesCentrees[1];

        bool checkGrilleCentree = (grillesCentrees[2] || grillesCentrees[1] || grillesCentrees[0]);

        // A post at case50 goes into cleTabPoteaux2eMoitie through this check and into
        // cleTabPoteaux through the case50 branch, so both halves share the centre post.
        for (int i = 1; i < tabConstruction.Length; i++) {
            if (tabConstruction[i] == "poteau1" || tabConstruction[i] == "poteauVolley" ||
                tabConstruction[i] == "poteauBasket") {
                if (case50 > i) {
                    cleTabPoteaux.Add(i);
                } else {
                    cleTabPoteaux2eMoitie.Add(i);
                }
            }

            if (case50 == i) {
                if (tabConstruction[i] == "poteau1" || tabConstruction[i] == "poteauVolley" ||
                    tabConstruction[i] == "poteauBasket") {
                    cleTabPoteaux.Add(i);
                }

                //pas de grille centrée
                else if (!checkGrilleCentree) {
                    // Without a centred grid, an empty centre becomes a post that both halves
                    // start from.
                    cleTabPoteaux.Add(i); //on rajouter autre poteau
                    cleTabPoteaux2eMoitie.Add(i);
                    tabConstruction[i] = "poteau1"; //raz
                } else {
                    // case50 is odd after majLigne, so this branch places the centred grid and
                    // records its end posts as the plage bounds.
                    if (i % 2 != 0) {
                        //grille 2m centree c'est a dire si ecart de 75 de part et d'autre
                        if (grilleCentree2m) {
                            // The 2 m grid fills i − 3 to i + 3, with posts at i − 4 and i + 4,
                            // which is 8 cells (200 cm). For case50 37 that is cells 34–40 with
                            // posts at 33 and 41.
                            for (int j = i - 3; j < (i + 4); j++) {
                                tabConstruction[j] = "grille2m";
                            }

                            cleTabPoteaux.Add(i - 4);
                            plageGrilleCentreeIni = i - 4;
                            cleTabPoteaux2eMoitie.Add(i + 4);
                            plageGrilleCentreeFin = i + 4;
                        } else if (grilleCentree1m55) {
                            // The grille1m55 fills i − 3 to i + 1, with posts at i − 4 and i + 2,
                            // which is six cells.
                            for (int j = i - 3; j < (i + 2); j++) {
                                tabConstruction[j] = "grille1m55";
                            }

                            cleTabPoteaux.Add(i - 4);
                            plageGrilleCentreeIni = i - 4;
                            cleTabPoteaux2eMoitie.Add(i + 2);
                            plageGrilleCentreeFin = i + 2;
                        } else {
                            // The grille1m fills i − 1 to i + 1, with posts at i − 2 and i + 2,
                            // which is four cells.
                            for (int j = i - 1; j < (i + 2); j++) {
                                tabConstruction[j] = "grille1m";
                            }

                            cleTabPoteaux.Add(i - 2);
                            plageGrilleCentreeIni = i - 2;
                            cleTabPoteaux2eMoitie.Add(i + 2);
                            plageGrilleCentreeFin = i + 2;
                        }
                    } else {
                        for (int j = i - 2; j < (i + 5); j++) {
                            tabConstruction[j] = "grille2m";
                        }

                        cleTabPoteaux.Add(i - 3);
                        plageGrilleCentreeIni = i - 3;
                        cleTabPoteaux2eMoitie.Add(i + 5);
                        plageGrilleCentreeFin = i + 5;
                    }
                }
            }
        }

        // The centred grid's end posts are written after the scan so they exist in tabConstruction
        // even if those cells were empty.
        if (checkGrilleCentree) {
            //raz poteau 
            tabConstruction[plageGrilleCentreeIni] = "poteau1";
            tabConstruction[plageGrilleCentreeFin] = "poteau1";
        }

        //remplis les grilles
        for (int i = cleTabPoteaux.Count - 1; i > 0; i--) {
            int a = (int)cleTabPoteaux[i];
            int b = (int)cleTabPoteaux[i - 1];

            if (tabConstruction[b + 1] == null || tabConstruction[b + 1] == "") {
                // difference is the gap in cells: 4 takes one grille1m, 6 one grille1m55, 8 one
                // grille2m. Gaps of 10/12 and 14/16 split off one grid and leave 4/6 or 6/8 for
                // the next pass.
                int difference = a - b;
                switch (difference) {
                    case 0:
                        break;
                    //cas ou button bresilien buggué
                    case 2:
                        // Posts only 50 cm apart cannot take a grid, so the whole line is wiped
                        // and filling stops here.
                        RazLigne(null);
                        return;
                    case 4:
                        for (int j = a - 1; j > (a - 4); j--) {
                            tabConstruction[j] = "grille1m";
                        }

                        break;
                    //les intervalles de 60, 100 et 120 bizarres
                    case 6:
                    case 10:
                    case 12:
                        if (a - b > 6) {
                            // Inserting at i and then raising i makes the next pass pair the new
                            // post a − 6 with b. For example, a gap of 10 gets a grille1m55 over a
                            // − 5 to a − 1, and the remaining gap of 4 gets a grille1m.
                            cleTabPoteaux.Insert(i, a - 6);
                            i++;
                            // A volley or basket post already at that cell keeps its name.
                            if (tabConstruction[a - 6] != "poteauVolley" && tabConstruction[a - 6] != "poteauBasket") {
                                tabConstruction[a - 6] = "poteau1";
                            }
                        }

                        for (int j = a - 1; j > (a - 6); j--) {
                            tabConstruction[j] = "grille1m55";
                        }

                        break;
                    //les intervalles de 80, 140 et 160 bizarres
                    case 8:
                    case 14:
                    case 16:
                        if (a - b > 8) {
                            // For a gap of 14 or 16, a grille2m goes next to a, and the remaining
                            // 6 or 8 cells are handled on the next pass.
                            cleTabPoteaux.Insert(i, a - 8);
                            i++;
                            if (tabConstruction[a - 8] != "poteauVolley" && tabConstruction[a - 8] != "poteauBasket") {
                                tabConstruction[a - 8] = "poteau1";
                            }
                        }

                        for (int j = a - 1; j > (a - 8); j--) {
                            tabConstruction[j] = "grille2m";
                        }

                        break;
                    // Larger gaps put a grille2m next to a and continue with the rest, so 18
                    // becomes 8 then 10: grille2m, grille1m55, grille1m. When a − 8 is negative,
                    // the post cell is not written and only six cells are filled.
                    default:
                        //remonte les intervalles - nouveau poteau
                        cleTabPoteaux.Insert(i, a - 8);
                        i++;
                        if (a - 8 >= 0) {
                            if (tabConstruction[a - 8] != "poteauVolley" && tabConstruction[a - 8] != "poteauBasket") {
                                tabConstruction[a - 8] = "poteau1";
                            }

                            for (int j = a - 1; j > (a - 8); j--) {
                                tabConstruction[j] = "grille2m";
                            }
                        } else {
                            for (int j = a - 1; j > (a - 7); j--) {
                                tabConstruction[j] = "grille2m";
                            }
                        }

                        break;
                }
            }
        }

        // Same rules mirrored to the right: a is the post nearer the centre and b the next one.
        // Inserting at i + 1 makes the next pass pair a + 6 or a + 8 with b.
        for (int i = 0; i < cleTabPoteaux2eMoitie.Count - 1; i++) {
            int a = (int)cleTabPoteaux2eMoitie[i];
            int b = (int)cleTabPoteaux2eMoitie[(i + 1)];

            if (tabConstruction[b - 1] == null || tabConstruction[b - 1] == "") {
                int difference = b - a;
                switch (difference) {
                    case 0:
                        break;
                    //cas ou button bresilien buggué
                    case 2:
                        RazLigne(null);
                        return;
                    case 4:
                        for (int j = a + 1; j < (a + 4); j++) {
                            tabConstruction[j] = "grille1m";
                        }

                        break;
                    //les intervalles de 60, 100 et 120 bizarres
                    case 6:
                    case 10:
                    case 12:
                        if (b - a > 6) {
                            cleTabPoteaux2eMoitie.Insert(i + 1, a + 6);
                            if (tabConstruction[a + 6] != "poteauVolley" && tabConstruction[a + 6] != "poteauBasket") {
                                tabConstruction[a + 6] = "poteau1";
                            }
                        }

                        for (int j = a + 1; j < (a + 6); j++) {
                            tabConstruction[j] = "grille1m55";
                        }

                        break;
                    //les intervalles de 80, 140 et 160 bizarres
                    case 8:
                    case 14:
                    case 16:
                        if (b - a > 8) {
                            cleTabPoteaux2eMoitie.Insert(i + 1, a + 8);
                            if (tabConstruction[a + 8] != "poteauVolley" && tabConstruction[a + 8] != "poteauBasket") {
                                tabConstruction[a + 8] = "poteau1";
                            }
                        }

                        for (int j = a + 1; j < (a + 8); j++) {
                            tabConstruction[j] = "grille2m";
                        }

                        break;
                    default:
                        //remonte les intervalles - nouveau poteau
                        cleTabPoteaux2eMoitie.Insert(i + 1, a + 8);
                        // Near the right end, a grille2m and its post are written only when a + 8
                        // is before the last cell. Otherwise six cells are filled without a new
                        // post.
                        if (a + 8 < tabConstruction.Length - 1) {
                            if (tabConstruction[a + 8] != "poteauVolley" && tabConstruction[a + 8] != "poteauBasket") {
                                tabConstruction[a + 8] = "poteau1";
                            }

                            for (int j = a + 1; j < (a + 8); j++) {
                                tabConstruction[j] = "grille2m";
                            }
                        } else {
                            for (int j = a + 1; j < (a + 7); j++) {
                                tabConstruction[j] = "grille2m";
                            }
                        }

                        break;
                }
            }
        }
    }

    /// <summary>
    /// Instantiates the scene from tabConstruction, one prefab per run of equal names, placed at
    /// posObjets. Only non-post items advance posObjets, by their width; posts add no width and are
    /// collected in listePoteaux. Each object gets its cell index, line, layer and orientation, and
    /// posts record what stands beside them for the raising and doubling logic. Afterwards it
    /// initialises grids, rebuilds sensors and refreshes the frontons.
    /// </summary>
    private void construireLigne() {
        listePoteaux = new List<poteau>();
        string itemPreci = "";
        posObjets = 0;
        int profondeurMax = 0;
        bool bPremiereGrilleTrouvee = false;
        int hauteurAccessoire = 0;

        bool bBrezilAccessoire = false;
        grille currentGrille = null;
        string itemPreci2 = "";
        poteau poteauPrecedent = null;
        for (int item = 1; item < tabConstruction.Length; item++) {
            // An object is created only where the name changes, so seven grille2m cells produce
            // one grid. Two equal runs split by a post still produce two objects.
            if (itemPreci != tabConstruction[item]) {
                itemPreci = tabConstruction[item];
                // tailleObjets holds widths in centimetres, and × 0.01 gives world units. For
                // example, 200 becomes 2.
                float objetLargeur = int.Parse(Global.tailleObjets[tabConstruction[item]].ToString()) * 0.01f;
                GameObject objetInstancie = (GameObject)Instantiate(
                    Resources.Load("objets/" + tabConstruction[item]), new Vector3(posObjets, 0, 0),
                    Quaternion.Euler(-90, 180, 0));

                objetInstancie.transform.parent = gameObject.transform;
                Global.ChangeLayers(objetInstancie, "Palissades");
                if (tabConstruction[item].Contains("accessoire")) {
                    // indicePos is the accessory's centre cell: item + 2 × width − 1. For example,
                    // a 2 m accessory starting at cell 30 gets 33, the position ajoutAccessoire
                    // received.
                    objetInstancie.GetComponent<accessoires>().indicePos = item + (int)objetLargeur * 2 - 1;
                    objetInstancie.GetComponent<accessoires>().nomAccessoire = tabConstruction[item];
                    hauteurAccessoire = 1;
                    // For non-PMR accessories, the top line turns the first child half a turn. For
                    // a Portail, the line's frame height picks which children are visible and sets
                    // hauteurAccessoire, and the previous post gets the matching side flag when it
                    // is taller than that height.
                    if (!tabConstruction[item].Contains("PMR")) {
                        if (ligneActu == 0) {
                            objetInstancie.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 180));
                        }

                        if (tabConstruction[item].Contains("Portail")) {
                            if (ligneActu == 0) {
                                if (Global.hauteurCadresDefaut0 == 2) {
                                    objetInstancie.transform.GetChild(0).gameObject.SetActive(false);
                                    objetInstancie.transform.GetChild(1).gameObject.SetActive(true);
                                    hauteurAccessoire = 2;
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire2m = true;
                                    }
                                } else if (Global.hauteurCadresDefaut0 >= 3) {
                                    objetInstancie.transform.GetChild(0).gameObject.SetActive(false);
                                    objetInstancie.transform.GetChild(1).gameObject.SetActive(true);
                                    objetInstancie.transform.GetChild(2).gameObject.SetActive(true);
                                    objetInstancie.transform.GetChild(2).GetComponentInChildren<grille>()
                                        .palissadeFronton = ligneActu;
                                    hauteurAccessoire = 3;
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire3m = true;
                                    }
                                } else {
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire1m = true;
                                    }
                                }
                            } else {
                                if (Global.hauteurCadresDefaut1 == 2) {
                                    objetInstancie.transform.GetChild(0).gameObject.SetActive(false);
                                    objetInstancie.transform.GetChild(1).gameObject.SetActive(true);
                                    hauteurAccessoire = 2;
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire2m = true;
                                    }
                                } else if (Global.hauteurCadresDefaut1 >= 3) {
                                    objetInstancie.transform.GetChild(0).gameObject.SetActive(false);
                                    objetInstancie.transform.GetChild(1).gameObject.SetActive(true);
                                    objetInstancie.transform.GetChild(2).gameObject.SetActive(true);
                                    objetInstancie.transform.GetChild(2).GetComponentInChildren<grille>()
                                        .palissadeFronton = ligneActu;
                                    hauteurAccessoire = 3;
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire3m = true;
                                    }
                                } else {
                                    if (poteauPrecedent.taille > hauteurAccessoire) {
                                        poteauPrecedent.bPoteauCoteAccessoire1m = true;
                                    }
                                }
                            }
                        }
                    } else {
                        // PMR accessories mark the previous post as near an accessory and show
                        // child 2 for frames of 3 or more. On the bottom line they turn to face
                        // the other way and PMR22 is shifted by its width. On the top line every
                        // model except PMR22 is shifted by its width.
                        if (poteauPrecedent) {
                            poteauPrecedent.bNearAccessoire = true;
                        }

                        int hauteurCadres = ligneActu == 0 ? Global.hauteurCadresDefaut0 : Global.hauteurCadresDefaut1;
                        if (hauteurCadres >= 3) {
                            objetInstancie.transform.GetChild(2).gameObject.SetActive(true);
                            hauteurAccessoire = 3;
                            if (poteauPrecedent.taille > hauteurAccessoire) {
                                poteauPrecedent.bPoteauCoteAccessoire3m = true;
                            }
                        } else if (hauteurCadres == 2) {
                            poteauPrecedent.bPoteauCoteAccessoire2m = true;
                        } else {
                            poteauPrecedent.bPoteauCoteAccessoire1m = true;
                        }

                        objetInstancie.transform.GetChild(2).GetComponentInChildren<grille>().palissadeFronton =
                            ligneActu;

                        if (ligneActu == 1) {
                            if (tabConstruction[item].Contains("PMR22")) {
                                objetInstancie.transform.localPosition =
                                    new Vector3(posObjets + objetLargeur, 0, 0);
                                objetInstancie.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                            } else {
                                objetInstancie.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                            }
                        } else {
                            if (!tabConstruction[item].Contains("PMR22")) {
                                objetInstancie.transform.localPosition =
                                    new Vector3(posObjets + objetLargeur, 0, 0);
                            } else {
                                objetInstancie.transform.localPosition = new Vector3(posObjets, 0, 0);
                            }
                        }
                    }

                    bBrezilAccessoire = false;
                } else if (tabConstruction[item].Contains("grille")) {
                    bBrezilAccessoire = false;
                    // Each grid records its first cell and its line, then applies the mesh or
                    // material of Global.typeGrille. The first grid met becomes premiereGrille.
                    grille zScript =
                        objetInstancie.GetComponentInChildren<grille>(); //on choisit la grille pour produire les variables
                    currentGrille = zScript;
                    zScript.indice = item;
                    zScript.palissadeFronton = ligneActu;
                    if (!bPremiereGrilleTrouvee) {
                        premiereGrille = zScript;
                        bPremiereGrilleTrouvee = true;
                    }

                    zScript.majPareFilet();
                    if (Global.typeGrille != 0) {
                        zScript.changeMesh();
                    } else {
                        zScript.lancerChangeMateriau(Global.typeGrille);
                    }

                    // A corner grid past cell 1 becomes derniereGrille, while the one at cell 1 is
                    // flagged −1 as first. When corners are outside the fence they go to the
                    // Frontons layer.
                    if (tabConstruction[item].Contains("Angle")) {
                        if (item > 1) {
                            derniereGrille = zScript;
                        } else {
                            zScript.iDernierPremier = -1;
                        }

                        if (!Global.bAnglesDansPalissade) {
                            Global.ChangeLayers(objetInstancie, "Frontons");
                        }
                    }
                } else if (tabConstruction[item].Contains("Bresilien")) {
                    poteauPrecedent.bNearAccessoire = true;
                    // Goals left of case50 use the left basket height as a child index, the others
                    // use the right one. The goal's own grid (first child of child 4) takes the
                    // height of hauteurCadresDefaut0–3, chosen by ligneActu.
                    if (item < case50) {
                        if (Global.bPanierBasketLateralGauche) {
                            objetInstancie.transform.GetChild(0).transform
                                .GetChild(Global.hauteurPanierBasketLateralGauche).gameObject.SetActive(true);
                        }
                    } else {
                        if (Global.bPanierBasketLateralDroite) {
                            objetInstancie.transform.GetChild(0).transform
                                .GetChild(Global.hauteurPanierBasketLateralDroite).gameObject.SetActive(true);
                        }
                    }

                    grille fScript = objetInstancie.transform.GetChild(4).transform.GetChild(0).GetComponent<grille>();
                    fScript.indice = item;
                    fScript.palissadeFronton = ligneActu;
                    fScript.paliFrontonObjet = gameObject;
                    if (Global.typeGrille != 0) {
                        fScript.changeMesh();
                    }

                    fScript.majPareFilet();
                    int curHauteur = Global.hauteurCadresDefaut0;
                    if (ligneActu == 1) {
                        curHauteur = Global.hauteurCadresDefaut1;
                    } else if (ligneActu == 2) {
                        curHauteur = Global.hauteurCadresDefaut2;
                    } else if (ligneActu == 3) {
                        curHauteur = Global.hauteurCadresDefaut3;
                    }

                    if (curHauteur > 1) {
                        fScript.changeHauteur(curHauteur, true);
                    }

                    hauteurAccessoire = curHauteur;
                    // The post before the goal gets the flag for the goal height when it is
                    // taller.
                    if (poteauPrecedent.taille > hauteurAccessoire) {
                        if (hauteurAccessoire == 1) {
                            poteauPrecedent.bPoteauCoteAccessoire1m = true;
                        } else if (hauteurAccessoire == 2) {
                            poteauPrecedent.bPoteauCoteAccessoire2m = true;
                        } else {
                            poteauPrecedent.bPoteauCoteAccessoire3m = true;
                        }
                    }
                }
                //c'est pour le butBrésilien 1m22 invisible sinon améliore ça
                if (ligneActu == 0 && tabConstruction[item].Contains("butBresilien1m2")) {
                    bBrezilAccessoire = true;
                    objetInstancie.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 180));
                    foreach (grille gScript in objetInstancie.GetComponentsInChildren<grille>(true)) {
                        gScript.bCombineBresilien = true;
                    }

                    int cpt = 0;
                    foreach (poteau pouScript in objetInstancie.GetComponentsInChildren<poteau>(true)) {
                        pouScript.indice = cpt == 0 ? item - 1 : item + 3;
                        cpt++;
                    }

                    int profondeur = Mathf.FloorToInt(int.Parse(Global.profondeurObjets[tabConstruction[item]].ToString()));
                    profondeurMax = Mathf.Max(profondeur, profondeurMax);
                }

                // On the bottom line, goals other than 1m2 are turned over. 1m1 has its first
                // child moved to y = −0.201. 1m2 gets the same post indices and flags as on the
                // top line, with its first child set to x = −1.
                if (ligneActu == 1 &&
                    tabConstruction[item].Contains("Bresilien")) //butBrésilien, angles etc => commun en bas
                {
                    if (!tabConstruction[item].Contains("butBresilien1m2")) {
                        objetInstancie.transform.GetChild(0).transform.Rotate(new Vector3(0, 0, 180));
                        bBrezilAccessoire = false;
                    }

                    if (tabConstruction[item].Contains("butBresilien1m1")) {
                        Vector3 newPos = objetInstancie.transform.GetChild(0).transform.localPosition;
                        newPos.y = -0.201f;
                        objetInstancie.transform.GetChild(0).transform.localPosition = newPos;
                    }

                    //c'est pour le butBrésilien 1m22 invisible sinon améliore ça
                    else if (tabConstruction[item].Contains("butBresilien1m2")) {
                        poteau[] pTab = objetInstancie.GetComponentsInChildren<poteau>(true);
                        int cpt = 0;
                        foreach (poteau pouScript in pTab) {
                            pouScript.indice = cpt == 0 ? item - 1 : item + 3;
                            cpt++;
                        }

                        bBrezilAccessoire = true;
                        Vector3 newPos = objetInstancie.transform.GetChild(0).transform.localPosition;
                        newPos.x = -1;
                        foreach (grille gScript in objetInstancie.GetComponentsInChildren<grille>(true)) {
                            gScript.bCombineBresilien = true;
                        }

                        objetInstancie.transform.GetChild(0).transform.localPosition = newPos;
                    }

                    int profondeur = Mathf.FloorToInt(int.Parse(Global.profondeurObjets[tabConstruction[item]].ToString()));
                    profondeurMax = Mathf.Max(profondeur, profondeurMax);
                } else //angles
                {
                    // Corner rotations depend on the line and the end. The bottom line turns the
                    // first corner −90° and shifts it by its width, and the last one 180°. The top
                    // line turns the first corner 180° and shifts it along y, and the last one
                    // 270°. For angleType 2 the top line also moves and flips child 2.
                    if (tabConstruction[item].Contains("Angle")) {
                        bBrezilAccessoire = false;
                        int r = 0;
                        if (ligneActu == 1) {
                            if (item == 1) {
                                objetInstancie.transform.Rotate(0, 0, -90 + r);
                                objetInstancie.transform.Translate(-objetLargeur, 0, 0);
                            } else {
                                objetInstancie.transform.Rotate(0, 0, 180 + r);
                            }
                        } else if (ligneActu == 0) {
                            if (Global.angleType == 2) {
                                objetInstancie.transform.GetChild(2).localPosition = new Vector3(0.015f, 0, 0);
                                objetInstancie.transform.GetChild(2).Rotate(new Vector3(0, 0, 180));
                            }

                            if (item == 1) {
                                objetInstancie.transform.Rotate(0, 0, 180);
                                objetInstancie.transform.Translate(0, objetLargeur, 0);
                            } else {
                                objetInstancie.transform.Rotate(0, 0, 270);
                            }
                        }
                    } else if (((tabConstruction[item].Contains("Volley") && ligneActu == 1) ||
                                (tabConstruction[item].Contains("poteau1") && ligneActu == 1) ||
                                (tabConstruction[item].Contains("poteauBasket") && ligneActu == 0))) {
                        // The bottom line turns volley and plain posts half a turn; on the top
                        // line only basket posts are turned.
                        objetInstancie.transform.Rotate(new Vector3(0, 0, 180));
                    }
                }

                //pour déplacer la palissade haute
                if (!tabConstruction[item].Contains("poteau")) {
                    // Building stops once posObjets passes longueurArrondie + 50 cm, for example
                    // 18.5 for 1800. Returning here also skips the grid initialisation, sensor
                    // rebuild and fronton refresh at the end.
                    posObjets = posObjets + objetLargeur;
                    if (posObjets > (longueurArrondie + 50) / 100f) {
                        return;
                    }
                } else {
                    // Every post is added before the checks below may destroy it.
                    // majRehaussePoteaux skips destroyed entries as null.
                    listePoteaux.Add(objetInstancie.GetComponent<poteau>());
                    if (!tabConstruction[item].Contains("Volley") && !tabConstruction[item].Contains("Basket")) {
                        bool poteauValable = true;
                        if (bBrezilAccessoire) {
                            Destroy(objetInstancie);
                            poteauValable = false;
                        }

                        // A plain post just before a butBresilien1m2 cell is destroyed as well.
                        if (tabConstruction.Length > item + 1 &&
                            tabConstruction[item + 1].Contains("butBresilien1m2")) {
                            Destroy(objetInstancie);
                            poteauValable = false;
                        }

                        if (poteauValable) {
                            objetInstancie.GetComponent<poteau>().indice = item;
                            objetInstancie.GetComponent<poteau>().palissadeFronton = ligneActu;
                            // Posts at cell 1 and at the last cell mark the ends with
                            // iDernierPremier −1 and 1. With square corners they are turned 90° in
                            // opposite directions per line. When corners are outside the fence,
                            // these end posts and those at cells 5 and Length − 5 go to the
                            // Frontons layer.
                            if (item == 1 || (!Global.bAnglesDansPalissade && item == 5 && Global.angleType > 0)) {
                                if (item == 1) {
                                    objetInstancie.GetComponent<poteau>().iDernierPremier = -1;
                                    if (Global.angleType == 0) {
                                        if (ligneActu == 1) {
                                            objetInstancie.transform.Rotate(0, 0, 90);
                                        } else {
                                            objetInstancie.transform.Rotate(0, 0, -90);
                                        }
                                    }
                                }

                                if (!Global.bAnglesDansPalissade) {
                                    Global.ChangeLayers(objetInstancie, "Frontons");
                                }
                            } else if (item == tabBase.Length - 1 || (!Global.bAnglesDansPalissade &&
                                                                      item == tabBase.Length - 5 &&
                                                                      Global.angleType > 0)) {
                                if (item == tabBase.Length - 1) {
                                    objetInstancie.GetComponent<poteau>().iDernierPremier = 1;
                                    if (Global.angleType == 0) {
                                        if (ligneActu == 1) {
                                            objetInstancie.transform.Rotate(0, 0, -90);
                                        } else {
                                            objetInstancie.transform.Rotate(0, 0, 90);
                                        }
                                    }
                                }

                                if (!Global.bAnglesDansPalissade) {
                                    Global.ChangeLayers(objetInstancie, "Frontons");
                                }
                            }

                            // itemPreci2 is the previous cell's name. A post right after a PMR or
                            // a goal is marked near an accessory, and after an accessory or a goal
                            // it takes the flag for hauteurAccessoire, which is then reset to 0.
                            if (itemPreci2.Contains("PMR") || itemPreci2.Contains("Bresilien")) {
                                objetInstancie.GetComponent<poteau>().bNearAccessoire = true;
                            }

                            if (itemPreci2.Contains("accessoire") || itemPreci2.Contains("Bresilien")) {
                                if (hauteurAccessoire == 1) {
                                    objetInstancie.GetComponent<poteau>().bPoteauCoteAccessoire1m = true;
                                } else if (hauteurAccessoire == 2) {
                                    objetInstancie.GetComponent<poteau>().bPoteauCoteAccessoire2m = true;
                                } else if (hauteurAccessoire == 3) {
                                    objetInstancie.GetComponent<poteau>().bPoteauCoteAccessoire3m = true;
                                }
                            }

                            hauteurAccessoire = 0;

                            // The end post closes the line, so the last grid met becomes
                            // derniereGrille.
                            if (item == tabBase.Length - 1) {
                                derniereGrille = currentGrille;
                            }
                        }
                    } else if (tabConstruction[item].Contains("Volley")) {
                        objetInstancie.GetComponent<poteau>().palissadeFronton = ligneActu;
                        objetInstancie.GetComponent<poteau>().indice = item;
                    }

                    // Basket posts show the child for their side's basket height and are marked as
                    // basket and near an accessory. Their attachments are shown when the line's
                    // pare-ballon height is above 0 and hidden otherwise.
                    if (tabConstruction[item].Contains("Basket")) {
                        if (item < case50) {
                            objetInstancie.transform.GetChild(Global.hauteurPanierBasketLateralGauche).gameObject
                                .SetActive(true);
                        } else {
                            objetInstancie.transform.GetChild(Global.hauteurPanierBasketLateralDroite).gameObject
                                .SetActive(true);
                        }

                        objetInstancie.GetComponent<poteaBasket>().palissadeFronton = ligneActu;
                        objetInstancie.GetComponent<poteaBasket>().indice = item;
                        objetInstancie.GetComponent<poteau>().bBasket = true;
                        objetInstancie.GetComponent<poteau>().bNearAccessoire = true;
                        int hauteurAttache = Global.hauteurPareBallonDefaut0;
                        if (ligneActu == 1) {
                            hauteurAttache = Global.hauteurPareBallonDefaut1;
                        }

                        if (hauteurAttache > 0) {
                            objetInstancie.GetComponent<poteaBasket>().affMasqueAttaches(true, this);
                        } else {
                            objetInstancie.GetComponent<poteaBasket>().affMasqueAttaches(false, this);
                        }
                    }

                    // Every post, including one just destroyed, becomes poteauPrecedent for the
                    // flags set by the next items.
                    poteauPrecedent = objetInstancie.GetComponent<poteau>();
                    bBrezilAccessoire = false;
                }
            }

            itemPreci2 = tabConstruction[item];
        } //fin for (int item=1;item < tabConstruction.Length;item++)

        // Level-1 grids are initialised only after the whole line exists. The sensors are then
        // rebuilt from the final posObjets.
        foreach (var grilleScript in gameObject.GetComponentsInChildren<grille>()) {
            if (grilleScript.niveau == 1) {
                grilleScript.initGrille(true);
            }
        }

        creerBlocsCapteurs();
        // The frontons follow the bottom line on every build and follow the top line only after an
        // accessory change.
        if (ligneActu == 1 || bInsertAccessoire == true) {
            bInsertAccessoire = false;
            frontonRef.majLigne();
            frontonRefGauche.majLigne();
        }
    }

    /// <summary>
    /// Waits frame by frame until the post has its paliFrontonObjet, then switches its pare-ballon
    /// on. majRehaussePoteaux waits for every one of these before choosing posts to double.
    /// </summary>
    private System.Collections.IEnumerator WaitForAssignment(poteau monPoteau) {
        yield return new WaitUntil(() => monPoteau.paliFrontonObjet != null);
        monPoteau.switchPareBallon(true);
    }

    /// <summary>
    /// Coroutine run after a height change. It computes which posts to raise, waits for each one to
    /// switch on, then picks posts to double, updates the corner posts of both frontons and hides
    /// sensors that a raised post blocks. It must follow construireLigne so listePoteaux and grid
    /// heights are current.
    /// </summary>
    public IEnumerator majRehaussePoteaux() {
        // 1. Calcul de la hauteur cible pour chaque poteau
        List<poteau> poteauxARehausser =
            _rehausseur.ComputeRaisedPosts(this.listePoteaux, FenceSystem.RehausseurPoteaux.Mode.MaximumSymetrie);

        // 2. On ajoute les poteaux de basket à la liste des poteaux rehaussés.

        foreach (var item in this.listePoteaux) {
            // Basket posts are always treated as raised, and the Contains check avoids adding one
            // twice.
            if (item != null && item.bBasket && !poteauxARehausser.Contains(item)) {
                poteauxARehausser.Add(item);
            }
        }

        // 3. Nettoyage : on reset la hauteur des poteaux qui ne sont pas concernés par le rehaussement et qui sont en mode pare-ballon.
        foreach (var poteau in this.listePoteaux) {
            if (poteau == null) continue;

            // All doubling is cleared first so the result of ComputeDoubledPosts is applied from a
            // clean state.
            poteau.changeDoublePoteau(false);

            // Posts that are neither raised nor beside an accessory lose any pare-ballon left over
            // from an earlier pass.
            if (!poteau.bNearAccessoire && !poteauxARehausser.Contains(poteau) && poteau.bPareBallon) {
                poteau.switchPareBallon(false);
            }
        }

        // 4. Application du rehaussement
        List<Coroutine> coroutines = new List<Coroutine>();
        foreach (var poteau in poteauxARehausser) {
            // Basket posts are skipped here and only count for doubling.
            if (poteau.bBasket) continue;

            // On lance la coroutine pour chaque poteau et on stocke la référence
            Coroutine coro = StartCoroutine(WaitForAssignment(poteau));
            coroutines.Add(coro);
        }

        // On attend la fin de TOUTES les coroutines avant de calculer la stabilité
        foreach (var coro in coroutines) {
            yield return coro;
        }

        var doublageSystem = new DoubleurPoteaux();

        // A raised post is doubled when it has pare-ballon and stands taller than both
        // neighbouring grids; a missing neighbour counts as height 1. For example, a post of 3
        // between grids of 2 and 1 qualifies, while a post of 2 between grids of 2 does not.
        var poteauxADoubler = poteauxARehausser
            .Where(p => {
                // Exemption pour les poteaux de but : ils sont toujours doublés
                if (p.bBasket) return true;

                // Vérification standard de la taille relative
                int hPrec = getHauteurPrecNextGrille(p.indice, -1);
                int hSuiv = getHauteurPrecNextGrille(p.indice, 1);

                return (p.bPareBallon && p.taille > Mathf.Max(hPrec, hSuiv));
            })
            .ToList();

        // Calcul des poteaux à doubler
        var resultatFinal =
            doublageSystem.ComputeDoubledPosts(this.listePoteaux, poteauxADoubler, false, mode: DoubleurPoteaux.Mode.MaximumSymetrie);
        doublageSystem.DebugPrintResult(resultatFinal, "Résultat doublages");
        foreach (var poteau in resultatFinal) {
            // Application visuelle immédiate
            poteau.changeDoublePoteau(true);
        }

        // 5. Post-Traitement UI : Gestion des poteaux d'angle des frontons
        poteau[] poteauxFronton = frontonRef.GetComponentsInChildren<poteau>(true);
        poteau[] poteauxFrontonGauche = frontonRefGauche.GetComponentsInChildren<poteau>(true);

        // Corner posts of each fronton (iDernierPremier not 0, and not goal posts) get pare-ballon
        // exactly when isPoteauAngleWithPB returns true.
        foreach (var p in poteauxFronton) {
            if (p.bBut || p.iDernierPremier == 0) continue;

            if (p.isPoteauAngleWithPB()) {
                p.switchPareBallon(true);
            } else {
                p.switchPareBallon(false);
            }
        }

        foreach (var p in poteauxFrontonGauche) {
            if (p.bBut || p.iDernierPremier == 0) continue;

            if (p.isPoteauAngleWithPB()) {
                p.switchPareBallon(true);
            } else {
                p.switchPareBallon(false);
            }
        }

        // 6. Post-Traitement UI : Nettoyage Capteurs Accessoires
        poteau[] allPoteaux = transform.GetComponentsInChildren<poteau>();

        // Récupération des capteurs par mètre
        var capteurs1m = conteneurCapteurs1mPalissade.GetComponentsInChildren<capteurAccessoire>();
        var capteurs2m = conteneurCapteurs2mPalissade.GetComponentsInChildren<capteurAccessoire>();
        var capteurs3m = conteneurCapteurs3mPalissade.GetComponentsInChildren<capteurAccessoire>();

        // A pare-ballon post taller than both neighbouring grids blocks nearby sensors: 1m sensors
        // 2 cells away, 2m sensors 4 away, and 3m sensors 6 and 2 away. A 2 m volley post is left
        // alone.
        foreach (var p in allPoteaux) {
            int hPrec = getHauteurPrecNextGrille(p.indice, -1);
            int hSuiv = getHauteurPrecNextGrille(p.indice, 1);

            if (p.bPareBallon && p.taille > Mathf.Max(hPrec, hSuiv)) {
                //si poteau à 2m de barre de volley
                if (p.taille == 2 && p.bVolley) continue;

                int cptour = 0;
                // Poteau 1m : Supprimer les capteurs à 2m
                foreach (var cap in capteurs1m) {
                    // Sensors sit on post indices. For a 1 m slot, the sensors on each side are 2
                    // cells away. Each loop hides at most the expected count (2, 2, then 4) before
                    // stopping.
                    if (cap.indiceBloc == p.indice + 2 || cap.indiceBloc == p.indice - 2) {
                        cptour++;
                        cap.gameObject.SetActive(false);
                        if (cptour > 1) {
                            cptour = 0;
                            break;
                        }
                    }
                }

                // Poteau 2m : Supprimer les capteurs à 4m
                cptour = 0;
                foreach (var cap in capteurs2m) {
                    if (cap.indiceBloc == p.indice + 4 || cap.indiceBloc == p.indice - 4) {
                        cptour++;
                        cap.gameObject.SetActive(false);
                        if (cptour > 1) {
                            cptour = 0;
                            break;
                        }
                    }
                }

                // Poteau 3m : Supprimer les capteurs à 6m ET les capteurs à 2m (retours)
                cptour = 0;
                foreach (var cap in capteurs3m) {
                    if (cap.indiceBloc == p.indice + 6 || cap.indiceBloc == p.indice - 6 ||
                        cap.indiceBloc == p.indice + 2 || cap.indiceBloc == p.indice - 2) {
                        cptour++;
                        cap.gameObject.SetActive(false);
                        if (cptour > 3) {
                            cptour = 0;
                            break;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the line beside the front fronton. The top line goes to fronton z + ecartz and the
    /// bottom line to fronton z − fronton length − ecartz. ecartz is 0 for square corners, 1 for
    /// rounded and 1.1 for any other type. x is −posObjets / 2 so the line is centred, for example
    /// 18 → −9.
    /// </summary>
    public void deplacePalissade() {
        float longueurFront;
        Vector3 posFronton;
        longueurFront = frontonRef.posObjets;
        posFronton = frontonRef.transform.position;
        bDeplacee = true;
        float zSortie;
        float ecartz = 0;
        if (Global.angleType > 0) //angle ronds
        {
            if (Global.angleType == 1) {
                ecartz = 1; //angle arrondi
            } else {
                ecartz = 1.1f; //angle droit
            }
        }

        if (ligneActu == 0) {
            zSortie = posFronton.z + ecartz;
        } else {
            zSortie = posFronton.z - longueurFront - ecartz;
            majInfos();
        }

        gameObject.transform.position =
            new Vector3((-posObjets) / 2f, gameObject.transform.position.y, zSortie);
        majInfos();
        // The sensor containers move to the same z so their blocks stay level with the line.
        deplaceBlocsCapteurs(zSortie);
    }

    /// <summary>
    /// Does nothing while Global.bRechargeUI is set. Otherwise it shows the fence length as
    /// posObjets + 2 m plus 0.4 m for each goal with a side filled in mode 4, for example 18 + 2 +
    /// 0.4 = 20.4. It then either derives the platform length and pushes it to piste, or echoes the
    /// platform input text.
    /// </summary>
    public void majInfos() {
        if (!Global.bRechargeUI) {
            float dernierElement = 0;
            if (Global.butGaucheRemplissageCoteGauche == 4 || Global.butGaucheRemplissageCoteDroite == 4) {
                dernierElement += 0.4f;
            }

            if (Global.butDroiteRemplissageCoteGauche == 4 || Global.butDroiteRemplissageCoteDroite == 4) {
                dernierElement += 0.4f;
            }

            float longueurTerrain = posObjets + 2f + dernierElement;

            GameObject.Find("ValueLongueur").GetComponent<Text>().text = longueurTerrain + " m";
            GameObject.Find("CartoucheLongueurTerrain").GetComponent<Text>().text = "- " + longueurTerrain + " m";
            piste TerrainCourant = FindObjectOfType(typeof(piste)) as piste;
            // When PFLibre is set, the platform adds the safety margin on both sides. With lanes
            // it also adds twice RayonPisteInfo, or twice the total lane width and the inner
            // margin when QuartOuDemi is set. Each side basket adds espaceBasket. All these inputs
            // are centimetres divided by 100.
            if (TerrainCourant.PFLibre) {
                if (TerrainCourant.nbCouloirs > 0) {
                    longueurTerrain = longueurTerrain + (TerrainCourant.securiteAutourPiste * 2f) / 100f;
                    if (!TerrainCourant.QuartOuDemi) {
                        longueurTerrain = longueurTerrain + 2f * piste.RayonPisteInfo / 100f;
                    } else {
                        longueurTerrain = longueurTerrain + 2f * (TerrainCourant.nbCouloirs * TerrainCourant.largeurCouloirs / 100f);
                        longueurTerrain = longueurTerrain + 2f * (TerrainCourant.securiteInterieurPiste / 100f);
                    }
                } else {
                    longueurTerrain = longueurTerrain + (TerrainCourant.securiteAutourPiste * 2f) / 100f;
                }

                if (Global.bPanierBasketDroite) {
                    longueurTerrain = longueurTerrain + (Global.espaceBasket / 100f);
                }

                if (Global.bPanierBasketGauche) {
                    longueurTerrain = longueurTerrain + (Global.espaceBasket / 100f);
                }

                GameObject.Find("inputlLongueurPF").GetComponent<InputField>().text = longueurTerrain + "";
                GameObject ValueLongueurPF = GameObject.Find("ValueLongueurPF");
                if (ValueLongueurPF != null) {
                    ValueLongueurPF.GetComponent<Text>().text = longueurTerrain + " m";
                }

                GameObject CartoucheLongueurPF = GameObject.Find("CartoucheLongueurPF");
                if (CartoucheLongueurPF != null) {
                    CartoucheLongueurPF.GetComponent<Text>().text = "- " + longueurTerrain + " m";
                }

                // Converted back to whole centimetres before piste rebuilds the track.
                TerrainCourant.changerLongueurTerrain(
                    int.Parse(Mathf.RoundToInt(longueurTerrain * 100).ToString()));
            } else {
                //le terrain est libre, on actualise pas
                string contenuText = GameObject.Find("inputlLongueurPF").GetComponent<InputField>().text;
                GameObject ValueLongueurPF = GameObject.Find("ValueLongueurPF");
                if (ValueLongueurPF != null) {
                    ValueLongueurPF.GetComponent<Text>().text = contenuText + " m";
                }

                GameObject CartoucheLongueurPF = GameObject.Find("CartoucheLongueurPF");
                if (CartoucheLongueurPF != null) {
                    CartoucheLongueurPF.GetComponent<Text>().text = "- " + contenuText + " m";
                }
            }
        }
    }

    /// <summary>
    /// Linear search from index 1, matching the 1-based cell arrays. Returns −1 when the value is
    /// absent or only sits at index 0.
    /// </summary>
    private int IndexOfString(string[] arr, string value) {
        for (int i = 1; i < arr.Length; i++) {
            if (arr[i] == value) {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Global.bVolley also disables the centred grid in checkGrillesCentrees and changes how case50
    /// is shifted, so both lines are recomputed.
    /// </summary>
    public void switchBVolley(bool valeur) {
        Global.bVolley = valeur;
        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Enabling a right goal sets the basket height to 0, clears the lateral basket and combined
    /// flags, and makes the 2m/3m height toggles interactable at full alpha. Disabling only
    /// re-enables those toggles if they were off.
    /// </summary>
    public void switchBButBresilienDroite(bool bEtat) {
        if (bEtat) {
            toggleHauteurPanierBasketButBrDroite0.isOn = true;
            Global.bPanierBasketLateralDroite = false;
            Global.bCombineBresilienDroite = false;
            Color attenue = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
            Color actif = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
            attenue.a = 0.25f;
            actif.a = 1f;
            toggleHauteurPanierBasketDroite2m.interactable = true;
            toggleHauteurPanierBasketDroite3m.interactable = true;
            toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color = actif;
            toggleHauteurPanierBasketDroite3m.GetComponentInChildren<Text>().color = actif;
        } else {
            if (toggleHauteurPanierBasketDroite2m.interactable == false) {
                Color attenue = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
                Color actif = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
                attenue.a = 0.25f;
                actif.a = 1f;
                toggleHauteurPanierBasketDroite2m.interactable = true;
                toggleHauteurPanierBasketDroite3m.interactable = true;
                toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color = actif;
                toggleHauteurPanierBasketDroite3m.GetComponentInChildren<Text>().color = actif;
            }
        }

        Global.bButBresilienDroite = bEtat;
        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Left-side counterpart of the right-goal switch, using the Gauche toggles and flags.
    /// </summary>
    public void switchBButBresilienGauche(bool bEtat) {
        if (bEtat) {
            toggleHauteurPanierBasketButBrGauche0.isOn = true;
            Global.bPanierBasketLateralGauche = false;
            Global.bCombineBresilienGauche = false;
            Color attenue = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
            Color actif = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
            attenue.a = 0.25f;
            actif.a = 1f;
            toggleHauteurPanierBasketGauche2m.interactable = true;
            toggleHauteurPanierBasketGauche3m.interactable = true;
            toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color = actif;
            toggleHauteurPanierBasketGauche3m.GetComponentInChildren<Text>().color = actif;
        } else {
            if (toggleHauteurPanierBasketGauche2m.interactable == false) {
                Color attenue = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                Color actif = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                attenue.a = 0.25f;
                actif.a = 1f;
                toggleHauteurPanierBasketGauche2m.interactable = true;
                toggleHauteurPanierBasketGauche3m.interactable = true;
                toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color = actif;
                toggleHauteurPanierBasketGauche3m.GetComponentInChildren<Text>().color = actif;
            }
        }

        Global.bButBresilienGauche = bEtat;
        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Turning a basket on keeps the goal only if the height-0 goal toggle is off. The combined
    /// flag is always cleared.
    /// </summary>
    public void switchBPanierBasketLateralGauche(bool bEtat) {
        Global.bPanierBasketLateralGauche = bEtat;
        Global.bCombineBresilienGauche = false;
        if (bEtat) {
            Global.bButBresilienGauche = isButBrAffiche(toggleButBrGauche0);
        }

        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Only enabling changes state: it drops the basket flag and re-enables the height toggles. No
    /// rebuild happens here.
    /// </summary>
    public void switchBCombineLateralGauche(bool bEtat) {
        if (bEtat) {
            Global.bPanierBasketLateralGauche = !bEtat;
            if (toggleHauteurPanierBasketGauche2m.interactable == false) {
                Color attenue = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                Color actif = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                attenue.a = 0.25f;
                actif.a = 1f;
                toggleHauteurPanierBasketGauche2m.interactable = true;
                toggleHauteurPanierBasketGauche3m.interactable = true;
                toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color = actif;
                toggleHauteurPanierBasketGauche3m.GetComponentInChildren<Text>().color = actif;
            }
        }
    }

    /// <summary>
    /// Acts only when bEtat is true. It drops the basket and combined flags, keeps the goal
    /// according to the toggle, and rebuilds both lines.
    /// </summary>
    public void razBPanierBasketLateralGauche(bool bEtat) {
        if (bEtat) {
            Global.bPanierBasketLateralGauche = !bEtat;
            Global.bCombineBresilienGauche = false;
            Global.bButBresilienGauche = isButBrAffiche(toggleButBrGauche0);
            majLigne();
            palissadeBas.majLigne();
        }
    }

    /// <summary>
    /// A goal counts as shown while the given toggle is off.
    /// </summary>
    private bool isButBrAffiche(Toggle toggleTest) {
        return !toggleTest.isOn;
    }

    public void switchBPanierBasketLateralDroite(bool bEtat) {
        Global.bPanierBasketLateralDroite = bEtat;
        Global.bCombineBresilienDroite = false;
        if (bEtat) {
            Global.bButBresilienDroite = isButBrAffiche(toggleButBrDroite0);
        }

        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Right-side counterpart of switchBCombineLateralGauche; no rebuild happens here either.
    /// </summary>
    public void switchBCombineLateralDroite(bool bEtat) {
        if (bEtat) {
            Global.bPanierBasketLateralDroite = !bEtat;
            if (toggleHauteurPanierBasketDroite2m.interactable == false) {
                Color attenue = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                Color actif = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
                attenue.a = 0.25f;
                actif.a = 1f;
                toggleHauteurPanierBasketDroite2m.interactable = true;
                toggleHauteurPanierBasketDroite3m.interactable = true;
                toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color = actif;
                toggleHauteurPanierBasketDroite3m.GetComponentInChildren<Text>().color = actif;
            }
        }
    }

    public void razBPanierBasketLateralDroite(bool bEtat) {
        if (bEtat) {
            Global.bPanierBasketLateralDroite = !bEtat;
            Global.bCombineBresilienDroite = false;
            Global.bButBresilienDroite = isButBrAffiche(toggleButBrDroite0);
            majLigne();
            palissadeBas.majLigne();
        }
    }

    /// <summary>
    /// The height is used as a child index on the goal and basket prefabs and as part of the
    /// butBresilien1m2 name, so both lines are rebuilt.
    /// </summary>
    public void changeHauteurBPanierBasketLateralDroite(int iHauteur) {
        Global.hauteurPanierBasketLateralDroite = iHauteur;
        majLigne();
        palissadeBas.majLigne();
    }

    public void changeHauteurBPanierBasketLateralGauche(int iHauteur) {
        Global.hauteurPanierBasketLateralGauche = iHauteur;
        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Widths of 100 or more (100, 200, 101 or any higher value) make the 2m/3m basket height
    /// toggles non-interactable at alpha 0.25. Smaller widths make them interactable again.
    /// </summary>
    public void changeLargeurButBresilienDroite(int valeur) {
        Global.largeurButBresilienDroite = valeur;
        Color attenue = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
        Color actif = toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color;
        attenue.a = 0.25f;
        actif.a = 1f;

        if (valeur >= 100) {
            toggleHauteurPanierBasketDroite2m.interactable = false;
            toggleHauteurPanierBasketDroite3m.interactable = false;
            toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color = attenue;
            toggleHauteurPanierBasketDroite3m.GetComponentInChildren<Text>().color = attenue;
        } else {
            toggleHauteurPanierBasketDroite2m.interactable = true;
            toggleHauteurPanierBasketDroite3m.interactable = true;
            toggleHauteurPanierBasketDroite2m.GetComponentInChildren<Text>().color = actif;
            toggleHauteurPanierBasketDroite3m.GetComponentInChildren<Text>().color = actif;
        }

        majLigne();
        palissadeBas.majLigne();
    }

    public void changeLargeurButBresilienGauche(int valeur) {
        Global.largeurButBresilienGauche = valeur;
        Color attenue = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
        Color actif = toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color;
        attenue.a = 0.25f;
        actif.a = 1f;

        if (valeur >= 100) {
            toggleHauteurPanierBasketGauche2m.interactable = false;
            toggleHauteurPanierBasketGauche3m.interactable = false;
            toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color = attenue;
            toggleHauteurPanierBasketGauche3m.GetComponentInChildren<Text>().color = attenue;
        } else {
            toggleHauteurPanierBasketGauche2m.interactable = true;
            toggleHauteurPanierBasketGauche3m.interactable = true;
            toggleHauteurPanierBasketGauche2m.GetComponentInChildren<Text>().color = actif;
            toggleHauteurPanierBasketGauche3m.GetComponentInChildren<Text>().color = actif;
        }

        majLigne();
        palissadeBas.majLigne();
    }

    /// <summary>
    /// Types 3 and above colour matGrille with the inox colour, while lower types take the palette
    /// colour on both grid materials. Types 1, 2 and above 3 only change the meshes of level-1
    /// grids. Types 0 and 3 also change their materials. Rounded corner grids keep their mesh.
    /// </summary>
    public void changeTypeGrilleGlobal(int typeG) {
        Global.typeGrille = typeG;
        if (typeG >= 3) {
            matGrille.color = Global.couleurInox;
        } else {
            matGrille.color = Global.tabCouleur[scriptCouleur.indiceCouleurGrilles];
            matGrilleHautBut.color = Global.tabCouleur[scriptCouleur.indiceCouleurGrilles];
        }

        grille[] tabGrille = FindObjectsOfType(typeof(grille)) as grille[];
        if ((Global.typeGrille > 0 && Global.typeGrille < 3) || Global.typeGrille > 3) {
            foreach (grille grilleScript in tabGrille) {
                if (grilleScript.niveau == 1 && !grilleScript.bAngleRond) {
                    grilleScript.changeMesh();
                }
            }
        } else {
            foreach (grille grilleScript in tabGrille) {
                if (grilleScript.niveau == 1 && !grilleScript.bAngleRond) {
                    grilleScript.changeMesh(); //type de maillage
                }

                if (grilleScript.niveau == 1) {
                    grilleScript.lancerChangeMateriau(Global.typeGrille);
                }
            }
        }

        accessoires[] tabAccessoire = FindObjectsOfType(typeof(accessoires)) as accessoires[];
        // Portail frames take matGrille below type 3 and matInox otherwise in their first slot.
        // The sharedMaterials array is edited and assigned back because the property returns a
        // copy.
        foreach (accessoires accScript in tabAccessoire) {
            if ((accScript.nomAccessoire != null) &&
                accScript.nomAccessoire.Contains("Portail")) //pour changer le matos dans les cadres
            {
                if (accScript.rPortail1m != null) {
                    Material[] mats = accScript.rPortail1m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail1m.sharedMaterials = mats;
                }

                if (accScript.rPortail2m != null) {
                    Material[] mats = accScript.rPortail2m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail2m.sharedMaterials = mats;
                }

                if (accScript.rPortail3m != null) {
                    Material[] mats = accScript.rPortail3m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail3m.sharedMaterials = mats;
                }
            }
        }
    }

    //ACTION 5 (changement de hauteur)
    public void changeHauteurGrilles(int iHauteur) {
        if (ligneActu == 0) {
            Global.hauteurCadresDefaut0 = iHauteur;
        } else if (ligneActu == 1) {
            Global.hauteurCadresDefaut1 = iHauteur;
        }

        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + 0).GetComponent<Toggle>().interactable = true;
        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + "0B").GetComponent<Toggle>().interactable = true;
        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + 1).GetComponent<Toggle>().interactable = true;
        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + 2).GetComponent<Toggle>().interactable = true;
        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + 3).GetComponent<Toggle>().interactable = true;
        GameObject.Find("ToggleHauteurPB" + (ligneActu).ToString() + 4).GetComponent<Toggle>().interactable = true;

        Toggle toggleBasketGauche1 = GameObject.Find("ToggleBasketGauche1").GetComponent<Toggle>();
        Toggle toggleBasketGauche2 = GameObject.Find("ToggleBasketGauche2").GetComponent<Toggle>();
        Toggle toggleBasketDroite1 = GameObject.Find("ToggleBasketDroite1").GetComponent<Toggle>();
        Toggle toggleBasketDroite2 = GameObject.Find("ToggleBasketDroite2").GetComponent<Toggle>();
        Color baseColor = toggleBasketGauche1.GetComponentInChildren<Text>().color;
        // A height of 3 switches both lateral basket height-0 toggles on.
        if (iHauteur == 3) {
            majUIPanierBasketLateral(true);
        }

        Color baseColorInactif = baseColor;
        baseColorInactif.a = 0.25f;
        baseColor.a = 1;
        // Labels show full alpha when the toggle is interactable and 0.25 otherwise.
        toggleBasketGauche1.GetComponentInChildren<Text>().color = toggleBasketGauche1.GetComponent<Toggle>().interactable
            ? baseColor
            : baseColorInactif;
        toggleBasketGauche2.GetComponentInChildren<Text>().color = toggleBasketGauche2.GetComponent<Toggle>().interactable
            ? baseColor
            : baseColorInactif;
        toggleBasketDroite1.GetComponentInChildren<Text>().color = toggleBasketDroite1.GetComponent<Toggle>().interactable
            ? baseColor
            : baseColorInactif;
        toggleBasketDroite2.GetComponentInChildren<Text>().color = toggleBasketDroite2.GetComponent<Toggle>().interactable
            ? baseColor
            : baseColorInactif;

        majLigne();
        deplacePalissade();

        // Corner grids change height only when corners are inside the fence.
        foreach (grille grScript in gameObject.transform.GetComponentsInChildren<grille>()) {
            if (grScript.niveau == 1) {
                if (grScript.bAngle) {
                    if (Global.bAnglesDansPalissade) {
                        grScript.changeHauteur(iHauteur, true);
                    }
                } else {
                    grScript.changeHauteur(iHauteur, true);
                }
            }
        }

        StartCoroutine(majRehaussePoteaux());
    }

    /// <summary>
    /// Setting isOn fires each toggle's change event when the value actually changes.
    /// </summary>
    private void majUIPanierBasketLateral(bool bEffacer) {
        GameObject.Find("ToggleBasketDroite0").GetComponent<Toggle>().isOn = bEffacer;
        GameObject.Find("ToggleBasketGauche0").GetComponent<Toggle>().isOn = bEffacer;
    }

    /// <summary>
    /// Reads the displayed length by dropping its 2-character " m" suffix, as majInfos writes it.
    /// The angle is applied only if that length reaches piste's minimum for the type; otherwise the
    /// toggle for the current angleType is switched back on. Nothing happens when ValueLongueur is
    /// absent.
    /// </summary>
    public void changeTypeAngle(int valeur) {
        Toggle[] tabToggles = new Toggle[3] {
            GameObject.Find("ToggleDroit").GetComponent<Toggle>(),
            GameObject.Find("ToggleArrondi").GetComponent<Toggle>(),
            GameObject.Find("Toggle45").GetComponent<Toggle>(),
        };
        GameObject ValueLongueur = GameObject.Find("ValueLongueur");
        if (ValueLongueur != null) {
            string strLong = ValueLongueur.GetComponent<Text>().text;
            float fLongueur = float.Parse(strLong.Substring(0, (strLong.Length - 2)));
            if (fLongueur >= scriptPiste.checkLongueurMinButBr(valeur)) {
                Global.angleType = valeur;
                majLigne();
                palissadeBas.majLigne();
            } else {
                tabToggles[Global.angleType].isOn = true;
            }
        }
    }

    /// <summary>
    /// With bRazAccessoires, it fills the gaps and then, for each odd cell from 3 to nbCases − 4,
    /// flags whether a 1, 2 or 3 m accessory sensor fits there.
    /// </summary>
    private void calculeAccessoires(bool bReconstruitLigne, bool bRazAccessoires = true) {
        if (bRazAccessoires == true) {
            this.remplirIntervalles();
            for (int i = 3; i < (nbCases - 2); i += 2) {
                //largeur 100
                setTabObjetsBase(i, tabAccessoires1m, 1);
                //largeur 200
                setTabObjetsBase(i, tabAccessoires2m, 2);
                //largeur 300
                setTabObjetsBase(i, tabAccessoires3m, 3);
            }
        }

        //on recontruit la ligne a l'apres les tabBase
        // (sauf si remplirIntervalles l'a remise à zéro : deux poteaux à 50 cm, la ligne reste vide)
        if (bReconstruitLigne == true && tabBase[1] != null) {
            construireLigne();
        }
    }

    /// <summary>
    /// Rules out a sensor at cle for a w-metre accessory when cells cle − (2w − 1) to cle + 2w − 2
    /// leave the 1 to nbCases − 1 range or hold any fixed object. It also rules it out when a
    /// non-corner fixed object sits exactly 2w + 2 cells away on a side. For example, w = 2 and cle
    /// = 21 need cells 18–23 free and cells 15 and 27 empty or corners.
    /// </summary>
    private void setTabObjetsBase(int cle, string[] tableau, int largeurAccessoire) {
        if (cle - ((2 * largeurAccessoire) - 1) >= 1 && cle + ((2 * largeurAccessoire) - 1) <= nbCases - 1) {
            for (int i = cle - ((2 * largeurAccessoire) - 1); i < cle + (2 * largeurAccessoire - 1); i++) {
                if (tabObjetsBase[i] != null) {
                    return;
                }
            }
        } else {
            return;
        }

        if (cle + 2 * largeurAccessoire + 2 <= nbCases) {
            if (tabObjetsBase[cle + 2 * largeurAccessoire + 2] != null &&
                !tabObjetsBase[cle + 2 * largeurAccessoire + 2].Contains("Angle")) {
                return;
            }
        }

        if (cle - (2 * largeurAccessoire + 2) >= 1 &&
            tabObjetsBase[cle - (2 * largeurAccessoire + 2)] != null &&
            !tabObjetsBase[cle - (2 * largeurAccessoire + 2)].Contains("Angle")) {
            return;
        }

        if (cle < 3 || cle > nbCases - 3) {
            return;
        }

        //à gauche
        for (int i = (cle) - ((2 * largeurAccessoire) + 3); i <= cle - 3; i += 2) {
            if (i >= 1 && tabObjetsBase[i] != null && tabObjetsBase[i].Contains("butBr")) {
                return;
            }
        }

        //à droite
        for (int i = (cle) + 3; i <= cle + ((2 * largeurAccessoire) + 3); i += 2) {
            if (i <= nbCases - 1 && tabObjetsBase[i] != null && tabObjetsBase[i].Contains("butBr")) {
                return;
            }
        }

        // A 1 m sensor needs the cell inside a grille1m or grille2m run, not grille1m55. It is
        // refused at the centre of a grille2m (posts or corners 4 cells away on both sides), so it
        // only sits over either half of that grid. Square corners also refuse cle 3.
        if (largeurAccessoire == 1) {
            if (tabConstruction[cle] == null) return;
            string leftGrille;
            if (cle == 3) {
                leftGrille = tabConstruction[1];
            } else {
                leftGrille = tabConstruction[(cle - 4)];
            }

            if (leftGrille == null) {
                leftGrille = "";
            }

            if (cle + 4 > tabConstruction.Length) {
                return;
            }

            if (Global.angleType == 0) {
                if (cle + 3 > tabConstruction.Length) {
                    return;
                }

                if (cle == 3) {
                    return;
                }
            }

            if (!tabConstruction[cle].Contains("grille1m") && !tabConstruction[cle].Contains("grille2m")) {
                return;
            }

            if (tabConstruction[cle].Contains("grille1m55")) {
                return;
            }

            if (tabConstruction[cle].Contains("grille2m")) {
                if (leftGrille.Contains("poteau") || leftGrille.Contains("Angle")) {
                    if (tabConstruction[cle + 4].Contains("poteau") ||
                        tabConstruction[cle + 4].Contains("Angle")) {
                        return;
                    }
                }
            }
        }

        // A 2 m sensor needs the centre of a grille2m, with posts 4 cells away on both sides.
        // Square corners refuse cle 5.
        if (largeurAccessoire == 2) {
            if (tabConstruction[cle] == null) return;
            if (!tabConstruction[cle].Contains("grille2m")) {
                return;
            }

            if (Global.angleType == 0) {
                if ((cle + 6) > tabConstruction.Length) {
                    return;
                }

                if (cle == 5) {
                    return;
                }
            }

            if (tabConstruction[cle].Contains("grille2m")) {
                if (!tabConstruction[cle - 4].Contains("poteau") || !tabConstruction[cle + 4].Contains("poteau")) {
                    return;
                }
            }
        }

        //grille 3m devant
        if (largeurAccessoire == 3) {
            if (tabConstruction[cle] == null) return;
            if (cle - 4 < 1) {
                return;
            }

            if (cle + 4 > tabConstruction.Length) {
                return;
            }

            if (!tabConstruction[cle].Contains("grille2m")) {
                return;
            }

            if (tabConstruction[cle].Contains("grille2m")) {
                if (tabConstruction[cle - 4].Contains("poteau") && tabConstruction[cle + 4].Contains("poteau")) {
                    return;
                }

                if (tabConstruction[cle + 2].Contains("poteau") && !tabConstruction[cle + 4].Contains("grille2m")) {
                    return;
                }

                if (Global.angleType == 0) {
                    if (cle + 9 > tabConstruction.Length) {
                        return;
                    }

                    if (cle == 7) {
                        return;
                    }
                }

                if (tabConstruction[cle - 2].Contains("poteau") && !tabConstruction[cle - 4].Contains("grille2m")) {
                    return;
                }
            }
        }

        // Only a cell that passes every rule gets "OK". creerBlocsCapteurs places a sensor for
        // each non-null entry.
        tableau[cle] = "OK";
    }

    //ACTION 4 (ajout accessoires)
    public void ajoutAccessoire(string nomAccessoire, int position) {
        // A top-line change makes the next construireLigne refresh the frontons.
        if (ligneActu == 0) {
            bInsertAccessoire = true;
        }

        if (nomAccessoire.Contains("Poubelle") || nomAccessoire.Contains("Velo") || nomAccessoire.Contains("Banc") ||
            nomAccessoire.Contains("Coffre")) {
            int decal = 0;

            // decal counts grille1m55 runs before the position, and each one adds 0.05 units to
            // the object's x.
            for (int i = 1; i < (position - 1); i++) {
                if (tabConstruction[i].Contains("grille1m55")) {
                    i = i + 5;
                    decal++;
                }
            }

            // The line's overflow depth keeps the larger of its current value and the poubelle
            // depth, for every floor item type.
            if (ligneActu == 0) {
                Global.accessoireDepassePisteHaut = Mathf.Max(Global.accessoireDepassePisteHaut,
                    int.Parse(Global.profondeurObjets["accessoirePoubelle"].ToString()));
            } else {
                Global.accessoireDepassePisteBas = Mathf.Max(Global.accessoireDepassePisteBas,
                    int.Parse(Global.profondeurObjets["accessoirePoubelle"].ToString()));
            }

            countNbPoubelles++;

            float positionInstanciation;
            if (nomAccessoire.Contains("Coffre")) {
                // Converts a cell to world x as (position − 1) / 4, so cell 21 gives 5.
                positionInstanciation = (position - 1) / 4f;
            } else {
                positionInstanciation = ((float)(position - 1) / 4);
            }

            int angleA = 0;
            int angleB = 180;
            if (nomAccessoire.Contains("Poubelle")) {
                angleA = -90;
                if (ligneActu == 1) {
                    angleB = 0;
                }
            }

            var newObjet = (GameObject)Instantiate(Resources.Load("objets/" + nomAccessoire),
                new Vector3(positionInstanciation, 0, 0), Quaternion.Euler(angleA, angleB, 0));

            newObjet.transform.parent = gameObject.transform;
            Global.ChangeLayers(newObjet, "Palissades");
            float decXCoffre = 0;
            if (Global.angleType == 2) {
                decXCoffre = 0.1f;
            }

            // z is 0.8 on the top line and −0.8 on the bottom line (0.8 − 1.6). Straight-cut
            // corners add 0.1 to x.
            newObjet.transform.localPosition = new Vector3(positionInstanciation +
                                                           (decal * 0.05f) + decXCoffre, 0,
                0.8f - (ligneActu * 1.6f));
            if (ligneActu == 1 && nomAccessoire.Contains("Banc")) {
                newObjet.transform.localRotation = Quaternion.Euler(0, 180f, 0);
            } else if (nomAccessoire.Contains("Coffre")) {
                // A coffre takes x from the parent of the grid found for its sensor. Inside a
                // straight-cut corner it is placed diagonally at ±0.55 and turned ±45° or ±135° by
                // line and end, with x below 3 meaning the first corner. Elsewhere it sits 0.775
                // past the grid start, facing the line's side.
                string nameGrille = "";
                foreach (var capteurScript in ConteneurCapteursCoffrePalissade.GetComponentsInChildren<capteurAccessoire>(true)) {
                    if (capteurScript.indiceBloc == position) {
                        grille grilleResult = getGrilleFromCapteurIndex(capteurScript.indiceBloc);
                        if (!grilleResult) break;
                        nameGrille = grilleResult.transform.parent.name;
                        positionInstanciation = grilleResult.transform.parent.localPosition.x;
                        break;
                    }
                }

                if (Global.angleType == 2 && Global.bAnglesDansPalissade && nameGrille.Contains("Angle")) {
                    if (ligneActu == 0) {
                        if (positionInstanciation < 3) {
                            newObjet.transform.localPosition = new Vector3(
                                0.55f,
                                (0.001f + 0.6f), -0.55f);
                            newObjet.transform.localRotation = Quaternion.Euler(-90f, 135f, 0f);
                        } else {
                            newObjet.transform.localPosition = new Vector3(
                                positionInstanciation + 0.55f,
                                (0.001f + 0.6f), -0.55f);
                            newObjet.transform.localRotation = Quaternion.Euler(-90f, -135f, 0f);
                        }
                    } else {
                        if (positionInstanciation < 3) {
                            newObjet.transform.localPosition = new Vector3(
                                0.55f,
                                (0.001f + 0.6f), 0.55f);
                            newObjet.transform.localRotation = Quaternion.Euler(-90f, 45f, 0f);
                        } else {
                            newObjet.transform.localPosition = new Vector3(
                                positionInstanciation + 0.55f,
                                (0.001f + 0.6f), 0.55f);
                            newObjet.transform.localRotation = Quaternion.Euler(-90f, -45f, 0f);
                        }
                    }
                } else {
                    newObjet.transform.localPosition = new Vector3(
                        positionInstanciation + 0.775f,
                        (0.001f + 0.6f), 0f);
                    if (ligneActu > 0) {
                        newObjet.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                    } else {
                        newObjet.transform.localRotation = Quaternion.Euler(-90, 180, 0);
                    }
                }
            }

            newObjet.GetComponent<accessoires>().indicePos = position;
            newObjet.GetComponent<accessoires>().nomAccessoire = nomAccessoire;
            if (nomAccessoire.Contains("Coffre")) {
                tabAccessoiresCoffre[position] = nomAccessoire;
            } else {
                tabAccessoiresAssisDebout[position] = nomAccessoire;
            }

            // Without PFLibre the frontons are refreshed before the track rebuild; with it only
            // the track is rebuilt.
            if (scriptPiste.PFLibre == false) {
                frontonRef.majLigne();
                frontonRefGauche.majLigne();
                scriptPiste.construirePiste();
            } else {
                scriptPiste.construirePiste();
            }
        }
        //accessoires à placer entre les grilles
        else {
            // A PMR sets the line's overflow depth to the PMR depth directly.
            if (nomAccessoire.Contains("PMR")) {
                if (ligneActu == 0) {
                    Global.accessoireDepassePisteHaut =
                        int.Parse(Global.profondeurObjets["accessoirePMR"].ToString());
                } else {
                    Global.accessoireDepassePisteBas =
                        int.Parse(Global.profondeurObjets["accessoirePMR"].ToString());
                }

                countNbPMR++;
            }

            // Temporary array the size of the cell arrays. The accessory fills position − (2w − 1)
            // to position + 2w − 1, where w is its width in whole metres. For example, a 2 m
            // accessory at 33 fills cells 30–36, with posts at 29 and 37.
            string[] tabAccessoireInter = new string[nbCases + 1];
            int largeurCoef = int.Parse(Global.tailleObjets[nomAccessoire].ToString()) / 100;
            for (int i = position - (2 * largeurCoef - 1); i < position + 2 * largeurCoef; i++) {
                tabAccessoireInter[i] = nomAccessoire;
            }

            //poteaux aux extrémités de l'accessoire
            int poteauGauche = position - 2 * largeurCoef;
            // An end post that falls on an active basket cell keeps the basket name so the basket
            // survives the merge.
            if (Global.bPanierBasketLateralGauche && poteauGauche == case25) {
                tabAccessoireInter[poteauGauche] = "poteauBasket";
            } else if (Global.bPanierBasketLateralDroite && poteauGauche == case75) {
                tabAccessoireInter[poteauGauche] = "poteauBasket";
            } else {
                tabAccessoireInter[poteauGauche] = "poteau1";
            }

            int poteauDroite = position + 2 * largeurCoef;
            if (Global.bPanierBasketLateralGauche && poteauDroite == case25) {
                tabAccessoireInter[poteauDroite] = "poteauBasket";
            } else if (Global.bPanierBasketLateralDroite && poteauDroite == case75) {
                tabAccessoireInter[poteauDroite] = "poteauBasket";
            } else {
                tabAccessoireInter[poteauDroite] = "poteau1";
            }

            // Stored for setAccessoire. RazLigne with the default bRazAccessoires merges the array
            // and then places the accessory.
            positionInterAccessoire = position;
            nomInterAccessoire = nomAccessoire;
            RazLigne(tabAccessoireInter);
        }
    }

    /// <summary>
    /// Returns the grid, inactive ones included, with the greatest indice not above the cell, or
    /// null when every grid starts after it. A grid's indice is its first cell, so this is the grid
    /// covering the cell or the last one before it.
    /// </summary>
    private grille getGrilleFromCapteurIndex(int capteurIndex) {
        grille[] grilles = gameObject.GetComponentsInChildren<grille>(true);

        var grilleTrouvee = grilles
            .Where(o => o.indice <= capteurIndex)
            .OrderByDescending(o => o.indice)
            .FirstOrDefault();

        return grilleTrouvee;
    }

    private poteau[] getPoteauxFromCapteurIndex(int capteurIndex) {
        //retourne les 2 poteaux entre lesquels il y a le future grille (ou celle présente)
        poteau[] results = gameObject.GetComponentsInChildren<poteau>(true);

        // A post exactly on the cell is returned in both slots, and either slot may be null.
        var poteauAvant = results
            .Where(o => o.indice <= capteurIndex)
            .OrderByDescending(o => o.indice)
            .FirstOrDefault();
        var poteauApres = results
            .Where(o => o.indice >= capteurIndex)
            .OrderBy(o => o.indice)
            .FirstOrDefault();
        return new[] { poteauAvant, poteauApres };
    }

    ///ACTION 2 (ajout accessoires de 2m et 3m)
    private void setAccessoire() {
        if (nomInterAccessoire != "") {
            int largeurAccessoire = 1;
            if (nomInterAccessoire.Contains("3m")) {
                largeurAccessoire = 3;
            } else if (nomInterAccessoire.Contains("2m")) {
                largeurAccessoire = 2;
            }

            string nomActuacc = (tabConstruction[positionInterAccessoire]);
            int indicePoteau = 0;
            int indice2ePoteau = -1;
            int direction = 0;

            // Outside a 2 m run, a 1 m accessory replaces the grid starting at position − 1.
            // Inside a grille2m whose end post is at position + 2, it takes the right half: the
            // grid starts at position − 5 and direction is −1. With the post at position − 2, it
            // takes the left half: the grid starts at position − 1 and direction is 1.
            if (largeurAccessoire == 1) {
                if (!tabConstruction[positionInterAccessoire].Contains("2m")) {
                    indicePoteau = positionInterAccessoire - 1;
                } else if (tabConstruction[positionInterAccessoire + 2].Contains("poteau")) {
                    indicePoteau = positionInterAccessoire - 5;
                    direction = -1;
                } else if (tabConstruction[positionInterAccessoire - 2].Contains("poteau")) {
                    indicePoteau = positionInterAccessoire - 1;
                    direction = 1;
                }

                supprimerGrille(indicePoteau, direction, indice2ePoteau);
            } else if (largeurAccessoire == 2) {
                // A 2 m accessory replaces a whole grille2m whose first cell is position − 3.
                // Direction 0 adds no filler grid.
                if (tabConstruction[positionInterAccessoire].Contains("2m")) {
                    indicePoteau = positionInterAccessoire - 3;
                    direction = 0;
                }

                supprimerGrille(indicePoteau, direction, indice2ePoteau);
            } else if (largeurAccessoire == 3) {
                // For a 3 m accessory with the post at position + 2, the two grids start at
                // position − 5 and position + 3. With the post at position − 2, they start at
                // position − 1 and position − 9. direction tells insererGrilleAccessoire which
                // side gets the leftover 1 m grid.
                if (tabConstruction[positionInterAccessoire].Contains("2m")) {
                    if (tabConstruction[positionInterAccessoire + 2].Contains("poteau")) {
                        indicePoteau = positionInterAccessoire - 5;
                        indice2ePoteau = positionInterAccessoire + 3;
                        direction = 1;
                    } else if (tabConstruction[positionInterAccessoire - 2].Contains("poteau")) {
                        indicePoteau = positionInterAccessoire - 1;
                        indice2ePoteau = positionInterAccessoire - 9;
                        direction = -1;
                    }
                }

                supprimerGrille(indicePoteau, direction, indice2ePoteau);
            }
        }

        // Accessory names now also block gap filling and sensor flags for these cells.
        for (int i = 1; i < tabAccessoiresConstruction.Length - 1; i++) {
            if (tabAccessoiresConstruction[i] != null) {
                tabConstruction[i] = tabAccessoiresConstruction[i];
                tabObjetsBase[i] = tabAccessoiresConstruction[i];
            }
        }
    }

    private void insererPoteauExtremiteAccessoires1mEt3m(int indicePot) {
        poteau pouRecherche = new poteau();
    }

    ///ACTION 3 (supprime grilles pour accessoires de 2m)
    private void supprimerGrille(int indice, int grilleNext, int indice2eGrille) {
        int compteur = 0;
        int totalLateral = 1;
        bool bLeft = false;
        bool bRight = false;
        Vector3 posGrille = new Vector3(0, 0, 0);
        Vector3 physicalPos = new Vector3(0, 0, 0);
        GameObject grilleADelete = null;
        GameObject grilleADelete2 = null;
        if (indice2eGrille != -1) {
            totalLateral = 2;
        }

        foreach (grille gScript in gameObject.GetComponentsInChildren<grille>()) {
            if (gScript.indice == indice && bLeft == false) {
                posGrille = gScript.transform.parent.position;
                compteur++;
                bLeft = true;
                // When the second grid lies to the left, the accessory starts 2 units further
                // left, at that grid's start.
                if (indice2eGrille != -1) {
                    if (indice - indice2eGrille < 0) {
                        posGrille.x = posGrille.x + 0;
                    } else {
                        posGrille.x = posGrille.x - 2f;
                    }
                }

                if (compteur < totalLateral) {
                    grilleADelete = gScript.transform.parent.gameObject; //suppr
                } else {
                    Destroy(gScript.transform.parent.gameObject);
                    if (grilleADelete2 != null) {
                        Destroy(grilleADelete2);
                        int indicePoteauInter = (Mathf.Max(indice, indice2eGrille)) - 1;
                        supprimerPoteauAccessoire3m(indicePoteauInter);
                    }

                    // An even indice moves to the next odd cell, which is a post cell.
                    indice = (indice % 2 == 0) ? indice + 1 : indice; //verif indice a bien un poteau
                    insererAccessoire(posGrille, grilleNext, indice);
                    return;
                }
            } else if (gScript.indice == indice2eGrille && bRight == false) {
                Vector3 curPosition = gScript.transform.parent.position;
                compteur++;
                bRight = true;
                if (compteur < totalLateral) {
                    grilleADelete2 = gScript.transform.parent.gameObject; //suppr
                } else {
                    Destroy(gScript.transform.parent.gameObject);
                    if (grilleADelete != null) {
                        Destroy(grilleADelete);
                    }

                    int indicePoteauInter = (Mathf.Max(indice, indice2eGrille)) - 1;
                    supprimerPoteauAccessoire3m(indicePoteauInter);
                    indice = (indice % 2 == 0) ? indice + 1 : indice; //verif indice a bien un poteau

                    insererAccessoire(posGrille, grilleNext, indice);
                    return;
                }
            }
        }
    }

    //supprime les poteaux pour faire grille 3m
    private void supprimerPoteauAccessoire3m(int indice) {
        foreach (poteau pouScript in gameObject.GetComponentsInChildren<poteau>()) {
            if (pouScript.indice == indice) {
                Destroy(pouScript.gameObject); //suppr
                return;
            }
        }
    }

    //mettre accessoire
    private void insererAccessoire(Vector3 posGrille, int grilleNext, int indice) {
        Debug.Log("On insere accessoire " + posGrille + ", " + indice + ", " + positionInterAccessoire);
        int decalage = 0;
        if (grilleNext == -1) {
            decalage = 1;
        }

        GameObject newObjet = (GameObject)Instantiate(Resources.Load("objets/" + nomInterAccessoire),
            new Vector3(posGrille.x + decalage, 0, posGrille.z), Quaternion.Euler(-90, 180, 0));
        newObjet.transform.parent = gameObject.transform;
        Global.ChangeLayers(newObjet, "Palissades");
        int tailleAccessoire = int.Parse(Global.tailleObjets[nomInterAccessoire].ToString());
        float largeurRaf = tailleAccessoire * 0.01f;
        accessoires accScript = newObjet.GetComponent<accessoires>();
        accScript.indicePos = positionInterAccessoire;
        accScript.nomAccessoire = nomInterAccessoire;
        accScript.majPareFilet();
        int hauteurAttache = Global.hauteurPareBallonDefaut0;
        if (ligneActu == 1) {
            hauteurAttache = Global.hauteurPareBallonDefaut1;
        }

        if (hauteurAttache > 0) {
            accScript.affMasqueAttaches(true);
        } else {
            accScript.affMasqueAttaches(false);
        }

        if (!nomInterAccessoire.Contains("PMR")) {
            if (ligneActu == 0) {
                // On the top line, non-PMR models are mirrored on y rather than rotated.
                newObjet.transform.localScale = new Vector3(1, -1, 1);
            }

            if (nomInterAccessoire.Contains("Portail")) {
                if (accScript.rPortail1m != null) {
                    Material[] mats = accScript.rPortail1m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail1m.sharedMaterials = mats;
                }

                if (accScript.rPortail2m != null) {
                    Material[] mats = accScript.rPortail2m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail2m.sharedMaterials = mats;
                }

                if (accScript.rPortail3m != null) {
                    Material[] mats = accScript.rPortail3m.sharedMaterials;
                    mats[0] = Global.typeGrille < 3 ? matGrille : matInox;
                    accScript.rPortail3m.sharedMaterials = mats;
                }

                // size / 50 is the number of cells from the centre to each end post: a 200 cm gate
                // gives 4.
                int tailleCadre = int.Parse(Global.tailleObjets[nomInterAccessoire].ToString()) / 50;
                setAccessoirePoteauProperty(accScript, tailleCadre, false);
                if (ligneActu == 0) {
                    grille zScript = newObjet.transform.GetChild(2).GetChild(0).GetComponent<grille>();
                    if (zScript != null) {
                        zScript.palissadeFronton = ligneActu;
                        if ((Global.typeGrille > 0 && Global.typeGrille < 3) || Global.typeGrille > 3) {
                            zScript.changeMesh();
                        } else {
                            zScript.lancerChangeMateriau(Global.typeGrille);
                        }
                    }

                    // A frame height of 2 shows child 1 only. A height of 3 or more hides child 0
                    // and shows child 2, plus child 1 except for a 300 cm gate.
                    if (Global.hauteurCadresDefaut0 == 2) {
                        newObjet.transform.GetChild(0).gameObject.SetActive(false);
                        newObjet.transform.GetChild(1).gameObject.SetActive(true);
                        newObjet.transform.GetChild(2).gameObject.SetActive(false);
                    } else if (Global.hauteurCadresDefaut0 >= 3) {
                        newObjet.transform.GetChild(0).gameObject.SetActive(false);
                        if (tailleAccessoire == 300) {
                            newObjet.transform.GetChild(1).gameObject.SetActive(false);
                            newObjet.transform.GetChild(2).gameObject.SetActive(true);
                        } else {
                            newObjet.transform.GetChild(1).gameObject.SetActive(true);
                            newObjet.transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }
                } else {
                    grille zScript = newObjet.transform.GetChild(2).GetComponentInChildren<grille>();
                    if (zScript != null) {
                        zScript.palissadeFronton = ligneActu;
                        if ((Global.typeGrille > 0 && Global.typeGrille < 3) || Global.typeGrille > 3) {
                            zScript.changeMesh();
                        } else {
                            zScript.lancerChangeMateriau(Global.typeGrille);
                        }
                    }

                    if (Global.hauteurCadresDefaut1 == 2) {
                        newObjet.transform.GetChild(0).gameObject.SetActive(false);
                        newObjet.transform.GetChild(1).gameObject.SetActive(true);
                        newObjet.transform.GetChild(2).gameObject.SetActive(false);
                    } else if (Global.hauteurCadresDefaut1 >= 3) {
                        newObjet.transform.GetChild(0).gameObject.SetActive(false);
                        if (tailleAccessoire == 300) {
                            newObjet.transform.GetChild(1).gameObject.SetActive(false);
                            newObjet.transform.GetChild(2).gameObject.SetActive(true);
                        } else {
                            newObjet.transform.GetChild(1).gameObject.SetActive(true);
                            newObjet.transform.GetChild(2).gameObject.SetActive(true);
                        }
                    }
                }
            }
        } else {
            // PMR end posts lie 4 cells from the centre and are set as near an accessory and
            // doublable.
            setAccessoirePoteauProperty(accScript, 4, true);
            grille zScript = newObjet.transform.GetChild(2).GetChild(0).GetComponent<grille>();
            if (zScript != null) {
                zScript.palissadeFronton = ligneActu;
                if ((Global.typeGrille > 0 && Global.typeGrille < 3) || Global.typeGrille > 3) {
                    zScript.changeMesh();
                } else {
                    zScript.lancerChangeMateriau(Global.typeGrille);
                }
            }

            if (ligneActu == 1) {
                if (nomInterAccessoire.Contains("PMR22")) {
                    newObjet.transform.position = new Vector3(posGrille.x + largeurRaf, 0, posGrille.z);
                    newObjet.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                } else {
                    newObjet.transform.localRotation = Quaternion.Euler(-90, 0, 0);
                }

                if (Global.hauteurCadresDefaut1 == 2) {
                    newObjet.transform.GetChild(2).gameObject.SetActive(false);
                } else if (Global.hauteurCadresDefaut1 >= 3) {
                    newObjet.transform.GetChild(2).gameObject.SetActive(true);
                }
            } else {
                if (!nomInterAccessoire.Contains("PMR22")) {
                    newObjet.transform.position = new Vector3(posGrille.x + largeurRaf, 0, posGrille.z);
                }

                if (Global.hauteurCadresDefaut0 == 2) {
                    newObjet.transform.GetChild(2).gameObject.SetActive(false);
                } else if (Global.hauteurCadresDefaut0 >= 3) {
                    newObjet.transform.GetChild(2).gameObject.SetActive(true);
                }
            }
        }

        // Direction 0 means a whole grid was replaced, so no filler is needed.
        if (grilleNext != 0) {
            insererGrilleAccessoire(posGrille, grilleNext, indice, tailleAccessoire, newObjet.GetComponent<accessoires>());
        }

        // Clearing the pending name makes later merges rebuild the line instead of inserting
        // again.
        nomInterAccessoire = "";
        positionInterAccessoire = 0;
        frontonRef.majLigne();
        frontonRefGauche.majLigne();
        if (accScript.nomAccessoire.Contains("Portail")) {
            managePortailPoteauDoublage(accScript, largeurRaf);
        }
    }

    /// <summary>
    /// Updates the two posts lying distancePoteau cells either side of the accessory centre and
    /// undoubles both. PMR posts become near-accessory and doublable (1), and get their pare-ballon
    /// flag set and then switched off. Other posts are locked against doubling (−1). Stops after
    /// two matches.
    /// </summary>
    private void setAccessoirePoteauProperty(accessoires accScript, int distancePoteau, bool bPMR) {
        int minusDist = accScript.indicePos - distancePoteau;
        int plusDist = accScript.indicePos + distancePoteau;
        poteau[] results = gameObject.GetComponentsInChildren<poteau>();

        int cptour = 0;
        foreach (var poteauScript in results) {
            if (poteauScript.indice == minusDist || poteauScript.indice == plusDist) {
                cptour++;
                poteauScript.bNearAccessoire = bPMR;
                poteauScript.changeDoublePoteau(false);
                poteauScript.iDoublable = (bPMR) ? 1 : -1;
                if (bPMR) {
                    poteauScript.bPareBallon = true;
                    poteauScript.switchPareBallon(false);
                }
            }

            if (cptour == 2) {
                break;
            }
        }
    }

    //insere grille chez accessoire
    //parametres : grille la plus proche, indice de la grille la plus proche
    private void insererGrilleAccessoire(Vector3 posGrille, int nextGrille, int indice, int largeurAccessoire,
        accessoires AccessoireInsere) {
        // Adds the leftover grille1m and a post after a 1 m or 3 m accessory took part of a 2 m
        // grid. For example, 100 cm with direction 1 and indice 31 puts the grid one unit right
        // with indice 35, and the post index 34 becomes 33 after the odd check. Other directions
        // shift indicePos and the grid the other way.
        int decalage = 0;
        int indiceInitial = indice;
        int indiceNextPoteau = indice;
        int indicePosIJ = indice;

        if (nextGrille == 1) {
            if (largeurAccessoire == 100) {
                decalage = 1;
                indiceNextPoteau = indiceNextPoteau + 4;
                indicePosIJ = indicePosIJ + 3;
            } else if (largeurAccessoire == 300) {
                decalage = 3;
                indiceNextPoteau = indiceNextPoteau + 12;
                indicePosIJ = indicePosIJ + 11;
            }
        } else {
            if (largeurAccessoire == 100) {
                indiceInitial = indiceInitial + 4;
                indicePosIJ = indicePosIJ + 3;
            } else if (largeurAccessoire == 300) {
                indiceNextPoteau = indiceNextPoteau - 8;
                indiceInitial = indiceInitial - 4;
                indicePosIJ = indicePosIJ - 5;
            }
        }

        AccessoireInsere.indicePos = indiceInitial; //bon chiffre
        GameObject newObjet = (GameObject)Instantiate(Resources.Load("objets/grille1m"),
            new Vector3(posGrille.x + decalage, 0, posGrille.z), Quaternion.Euler(-90, 180, 0));
        newObjet.transform.parent = gameObject.transform;
        Global.ChangeLayers(newObjet, "Palissades");
        grille gScript = newObjet.GetComponentInChildren<grille>();
        gScript.indice = indiceNextPoteau;
        gScript.palissadeFronton = ligneActu;
        gScript.initGrille(true);
        gScript.majPareFilet();
        if ((Global.typeGrille > 0 && Global.typeGrille < 3) || Global.typeGrille > 3) {
            gScript.changeMesh();
        } else {
            gScript.lancerChangeMateriau(Global.typeGrille);
            foreach (grille childL in gScript.GetComponentsInChildren<grille>(true)) {
                childL.lancerChangeMateriau(Global.typeGrille);
            }
        }

        float actualPosX = (posGrille.x + decalage);

        // When direction is not 1, the post goes one unit right of the accessory start.
        if (nextGrille != 1) {
            actualPosX++;
        }

        //faire poteaux locaux
        newObjet = (GameObject)Instantiate(Resources.Load("objets/poteau1"),
            new Vector3(actualPosX, 0, posGrille.z), Quaternion.Euler(-90, 180, 0));
        newObjet.transform.parent = gameObject.transform;
        Global.ChangeLayers(newObjet, "Palissades");
        poteau pScript = newObjet.GetComponentInChildren<poteau>();
        indicePosIJ = (indicePosIJ % 2 == 0) ? indicePosIJ - 1 : indicePosIJ; //verif indice a bien un poteau
        pScript.indice = indicePosIJ;

        pScript.palissadeFronton = ligneActu;
        // Posts taller than 1 are turned 90°, in opposite directions on the two lines.
        if (pScript.taille > 1) {
            if (ligneActu == 1) {
                newObjet.transform.Rotate(0, 0, 90);
            } else {
                newObjet.transform.Rotate(0, 0, -90);
            }
        }

        // 0 marks an inner post; −1 and 1 mark the first and last end posts.
        pScript.iDernierPremier = 0;
    }

    //ACTION 4 (suppression accessoire)
    public void suppressionAccessoire(string nomAccessoire, int position) {
        string[] tabClone = (string[])tabAccessoiresConstruction.Clone();
        string[] tabCloneAssisDebout = (string[])tabAccessoiresAssisDebout.Clone();
        string[] tabCloneCoffre = (string[])tabAccessoiresCoffre.Clone();
        if (nomAccessoire.Contains("PMR")) {
            countNbPMR--;
            // When the last PMR goes, the depth falls back to the poubelle depth if floor items
            // remain, or to 0. The top line also flags the frontons for refresh.
            if (countNbPMR == 0) {
                if (ligneActu == 0) {
                    bInsertAccessoire = true;
                    if (countNbPoubelles > 0) {
                        Global.accessoireDepassePisteHaut =
                            int.Parse(Global.profondeurObjets["accessoirePoubelle"].ToString());
                    } else {
                        Global.accessoireDepassePisteHaut = 0;
                    }
                } else {
                    if (countNbPoubelles > 0) {
                        Global.accessoireDepassePisteBas =
                            int.Parse(Global.profondeurObjets["accessoirePoubelle"].ToString());
                    } else {
                        Global.accessoireDepassePisteBas = 0;
                    }
                }
            }

            //cloner pour assurer correction PMR aux bords
            int tailleobjet = int.Parse(Global.tailleObjets[nomAccessoire].ToString()) / 100;
            for (int j = position - (2 * tailleobjet); j < position + 2 * tailleobjet + 1; j++) {
                tabAccessoiresConstruction[j] = null;
            }

            RazLigne(tabClone);
        } else {
            //gere si il reste des poubelles ou autres
            if (nomAccessoire.Contains("Poubelle") || nomAccessoire.Contains("Banc")) {
                // Only Poubelle and Banc decrement this counter.
                countNbPoubelles--;
                if (countNbPoubelles == 0) {
                    if (ligneActu == 0) {
                        bInsertAccessoire = true;
                        if (countNbPMR > 0) {
                            Global.accessoireDepassePisteHaut =
                                int.Parse(Global.profondeurObjets["accessoirePMR"].ToString());
                        } else {
                            Global.accessoireDepassePisteHaut = 0;
                        }
                    } else {
                        if (countNbPMR > 0) {
                            Global.accessoireDepassePisteBas = int.Parse(Global.profondeurObjets["accessoirePMR"]
                                .ToString());
                        } else {
                            Global.accessoireDepassePisteBas = 0;
                        }
                    }
                }
            }

            if (tabClone != null) {
                RazLigne(tabClone);
            } else {
                RazLigne(tabAccessoiresConstruction);
            }
        }

        creerBlocsCapteurs();
        StartCoroutine(remettreAccessoires(nomAccessoire, position, tabClone, tabCloneAssisDebout, tabCloneCoffre));
    }

    // La ligne reconstruite a effacé tous les accessoires : les autres sont reposés depuis les clones,
    // une image plus tard, quand les objets de l'ancienne ligne sont détruits.
    private IEnumerator remettreAccessoires(string nomAccessoire, int position, string[] tabClone,
        string[] tabCloneAssisDebout, string[] tabCloneCoffre) {
        yield return null;
        // An accessory run starts where the name changes. The position passed back is i + size /
        // 50 − 1, the same one ajoutAccessoire received, so a 2 m run starting at 30 gives 33. The
        // removed item is skipped when its name matches and position falls in i to i + 2 × size /
        // 50 − 2.
        for (int i = 1; i < tabClone.Length - 1; i++) {
            if (tabClone[i] != null && tabClone[i].Contains("accessoire") && tabClone[i] != tabClone[i - 1]) {
                int demiLargeur = int.Parse(Global.tailleObjets[tabClone[i]].ToString()) / 50;
                if (tabClone[i] != nomAccessoire || position < i || position > i + 2 * demiLargeur - 2) {
                    ajoutAccessoire(tabClone[i], i + demiLargeur - 1);
                }
            }
        }

        // Floor items are re-added at their own cell, and the removed one is skipped by name and
        // cell.
        for (int i = 1; i < tabCloneAssisDebout.Length; i++) {
            foreach (string nomSol in new[] { tabCloneAssisDebout[i], tabCloneCoffre[i] }) {
                if (nomSol != null && (nomSol != nomAccessoire || i != position)) {
                    ajoutAccessoire(nomSol, i);
                }
            }
        }

        // Sensors are rebuilt again because the re-added accessories changed the arrays.
        creerBlocsCapteurs();
    }

    //ACTION 0 (création blocs capteurs)
    private void creerBlocsCapteurs() {
        int deltaE = 0;
        String nomPrecedent = "";
        foreach (Transform child in conteneurCapteurs1mPalissade.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in conteneurCapteurs2mPalissade.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in conteneurCapteurs3mPalissade.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in ConteneurCapteursPoubellePalissade.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in ConteneurCapteursAssisDeboutPalissade.transform) {
            Destroy(child.gameObject);
        }

        foreach (Transform child in ConteneurCapteursCoffrePalissade.transform) {
            Destroy(child.gameObject);
        }

        conteneurCapteurs1mPalissade.SetActive(true);
        conteneurCapteurs2mPalissade.SetActive(true);
        conteneurCapteurs3mPalissade.SetActive(true);
        ConteneurCapteursPoubellePalissade.SetActive(true);
        ConteneurCapteursAssisDeboutPalissade.SetActive(true);
        ConteneurCapteursCoffrePalissade.SetActive(true);

        //accessoire de 1m

        for (int i = 1; i < tabAccessoires1m.Length; i = i + 2) {
            // deltaE counts grille1m55 runs already passed during the odd-cell scan.
            if (nomPrecedent == "grille1m55" && !tabConstruction[i].ToString().Contains("grille1m55")) {
                deltaE++;
            }

            nomPrecedent = tabConstruction[i].ToString();
            if (tabAccessoires1m[i] != null) {
                GameObject bloc1m = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                    new Vector3((i * 0.25f) - 0.25f - (posObjets / 2f) + deltaE * 0.05f, 0, 0), Quaternion.Euler(0, 180, 0));
                bloc1m.GetComponentInChildren<capteurAccessoire>().indiceBloc = i;
                bloc1m.transform.parent = conteneurCapteurs1mPalissade.transform;
                bloc1m.transform.localPosition = new Vector3((i * 0.25f) - 0.25f -
                                                             (posObjets / 2f) + deltaE * 0.05f, 0, 0);
                Global.ChangeLayers(bloc1m, "Palissades");
            }
        }

        //accessoire de 2m
        for (int i = 1; i < tabAccessoires2m.Length; i = i + 2) {
            if (tabAccessoires2m[i] != null) {
                GameObject bloc2m = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                    new Vector3((i * 0.25f) - 0.25f - (posObjets / 2f), 0, 0), Quaternion.Euler(0, 180, 0));
                bloc2m.GetComponentInChildren<capteurAccessoire>().indiceBloc = i;
                bloc2m.transform.parent = conteneurCapteurs2mPalissade.transform;
                bloc2m.transform.localPosition = new Vector3((i * 0.25f) - 0.25f -
                                                             (posObjets / 2f), 0, 0);
                Global.ChangeLayers(bloc2m, "Palissades");
            }
        }

        //accessoire de 3m
        for (int i = 1; i < tabAccessoires3m.Length; i = i + 2) {
            if (tabAccessoires3m[i] != null) {
                GameObject bloc3m = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                    new Vector3((i * 0.25f) - 0.25f - (posObjets / 2f), 0, 0), Quaternion.Euler(0, 180, 0));
                bloc3m.GetComponentInChildren<capteurAccessoire>().indiceBloc = i;
                bloc3m.transform.parent = conteneurCapteurs3mPalissade.transform;
                bloc3m.transform.localPosition = new Vector3((i * 0.25f) - 0.25f -
                                                             (posObjets / 2f), 0, 0);
                Global.ChangeLayers(bloc3m, "Palissades");
            }
        }

        //poubelle, velo
        for (int i = 1; i < tabAccessoiresPoubelle.Length - 1; i = i + 2) {
            if (tabConstruction[i] != null &&
                tabConstruction[i].Contains("poteau") &&
                tabConstruction[(i - 1)] != null &&
                !tabConstruction[(i - 1)].Contains("accessoire") && !tabConstruction[(i - 1)].Contains("Bresilien") &&
                !tabConstruction[(i + 1)].Contains("accessoire") && !tabConstruction[(i + 1)].Contains("Bresilien")
            ) {
                float dec = (-0.8f);
                if (ligneActu == 1) {
                    dec = 0.8f;
                }

                GameObject blocPoubelle = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                    new Vector3((i * 0.25f) - 0.25f - (posObjets / 2f) + deltaE * 0.05f, 0, 0 + dec),
                    Quaternion.Euler(0, 180, 0));
                blocPoubelle.GetComponentInChildren<capteurAccessoire>().indiceBloc = i;
                blocPoubelle.transform.parent = ConteneurCapteursPoubellePalissade.transform;
                blocPoubelle.transform.localPosition = new Vector3((i * 0.25f) - 0.25f -
                                                             (posObjets / 2f) + deltaE * 0.05f,
                    0, 0 - dec);
                Global.ChangeLayers(blocPoubelle, "Palissades");
            }
        }

        //assis debout
        nomPrecedent = "";
        int deltaES = 0;
        // One sensor per grille2m run, at its centre. The run starts at even cell i, so its centre
        // is i + 3; i then jumps 6 to the run's end. For example, run 30–36 gives sensor 33 and
        // the next check at 38. The final localPosition uses deltaES, counted in this loop.
        for (int i = 2; i < tabAccessoiresAssisDebout.Length - 1; i = i + 2) {
            if (tabConstruction[i] != null) {
                if (nomPrecedent == "grille1m55" && !tabConstruction[i].ToString().Contains("grille1m55")) {
                    deltaES++;
                }

                nomPrecedent = tabConstruction[i].ToString();

                if (tabConstruction[i].Contains("grille2m")) {
                    float dec = (0.8f);
                    if (ligneActu == 1) {
                        dec = (-0.8f);
                    }

                    int indiceBloc = (i + 3);
                    GameObject blocAssisDebout = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                        new Vector3((indiceBloc * 0.25f) - 0.25f -
                                    (posObjets / 2f) + deltaE * 0.05f,
                            0, 0 + dec), Quaternion.Euler(0, 180, 0));
                    blocAssisDebout.GetComponentInChildren<capteurAccessoire>().indiceBloc = indiceBloc;
                    blocAssisDebout.transform.parent = ConteneurCapteursAssisDeboutPalissade.transform;
                    blocAssisDebout.transform.localPosition = new Vector3((indiceBloc * 0.25f) - 0.25f -
                                                                 (posObjets / 2f) + deltaES * 0.05f,
                        0, 0 + dec);
                    Global.ChangeLayers(blocAssisDebout, "Palissades");
                    i = i + 6;
                }
            }
        }

        // Straight-cut corners inside the fence get two extra coffre sensors, at cells 2 and
        // nbCases − 1 at the line ends. They are turned ±45° with their capteur child moved 0.775
        // along the block, and the first one also takes setMaterial(0).
        if (Global.angleType == 2 && Global.bAnglesDansPalissade) {
            //premier poteau coffre
            int indiceBloc = 2;
            grille grillePremierCoffre = getGrilleFromCapteurIndex(indiceBloc);
            float decalage = (ligneActu == 0) ? (-1.1f) : 1.1f;
            Vector3 newPos = new Vector3((-posObjets / 2f), 0, decalage);
            Quaternion newRot = (ligneActu == 0)
                ? Quaternion.Euler(0, -45, 0)
                : Quaternion.Euler(0, 45, 0);
            GameObject blocCoffrePremier = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                newPos, newRot);
            Transform capteurPremier = blocCoffrePremier.transform.GetChild(0);
            Vector3 posCapteurPremier = capteurPremier.localPosition;
            posCapteurPremier.x = 0.775f;
            capteurPremier.localPosition = posCapteurPremier;
            blocCoffrePremier.GetComponentInChildren<capteurAccessoire>().indiceBloc = indiceBloc;
            blocCoffrePremier.transform.parent = ConteneurCapteursCoffrePalissade.transform;
            blocCoffrePremier.transform.localPosition = newPos;
            Global.ChangeLayers(blocCoffrePremier, "Palissades");

            //dernier poteau coffre
            indiceBloc = (nbCases - 1);
            getGrilleFromCapteurIndex(indiceBloc);
            decalage = (ligneActu == 0) ? 0f : 1.1f;
            float decalageXbis = ligneActu == 1 ? 1.1f : 0;
            newPos = new Vector3(posObjets / 2f -
                                 decalageXbis, 0, decalage);
            float angleDernier = ligneActu == 1 ? -45 : 45;
            newRot = Quaternion.Euler(0, angleDernier, 0);
            GameObject blocCoffreDernier = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                newPos, newRot);
            Transform capteurDernier = blocCoffreDernier.transform.GetChild(0);
            Vector3 posCapteurDernier = capteurDernier.localPosition;
            posCapteurDernier.z = -0.775f;
            capteurDernier.localPosition = posCapteurDernier;
            blocCoffreDernier.GetComponentInChildren<capteurAccessoire>().indiceBloc = indiceBloc;
            blocCoffreDernier.transform.parent = ConteneurCapteursCoffrePalissade.transform;
            blocCoffreDernier.transform.localPosition = newPos;
            Global.ChangeLayers(blocCoffreDernier, "Palissades");
            blocCoffrePremier.GetComponentInChildren<capteurAccessoire>().setMaterial(0);
        }

        nomPrecedent = "";
        deltaE = 0;
        // One coffre sensor per grille1m55 run, at its centre i + 2, then the rest of the run is
        // skipped; deltaE restarts for this scan. Straight-cut corners switch these sensors to
        // material 1.
        for (int i = 2; i < tabAccessoiresCoffre.Length - 1; i = i + 2) {
            if (tabConstruction[i] != null) {
                if (nomPrecedent == "grille1m55" && !tabConstruction[i].ToString().Contains("grille1m55")) {
                    deltaE++;
                }

                nomPrecedent = tabConstruction[i].ToString();

                if (tabConstruction[i].Contains("grille1m55")) {
                    float dec = 0f;
                    int indiceBloc = (i + 2);
                    GameObject blocCoffre = (GameObject)Instantiate(Resources.Load("objets/blocCapteur"),
                        new Vector3((indiceBloc * 0.25f) - 0.25f -
                                    (posObjets / 2f) + deltaE * 0.05f,
                            0, 0 + dec), Quaternion.Euler(0, 180, 0));
                    blocCoffre.GetComponentInChildren<capteurAccessoire>().indiceBloc = indiceBloc;
                    blocCoffre.transform.parent = ConteneurCapteursCoffrePalissade.transform;
                    blocCoffre.transform.localPosition = new Vector3((indiceBloc * 0.25f) - 0.25f -
                                                                 (posObjets / 2f) + deltaE * 0.05f,
                        0, 0 + dec);

                    if (Global.angleType == 2) {
                        blocCoffre.GetComponentInChildren<capteurAccessoire>().setMaterial(1);
                    }

                    Global.ChangeLayers(blocCoffre, "Palissades");
                    i = i + 4;
                }
            }
        }
    }

    /// <summary>
    /// The 1m/2m/3m containers move in local space and the floor containers in world space. Only z
    /// changes.
    /// </summary>
    private void deplaceBlocsCapteurs(float positionZ) {
        conteneurCapteurs1mPalissade.transform.localPosition = new Vector3(0, 0, positionZ);
        conteneurCapteurs2mPalissade.transform.localPosition = new Vector3(0, 0, positionZ);
        conteneurCapteurs3mPalissade.transform.localPosition = new Vector3(0, 0, positionZ);
        ConteneurCapteursAssisDeboutPalissade.transform.position = new Vector3(0, 0, positionZ);
        ConteneurCapteursPoubellePalissade.transform.position = new Vector3(0, 0, positionZ);
        ConteneurCapteursCoffrePalissade.transform.position = new Vector3(0, 0, positionZ);
    }

    /// <summary>
    /// Restores one saved grid whose indice equals element 4. Element 2 is the height, and element
    /// 5 == 1 turns on bPareFiletSet. Element 0 goes to changeMesh, on the grille2m or grille3m
    /// child when element 3 is 2 or 3, otherwise on the grid itself. Only the first match is
    /// changed.
    /// </summary>
    public void rafficheGrillePerso(int[] grillePerso) {
        int curLigne = ligneActu;
        //raffiche le grillage depuis le chargement, il correspond aux sauvegarde
        foreach (grille grilleScript in gameObject.transform.GetComponentsInChildren<grille>()) {
            if (grilleScript.indice == grillePerso[4]) {
                grilleScript.changeHauteur(grillePerso[2], false);
                grilleScript.initGrille(false);
                bool bPare = false;
                if (grillePerso[5] == 1) {
                    bPare = true;
                }

                grilleScript.bPareFiletSet = bPare;
                if (grillePerso[3] > 1) {
                    if (grillePerso[3] == 2) {
                        grilleScript.grille2m.GetComponent<grille>().changeMesh(grillePerso[0]);
                    } else {
                        grilleScript.grille3m.GetComponent<grille>().changeMesh(grillePerso[0]);
                    }
                } else {
                    grilleScript.changeMesh(grillePerso[0]);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Restores one saved post whose indice equals element 1. Element 0 == 1 doubles it. Element 3
    /// == 1 clears bPareBallon and any other value sets it. Both cases then call
    /// switchPareBallon(false, true).
    /// </summary>
    public void raffichePoteauPerso(int[] poteauPerso) {
        //raffiche les poteaux depuis le chargement, ils correspondent aux sauvegardes
        foreach (poteau poteauScript in gameObject.transform.GetComponentsInChildren<poteau>()) {
            if (poteauScript.indice == poteauPerso[1]) {
                if (poteauPerso[0] == 1) {
                    poteauScript.changeDoublePoteau(true, true);
                } else {
                    poteauScript.changeDoublePoteau(false, true);
                }

                if (poteauPerso[3] == 1) {
                    poteauScript.bPareBallon = false;
                    poteauScript.switchPareBallon(false, true);
                } else {
                    poteauScript.bPareBallon = true;
                    poteauScript.switchPareBallon(false, true);
                }

                break;
            }
        }
    }

    /// <summary>
    /// Starts from case50. sens &lt; 0 keeps the level-1, non-portail grid with the highest indice
    /// above the centre, and sens &gt; 0 the one with the lowest indice below it. Returns null if
    /// none qualifies.
    /// </summary>
    public Transform getFirstLastGrille(int sens) //return first or last grille of "ligne"
    {
        int deltaI = case50;
        Transform resultTrans = null;
        foreach (var grilleScript in gameObject.GetComponentsInChildren<grille>()) {
            if (grilleScript is not { niveau: 1, bPortail: false }) continue;
            if (sens < 0 && deltaI < grilleScript.indice) {
                resultTrans = grilleScript.transform;
                deltaI = grilleScript.indice;
            } else if (sens > 0 && deltaI > grilleScript.indice) {
                resultTrans = grilleScript.transform;
                deltaI = grilleScript.indice;
            }
        }

        return resultTrans;
    }

    /// <summary>
    /// Same search over every post: highest indice above case50 for sens &lt; 0, lowest below it
    /// for sens &gt; 0.
    /// </summary>
    public Transform getFirstLastPoteau(int sens) //return first or last poteau of "ligne"
    {
        int deltaI = case50;
        Transform resultTrans = null;
        foreach (var poteauScript in gameObject.GetComponentsInChildren<poteau>()) {
            if (sens < 0 && deltaI < poteauScript.indice) {
                resultTrans = poteauScript.transform;
                deltaI = poteauScript.indice;
            } else if (sens > 0 && deltaI > poteauScript.indice) {
                resultTrans = poteauScript.transform;
                deltaI = poteauScript.indice;
            }
        }

        return resultTrans;
    }

    /// <summary>
    /// Finds the nearest level-1 grid before (sens &lt; 0) or after (sens &gt; 0) a post by indice
    /// and returns its taille, or 1 when none is found. sens 0 always gives 1.
    /// </summary>
    public int getHauteurPrecNextGrille(int indicePoteau, int sens) {
        int tracker = 0;
        grille rGrille = null;
        grille[] lGrilles = gameObject.GetComponentsInChildren<grille>();
        if (sens > 0) {
            tracker = tabBase.Length - 1;
        }

        foreach (var grilleScript in lGrilles) {
            if (grilleScript.niveau != 1) continue;

            if (sens < 0 && grilleScript.indice < indicePoteau) {
                if (grilleScript.indice > tracker) {
                    rGrille = grilleScript;
                    tracker = grilleScript.indice;
                }
            } else if (sens > 0 && grilleScript.indice > indicePoteau) {
                if (grilleScript.indice < tracker) {
                    rGrille = grilleScript;
                    tracker = grilleScript.indice;
                }
            }
        }

        if (rGrille != null) {
            return rGrille.taille;
        }

        return 1;
    }

    /// <summary>
    /// Single-argument form, which always clears the roof net.
    /// </summary>
    public void switchPareBallon(int hauteurPareBallon) {
        switchPareBallon(hauteurPareBallon, false);
    }

    //de ACTION 0  (pare-ballon)
    public void switchPareBallon(int hauteurPareBallon, bool bPareFilet = false) //2: 2 m, 3: 3m
    {
        // Acts only in pare-ballon mode. It stores the line's default height and greys and
        // disables the line's height-2 grid toggle when the height is 2. Unless bPareFilet is set
        // it clears the roof net, then it calls scriptGlobal.forcerMajLigne(true, true).
        if ((Global.bModePareBallon)) {
            if (ligneActu == 0) {
                Global.hauteurPareBallonDefaut0 = hauteurPareBallon;
                Toggle toggle = GameObject.Find("ToggleHauteurGrilles02").GetComponent<Toggle>();
                if (hauteurPareBallon == 2) {
                    toggle.interactable = false;
                    toggle.GetComponentInChildren<Text>().color = new Color(0.706f, 0.706f, 0.706f);
                } else {
                    toggle.interactable = true;
                    toggle.GetComponentInChildren<Text>().color = new Color(1, 1, 1);
                }
            } else {
                Global.hauteurPareBallonDefaut1 = hauteurPareBallon;
                Toggle toggle = GameObject.Find("ToggleHauteurGrilles12").GetComponent<Toggle>();
                if (hauteurPareBallon == 2) {
                    toggle.interactable = false;
                    toggle.GetComponentInChildren<Text>().color = new Color(0.706f, 0.706f, 0.706f);
                } else {
                    toggle.interactable = true;
                    toggle.GetComponentInChildren<Text>().color = new Color(1, 1, 1);
                }
            }

            if(!bPareFilet) {
                Global.bFiletToit = false;
                GameObject.Find("ToggleFiletToit33").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
                GameObject.Find("ToggleFiletToit34").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
            }
            scriptGlobal.forcerMajLigne(true, true);
        }
    }

    /// <summary>
    /// Acts only with bRazAccessoire false. It destroys every child except accessories whose name
    /// has neither Portail nor PMR, so floor items survive. It then rebuilds from the current
    /// tabConstruction without refilling gaps, and Portail and PMR are recreated from their cells.
    /// </summary>
    public void forcerMajLigne(bool bRazAccessoire = true) {
        if (bRazAccessoire == false) {
            string[] nomsAccessoires = new string[] { "Portail", "PMR" };
            foreach (Transform child in gameObject.transform) {
                if (!child.name.Contains("accessoire") || nomsAccessoires.Any(m => child.name.Contains(m))) {
                    Destroy(child.gameObject);
                }
            }

            gameObject.transform.position = new Vector3(0, 0, 0);
            gameObject.transform.Rotate(new Vector3(0, 0, 0));
            calculeAccessoires(true, bRazAccessoire);
        }
    }

    /// <summary>
    /// Chooses which end post of a gate may be doubled. A gate under 2 m, or exactly 2 m with frame
    /// height 1, needs none, and both posts are set to −1. Otherwise the post on the side named in
    /// the gate is made doublable and undoubled, and the other is set to −1: the post before the
    /// centre for a name containing Droite, the post after it otherwise. Posts already at −1 stay
    /// locked.
    /// </summary>
    private void managePortailPoteauDoublage(accessoires portail, float tailleObj) {
        int hCadre = (ligneActu == 0) ? Global.hauteurCadresDefaut0 : Global.hauteurCadresDefaut1;

        bool hauteurOk = (tailleObj < 2 || tailleObj == 2 && hCadre == 1);

        bool doublePoteau = !hauteurOk;

        // The end posts lie size × 2 cells from the centre: a 3 m gate at 33 gives posts at 27 and
        // 39.
        int indicePoteau1 = portail.indicePos - (int)Math.Round(tailleObj * 2);
        int indicePoteau2 = portail.indicePos + (int)Math.Round(tailleObj * 2);

        bool cote1 = (!portail.nomAccessoire.Contains("Droite")) && doublePoteau;
        bool cote2 = portail.nomAccessoire.Contains("Droite") && doublePoteau;

        poteau[] foundPoteaux = gameObject.GetComponentsInChildren<poteau>();

        foreach (var pouScript in foundPoteaux) {
            if (pouScript.indice == indicePoteau1) {
                if (pouScript.iDoublable > -1) pouScript.iDoublable = cote2 ? 1 : -1;
                if (cote2 && pouScript.bDouble) {
                    pouScript.changeDoublePoteau(false);
                }
            }

            if (pouScript.indice == indicePoteau2) {
                if (pouScript.iDoublable > -1) pouScript.iDoublable = cote1 ? 1 : -1;
                if (cote1 && pouScript.bDouble) {
                    pouScript.changeDoublePoteau(false);
                }
            }
        }
    }
}
