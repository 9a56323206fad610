/*
 * Holds the configurator's shared state as static fields and exposes the handlers that UI controls
 * call to change it. Awake fills the size and depth tables and the 31-entry colour table, then
 * attribCouleurs copies entries into per-surface palettes, so the table must be filled first. Most
 * handlers update a static flag, then ask the palissade, fronton or but components for the
 * affected side to rebuild. Other scripts read the same statics, and the statics outlive scene
 * reloads, so restartGame and chargerVariante set them back by hand. Side numbers run 0
 * palissadeHaut, 1 palissadeBas, 2 frontonGauche, 3 frontonDroite.
 */
using System;
using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;

public class Global : MonoBehaviour
{
	public static bool bNouveauProjet = false;

	public static bool bAdmin = false;

	public static int nbSave = 0;

	/// <summary>
	/// Read by switchEntretoises: while true, toggling entretoises leaves bFiletToit and the filet
	/// toit toggles alone.
	/// </summary>
	public static bool bRechargeUI = true;

	public static bool bVolley = true;

	public static bool bButBresilienGauche = false;

	public static bool bButBresilienDroite = false;

	public static bool bCombineBresilienGauche = false;

	public static bool bCombineBresilienDroite = false;

	public static int largeurButBresilienDroite = 100;

	public static int largeurButBresilienGauche = 100;

	/// <summary>
	/// Compared with 0 in changeHauteurGrille, where a grille at either end of a fronton also
	/// refreshes the neighbouring palissade.
	/// </summary>
	public static int angleType = 2;

	/// <summary>
	/// When false, CheckGrille3m skips angle grilles on the two palissades; fronton grilles are
	/// always checked.
	/// </summary>
	public static bool bAnglesDansPalissade = true;

	/// <summary>
	/// Keyed by object name and filled in Awake; the values are integer widths, e.g. "grille1m55"
	/// maps to 155 and "but" to 310.
	/// </summary>
	public static Hashtable tailleObjets = new Hashtable();

	/// <summary>
	/// Depths for the subset of names that need one, also filled in Awake; a name with no entry
	/// yields null from the Hashtable.
	/// </summary>
	public static Hashtable profondeurObjets = new Hashtable();

	public static bool etatEffacement = false;

	public static bool bPareFilet = false;

	public static bool bFiletToit = false;

	/// <summary>
	/// One default height per side, in the 0–3 side order; switchPareFilet and razHauteurPB reset
	/// them.
	/// </summary>
	public static int hauteurPareBallonDefaut0 = 0;

	public static int hauteurPareBallonDefaut1 = 0;

	public static int hauteurPareBallonDefaut2 = 0;

	public static int hauteurPareBallonDefaut3 = 0;

	public static bool bPlatine = false;

	public static int accessoireDepassePisteHaut = 0;

	public static int accessoireDepassePisteBas = 0;

	/// <summary>
	/// Per-side defaults read by CheckGrille3m, where a value of 3 alone makes that side count as
	/// having a 3 grille.
	/// </summary>
	public static int hauteurCadresDefaut0 = 1;

	public static int hauteurCadresDefaut1 = 1;

	public static int hauteurCadresDefaut2 = 2;

	public static int hauteurCadresDefaut3 = 2;

	public static bool bPanierBasketLateralGauche = false;

	public static bool bPanierBasketLateralDroite = false;

	public static int hauteurPanierBasketLateralGauche = 1;

	public static int hauteurPanierBasketLateralDroite = 0;

	public static bool bButPanierBasketPrincipalDroite = true;

	public static bool bButPanierBasketPrincipalGauche = true;

	public static bool bGrilleHauteButDroite = true;

	public static bool bGrilleHauteButGauche = true;

	public static bool bPanierBasketGauche = false;

	public static bool bPanierBasketDroite = false;

	public static int hauteurPanierBasketGauche = 0;

	public static int hauteurPanierBasketDroite = 0;

	public static int espaceBasket = 600;

	public static int typeGrille = 0;

	/// <summary>
	/// Current grille selection; desactiverGrilleSelec clears it, and turning poteaux editable or
	/// pare-ballon mode on deselects it first.
	/// </summary>
	public static grille grilleSelec = null;

	/// <summary>
	/// Current poteau selection, cleared by desactiverPoteauSelec; doublerPoteau and
	/// switchPoteauRehausser act on it.
	/// </summary>
	public static poteau poteauSelec = null;

	public static bool bModePareBallon = false;

	/// <summary>
	/// Master colour table (31 entries) with matching names in tabNomCouleur at the same index; the
	/// palette arrays below only copy entries from it.
	/// </summary>
	public static Color[] tabCouleur = new Color[31];

	/// <summary>
	/// Filled from the map0–map7 inspector fields in Awake and paired one-to-one with the piste
	/// palette.
	/// </summary>
	public static Texture[] tabTexture = new Texture[8];

	public static string[] tabNomCouleur = new string[31];

	/// <summary>
	/// Piste palette: entry i takes its colour and name from the master table and its texture from
	/// tabTexture[i].
	/// </summary>
	public static Color[] couleursPiste = new Color[8];

	public static Texture[] texturePiste = new Texture[8];

	public static string[] sCouleursPiste = new string[8];

	public static Color[] couleursTerrain = new Color[10];

	public static string[] sCouleursTerrain = new string[10];

	public static Color[] couleursRaquette = new Color[8];

	public static string[] sCouleursRaquette = new string[8];

	public static Color[] couleursPF = new Color[5];

	public static string[] sCouleursPF = new string[5];

	public static Color[] couleursBois = new Color[1];

	public static string[] sCouleursBois = new string[1];

	/// <summary>
	/// Icon colour for the single bois entry; it is set directly in attribCouleurs rather than
	/// taken from the master table.
	/// </summary>
	public static Color[] couleursBoisIcones = new Color[1];

	public static Color[] couleursPlastique = new Color[3];

	public static string[] sCouleursPlastique = new string[3];

	public static Color[] couleursPlastiqueIcones = new Color[3];

	public static bool bGrillesEditables = false;

	public static bool bPoteauxEditables = false;

	/// <summary>
	/// Accessory size chosen in the UI; changeTailleAccessoireInter sets it, and both reset methods
	/// set it back to 2.
	/// </summary>
	public static int tailleAccessoireInsert = 2;

	public static bool bDragAccessoire = false;

	public static bool bDragAccessoireLache = false;

	public static int iAccessoirePalissade = 0;

	public static GameObject CapteurReceptionAccessoire = null;

	public static int butGaucheRemplissageCoteGauche = 2;

	public static int butGaucheRemplissageCoteDroite = 2;

	public static int butDroiteRemplissageCoteGauche = 2;

	public static int butDroiteRemplissageCoteDroite = 4;

	public static int butGaucheRemplissageHaut = 0;

	public static int butGaucheRemplissageBas = 0;

	public static int butDroiteRemplissageHaut = 0;

	public static int butDroiteRemplissageBas = 0;

	public static bool bPanneauOuvert = false;

	/// <summary>
	/// Side the side-specific handlers act on: the remplissage and basket setters treat 2 as the
	/// gauche side and any other value as droite, while the panier and grille-haute switches treat
	/// 3 as droite and any other value as gauche.
	/// </summary>
	public static int coteTerrainChoisi = 2;

	public static bool bAccessoiresEffacables = false;

	public static bool bBloquerCamera = false;

	public static bool saveAndQuit = false;

	public static bool bBloquerNouveau = false;

	public static bool bEntretoiseVisible = false;

	public static bool bRemplirPiste = false;

	public static bool bAfficheFrontonsSeuls = false;

	public static bool bAfficheButsSeuls = false;

	public string urlVideoAide;

	public bool bPlatines;

	public GameObject dragPortail3mDroite;

	public UnityEngine.UI.Dropdown dropVariantes;

	/// <summary>
	/// Static holder shared with other scripts; nothing here assigns it.
	/// </summary>
	public static containerProduitsDevis listeProduitsDevis;

	public Camera cameraMain;

	public Texture map0;

	public Texture map1;

	public Texture map2;

	public Texture map3;

	public Texture map4;

	public Texture map5;

	public Texture map6;

	public Texture map7;

	public static Color couleurInox;

	public static string sCouleurInox;

	public GameObject alerteGrilleEditable;

	public GameObject alertePoteauEditable;

	public GameObject alerteGrilleTropGrande;

	/// <summary>
	/// Both palissades are rebuilt together by forcerMajLigne and searched by CheckGrille3m as
	/// sides 0 and 1.
	/// </summary>
	public palissade palissadeHaut;

	public palissade palissadeBas;

	/// <summary>
	/// Sides 2 and 3; their but children receive the remplissage and basket updates, and their
	/// butFronton cameras take part in layer masking.
	/// </summary>
	public fronton frontonGauche;

	public fronton frontonDroite;

	public GameObject cameraUI;

	public GameObject cameraOculus;

	/// <summary>
	/// Shared materials: changing their alpha affects every renderer that uses them.
	/// </summary>
	public Material matEntretoises;

	public Material matEntretoisesCacheVis;

	public CanvasGroup canvasGroupAfficherDim;

	public CanvasGroup canvasGroupAfficherMasquage;

	public Toggle ToggleAfficherPalissadesSeules;

	public Toggle ToggleAfficherFrontonsSeuls;

	public Toggle ToggleButBrGauche0;

	public Toggle ToggleButBrDroite0;

	public bool bNouveauPasEnregistre = true;

	public savePHP scriptPHP;

	public CanvasGroup canvaFooter;

	public CanvasGroup canvaPanneaux;

	public Button btnSauvegarder;

	public Toggle toggleCouleurTerrain;

	public Toggle toggleCouleurPoteaux;

	public majUIcouleurs scriptUICouleur;

	public static bool bPoteauxGalva = false;

	/// <summary>
	/// Which side of the but the next setRemplissageCotesBut call writes; 2 picks the CoteGauche
	/// field, anything else the CoteDroite field.
	/// </summary>
	private int coteButChoisi = 2;

	private void Update()
	{
	}

	/// <summary>
	/// Statics keep their values across scene loads, so the flags below are set here again; the
	/// other statics rely on their initializers or on the reset methods.
	/// </summary>
	private void Awake()
	{
		bNouveauProjet = false;
		nbSave = 0;
		tailleObjets["poteau1"] = 10;
		tailleObjets["poteauVolley"] = 10;
		tailleObjets["poteauBut"] = 10;
		tailleObjets["grille1m"] = 100;
		tailleObjets["grille1m55"] = 155;
		tailleObjets["grille2m"] = 200;
		tailleObjets["butBresilien1m"] = 100;
		tailleObjets["butBresilien1m1"] = 100;
		tailleObjets["butBresilien1m20"] = 100;
		tailleObjets["butBresilien1m21"] = 100;
		tailleObjets["butBresilien2m"] = 200;
		tailleObjets["grilleAngleDroit"] = 110;
		tailleObjets["grilleAngleRond"] = 100;
		tailleObjets["grilleAngleRondBas"] = 100;
		tailleObjets["but"] = 310;
		tailleObjets["accessoirePortail1m"] = 100;
		tailleObjets["accessoirePortailDroite1m"] = 100;
		tailleObjets["accessoirePortail2m"] = 200;
		tailleObjets["accessoirePortailDroite2m"] = 200;
		tailleObjets["accessoirePortail3m"] = 300;
		tailleObjets["accessoirePMR2m"] = 200;
		tailleObjets["accessoirePMR22m"] = 200;
		tailleObjets["poteauBasket"] = 10;
		tailleObjets["accessoireBanc"] = 200;
		tailleObjets["accessoireBanc2017"] = 200;
		tailleObjets["accessoireAppuiVelo"] = 100;
		tailleObjets["accessoirePoubelle"] = 50;
		tailleObjets["accessoireRackVelo"] = 100;
		tailleObjets["accessoireCoffre"] = 150;
		tailleObjets["accessoirePoubelle2026"] = 50;
		tailleObjets["accessoirePoubelle2026Jaune"] = 50;
		tailleObjets["accessoirePoubelle2026Verte"] = 50;
		profondeurObjets["butBresilien1m"] = 60;
		profondeurObjets["butBresilien1m1"] = 30;
		profondeurObjets["butBresilien1m20"] = 30;
		profondeurObjets["butBresilien1m21"] = 30;
		profondeurObjets["butBresilien2m"] = 100;
		profondeurObjets["accessoirePMR"] = 163;
		profondeurObjets["accessoirePMR2"] = 163;
		profondeurObjets["accessoireBanc"] = 80;
		profondeurObjets["accessoireBanc2017"] = 80;
		profondeurObjets["accessoirePoubelle"] = 80;
		profondeurObjets["accessoireCoffre"] = 80;
		profondeurObjets["accessoirePoubelle2026"] = 80;
		profondeurObjets["accessoirePoubelle2026Jaune"] = 80;
		profondeurObjets["accessoirePoubelle2026Verte"] = 80;
		// The texture references come from inspector fields, so tabTexture is only valid once this
		// component has awoken.
		tabTexture[0] = map0;
		tabTexture[1] = map1;
		tabTexture[2] = map2;
		tabTexture[3] = map3;
		tabTexture[4] = map4;
		tabTexture[5] = map5;
		tabTexture[6] = map6;
		tabTexture[7] = map7;
		// Each colour sits at the same index as its display name, and attribCouleurs reads both by
		// index, so adding or moving an entry shifts every palette that refers to it.
		tabCouleur[0] = new Color(0.976f, 0.659f, 0f, 1f);
		tabNomCouleur[0] = "Jaune - RAL 1003";
		tabCouleur[1] = new Color(0.9294f, 0.4196f, 0.1294f, 1f);
		tabNomCouleur[1] = "Orange - RAL 2008";
		tabCouleur[2] = new Color(0.6f, 0.161f, 0.125f, 1f);
		tabNomCouleur[2] = "Rouge - RAL 3000";
		tabCouleur[3] = new Color(0.42f, 0.11f, 0.137f, 1f);
		tabNomCouleur[3] = "Bordeaux - RAL 3004";
		tabCouleur[4] = new Color(0f, 0.49f, 0.69f, 1f);
		tabNomCouleur[4] = "Bleu - RAL 5015";
		tabCouleur[5] = new Color(0.07f, 0.26f, 0.196f, 1f);
		tabNomCouleur[5] = "Vert - RAL 6005";
		tabCouleur[6] = new Color(0.38f, 0.6f, 0.231f, 1f);
		tabNomCouleur[6] = "Vert - RAL 6018";
		tabCouleur[7] = new Color(0.31f, 0.325f, 0.345f, 1f);
		tabNomCouleur[7] = "Gris - RAL 7015";
		tabCouleur[8] = new Color(0.596f, 0.62f, 0.631f, 1f);
		tabNomCouleur[8] = "Gris - RAL 7040";
		tabCouleur[9] = new Color(0.945f, 0.925f, 0.882f, 1f);
		tabNomCouleur[9] = "Blanc - RAL 9010";
		tabCouleur[10] = new Color(0.0549f, 0.0549f, 0.0627f, 1f);
		tabNomCouleur[10] = "Noir - RAL 9005";
		tabCouleur[11] = new Color(0.2667f, 0.184f, 0.1607f, 1f);
		tabNomCouleur[11] = "Marron - RAL 8017";
		tabCouleur[12] = new Color(0.494f, 0.7294f, 0.7098f, 1f);
		tabNomCouleur[12] = "Vert d'eau - RAL 6027";
		tabCouleur[13] = new Color(0.2196f, 0.243f, 0.2588f, 1f);
		tabNomCouleur[13] = "Anthracite - RAL 7016";
		tabCouleur[14] = new Color(0.4196f, 0.4f, 0.3686f, 1f);
		tabNomCouleur[14] = "Quartz - RAL 7039";
		tabCouleur[15] = new Color(0.553f, 0.235f, 0.294f, 1f);
		tabNomCouleur[15] = "Red Indian - RAL 4002";
		tabCouleur[16] = new Color(0.196f, 0.22f, 0.243f, 1f);
		tabNomCouleur[16] = "Enrobé gris";
		tabCouleur[17] = new Color(0.321f, 0.533f, 0.18f, 1f);
		tabNomCouleur[17] = "Gazon synthétique";
		tabCouleur[18] = new Color(0.016f, 0.404f, 0.459f, 1f);
		tabNomCouleur[18] = "Pacific Green";
		tabCouleur[19] = new Color(0.07f, 0.298f, 0.431f, 1f);
		tabNomCouleur[19] = "Blue Night";
		tabCouleur[20] = new Color(0.106f, 0.416f, 0.659f, 1f);
		tabNomCouleur[20] = "Ocean Blue";
		tabCouleur[21] = new Color(0.008f, 0.408f, 0.341f, 1f);
		tabNomCouleur[21] = "Mint Green";
		tabCouleur[22] = new Color(0.086f, 0.192f, 0.192f, 1f);
		tabNomCouleur[22] = "Green Stone";
		tabCouleur[23] = new Color(0.349f, 0.18f, 0.184f, 1f);
		tabNomCouleur[23] = "Red Rubis";
		tabCouleur[24] = new Color(0.694f, 0.533f, 0.329f, 1f);
		tabNomCouleur[24] = "Cream Toffee";
		tabCouleur[25] = new Color(0.823f, 0.823f, 0.823f, 1f);
		tabNomCouleur[25] = "Douglas";
		tabCouleur[26] = new Color(0.761f, 0.576f, 0.576f, 1f);
		tabNomCouleur[26] = "Sapelli";
		tabCouleur[27] = new Color(0f, 0f, 0f, 1f);
		tabNomCouleur[27] = "Noir";
		tabCouleur[28] = new Color(0.361f, 0.361f, 0.361f, 1f);
		tabNomCouleur[28] = "Gris";
		tabCouleur[29] = new Color(0.223f, 0.118f, 0.118f, 1f);
		tabNomCouleur[29] = "Marron";
		tabCouleur[30] = new Color(0.776f, 0.808f, 0.823f, 1f);
		tabNomCouleur[30] = "Inox";
		bAfficheFrontonsSeuls = false;
		bAfficheButsSeuls = false;
		bPoteauxGalva = false;
		// Must come after the table is filled, since the palettes copy entries from it.
		attribCouleurs();
	}

	/// <summary>
	/// Builds each surface palette from fixed indices into the master table. For example
	/// couleursPiste[0] gets tabCouleur[15] with name "Red Indian - RAL 4002" and texture
	/// tabTexture[0]; couleursTerrain lists the same piste colours plus indices 16 and 17 first.
	/// Colour is a struct, so each palette holds its own copy. It ends by applying the current
	/// entretoise visibility to the shared materials.
	/// </summary>
	private void attribCouleurs()
	{
		couleursPiste[0] = tabCouleur[15];
		texturePiste[0] = tabTexture[0];
		sCouleursPiste[0] = tabNomCouleur[15];
		couleursPiste[1] = tabCouleur[18];
		texturePiste[1] = tabTexture[1];
		sCouleursPiste[1] = tabNomCouleur[18];
		couleursPiste[2] = tabCouleur[19];
		texturePiste[2] = tabTexture[2];
		sCouleursPiste[2] = tabNomCouleur[19];
		couleursPiste[3] = tabCouleur[20];
		texturePiste[3] = tabTexture[3];
		sCouleursPiste[3] = tabNomCouleur[20];
		couleursPiste[4] = tabCouleur[21];
		texturePiste[4] = tabTexture[4];
		sCouleursPiste[4] = tabNomCouleur[21];
		couleursPiste[5] = tabCouleur[22];
		texturePiste[5] = tabTexture[5];
		sCouleursPiste[5] = tabNomCouleur[22];
		couleursPiste[6] = tabCouleur[23];
		texturePiste[6] = tabTexture[6];
		sCouleursPiste[6] = tabNomCouleur[23];
		couleursPiste[7] = tabCouleur[24];
		texturePiste[7] = tabTexture[7];
		sCouleursPiste[7] = tabNomCouleur[24];
		couleursTerrain[0] = tabCouleur[16];
		sCouleursTerrain[0] = tabNomCouleur[16];
		couleursTerrain[1] = tabCouleur[17];
		sCouleursTerrain[1] = tabNomCouleur[17];
		couleursTerrain[2] = tabCouleur[18];
		sCouleursTerrain[2] = tabNomCouleur[18];
		couleursTerrain[3] = tabCouleur[19];
		sCouleursTerrain[3] = tabNomCouleur[19];
		couleursTerrain[4] = tabCouleur[20];
		sCouleursTerrain[4] = tabNomCouleur[20];
		couleursTerrain[5] = tabCouleur[15];
		sCouleursTerrain[5] = tabNomCouleur[15];
		couleursTerrain[6] = tabCouleur[21];
		sCouleursTerrain[6] = tabNomCouleur[21];
		couleursTerrain[7] = tabCouleur[22];
		sCouleursTerrain[7] = tabNomCouleur[22];
		couleursTerrain[8] = tabCouleur[23];
		sCouleursTerrain[8] = tabNomCouleur[23];
		couleursTerrain[9] = tabCouleur[24];
		sCouleursTerrain[9] = tabNomCouleur[24];
		couleursRaquette[0] = tabCouleur[18];
		sCouleursRaquette[0] = tabNomCouleur[18];
		couleursRaquette[1] = tabCouleur[19];
		sCouleursRaquette[1] = tabNomCouleur[19];
		couleursRaquette[2] = tabCouleur[20];
		sCouleursRaquette[2] = tabNomCouleur[20];
		couleursRaquette[3] = tabCouleur[15];
		sCouleursRaquette[3] = tabNomCouleur[15];
		couleursRaquette[4] = tabCouleur[21];
		sCouleursRaquette[4] = tabNomCouleur[21];
		couleursRaquette[5] = tabCouleur[22];
		sCouleursRaquette[5] = tabNomCouleur[22];
		couleursRaquette[6] = tabCouleur[23];
		sCouleursRaquette[6] = tabNomCouleur[23];
		couleursRaquette[7] = tabCouleur[24];
		sCouleursRaquette[7] = tabNomCouleur[24];
		couleursPF[0] = tabCouleur[16];
		sCouleursPF[0] = tabNomCouleur[16];
		couleursPF[1] = tabCouleur[1];
		sCouleursPF[1] = tabNomCouleur[1];
		couleursPF[2] = tabCouleur[5];
		sCouleursPF[2] = tabNomCouleur[5];
		couleursPF[3] = tabCouleur[4];
		sCouleursPF[3] = tabNomCouleur[4];
		couleursPF[4] = tabCouleur[3];
		sCouleursPF[4] = tabNomCouleur[3];
		couleursBois[0] = tabCouleur[25];
		sCouleursBois[0] = tabNomCouleur[25];
		couleursBoisIcones[0] = new Color(0.51f, 0.423f, 0.27f, 1f);
		couleursPlastique[0] = tabCouleur[27];
		sCouleursPlastique[0] = tabNomCouleur[27];
		couleursPlastique[1] = tabCouleur[28];
		sCouleursPlastique[1] = tabNomCouleur[28];
		couleursPlastique[2] = tabCouleur[29];
		sCouleursPlastique[2] = tabNomCouleur[29];
		couleursPlastiqueIcones[0] = tabCouleur[27];
		couleursPlastiqueIcones[1] = tabCouleur[28];
		couleursPlastiqueIcones[2] = tabCouleur[29];
		// Inox is kept as a single value rather than a palette.
		couleurInox = tabCouleur[30];
		sCouleurInox = tabNomCouleur[30];
		majEntretoises();
	}

	/// <summary>
	/// Shows or hides the second child of the selected grille's parent; it does nothing when no
	/// grille is selected.
	/// </summary>
	public void changeAffichageGrille(bool bEtat)
	{
		if (grilleSelec != null)
		{
			grilleSelec.transform.parent.GetChild(1).gameObject.SetActive(bEtat);
		}
	}

	public void switchEffacerObjet()
	{
		etatEffacement = !etatEffacement;
	}

	/// <summary>
	/// The parameter hides the static typeGrille, which this method leaves unchanged; it needs a
	/// selected grille, because grilleSelec is dereferenced without a check.
	/// </summary>
	public void changeTypeGrille(int typeGrille)
	{
		grilleSelec.changeMesh(typeGrille);
	}

	/// <summary>
	/// Unity toggles also call their handler when they turn off, so only the call with isOn true
	/// applies the new height.
	/// </summary>
	public void changeHauteurGrille(bool isOn, int hauteurGrille)
	{
		if (!isOn)
		{
			return;
		}
		grilleSelec.changeHauteur(hauteurGrille, false);
		grille grille = null;
		// A grille above level 1 belongs to a base grille (its parent), and that base holds
		// paliFrontonObjet, so the refresh starts from it.
		if (grilleSelec.niveau > 1)
		{
			grille = grilleSelec.transform.parent.GetComponent<grille>();
		}
		else
		{
			grille = grilleSelec;
		}
		// A palissade owner only needs its own posts refreshed, so the method stops there.
		if (grille.paliFrontonObjet.GetComponent<palissade>() != null)
		{
			StartCoroutine(grille.paliFrontonObjet.GetComponent<palissade>().majRehaussePoteaux());
			return;
		}
		fronton fronton = grille.paliFrontonObjet.GetComponent<fronton>();
		if (fronton != null)
		{
			StartCoroutine(fronton.majRehaussePoteauxFronton(true));
			// With angleType 0 the end grilles of a fronton also affect the adjacent palissade:
			// the first grille refreshes palissadeRef and the last refreshes palissadeRefBas.
			if (angleType == 0 && (grille == fronton.premiereGrille || grille == fronton.derniereGrille))
			{
				if (grille == fronton.premiereGrille)
				{
					StartCoroutine(fronton.palissadeRef.GetComponent<palissade>().majRehaussePoteaux());
				}
				else
				{
					StartCoroutine(fronton.palissadeRefBas.GetComponent<palissade>().majRehaussePoteaux());
				}
			}
		}
	}

	/// <summary>
	/// Needs a selected poteau; poteauSelec is used without a null check.
	/// </summary>
	public void doublerPoteau(bool bDouble)
	{
		poteauSelec.changeDoublePoteau(bDouble, true);
	}

	/// <summary>
	/// Grille and poteau editing exclude each other: turning grilles editable drops any poteau
	/// selection before the alert is shown.
	/// </summary>
	public void changeGrilleEditable(bool bEditable)
	{
		bGrillesEditables = bEditable;
		if (!bEditable)
		{
			// Turning editing off closes its panel and skips the alert.
			GameObject.Find("PanelE31").GetComponent<notifierAnimPanneaux>().ouvrirPanneau31(false);
			return;
		}
		if (poteauSelec != null)
		{
			desactiverPoteauSelec();
		}
		// Sets all three CanvasGroup properties together so the alert panel is visible, receives
		// clicks and reacts to them.
		CanvasGroup canvasAlertes = GameObject.Find("PanelAlertes").GetComponent<CanvasGroup>();
		canvasAlertes.alpha = 1f;
		canvasAlertes.blocksRaycasts = true;
		canvasAlertes.interactable = true;
		alerteGrilleEditable.SetActive(true);
	}

	/// <summary>
	/// Same pattern as changeGrilleEditable with the roles swapped: it drops any grille selection
	/// and shows the poteau alert.
	/// </summary>
	public void changePoteauEditable(bool bEditable)
	{
		bPoteauxEditables = bEditable;
		if (!bEditable)
		{
			GameObject.Find("PanelE41").GetComponent<notifierAnimPanneaux>().ouvrirPanneau41(false);
			return;
		}
		if (grilleSelec != null)
		{
			desactiverGrilleSelec();
		}
		CanvasGroup canvasAlertes = GameObject.Find("PanelAlertes").GetComponent<CanvasGroup>();
		canvasAlertes.alpha = 1f;
		canvasAlertes.blocksRaycasts = true;
		canvasAlertes.interactable = true;
		alertePoteauEditable.SetActive(true);
	}

	/// <summary>
	/// Only size 2 offers the two PMR drags. For example valeur 3 hides both PMR drags, updates the
	/// portail drag and deactivates dragPortail3mDroite, while valeur 1 hides the PMR drags but
	/// keeps the droite portail drag active and resized.
	/// </summary>
	public void changeTailleAccessoireInter(int valeur)
	{
		tailleAccessoireInsert = valeur;
		if (valeur != 2)
		{
			// The PMR drags are hidden through CanvasGroup alpha and interactable, not SetActive,
			// so they stay active and GameObject.Find can still find them by name on the next
			// call.
			GameObject.Find("DragInsertAccessoirePMR").GetComponent<CanvasGroup>().alpha = 0f;
			GameObject.Find("DragInsertAccessoirePMR").GetComponent<CanvasGroup>().interactable = false;
			GameObject.Find("DragInsertAccessoirePMR2").GetComponent<CanvasGroup>().alpha = 0f;
			GameObject.Find("DragInsertAccessoirePMR2").GetComponent<CanvasGroup>().interactable = false;
		}
		else
		{
			GameObject.Find("DragInsertAccessoirePMR").GetComponent<CanvasGroup>().alpha = 1f;
			GameObject.Find("DragInsertAccessoirePMR").GetComponent<CanvasGroup>().interactable = true;
			GameObject.Find("DragInsertAccessoirePMR").GetComponent<scriptDragAccessoire>().changeTailleAccessoire(valeur);
			GameObject.Find("DragInsertAccessoirePMR2").GetComponent<CanvasGroup>().alpha = 1f;
			GameObject.Find("DragInsertAccessoirePMR2").GetComponent<CanvasGroup>().interactable = true;
			GameObject.Find("DragInsertAccessoirePMR2").GetComponent<scriptDragAccessoire>().changeTailleAccessoire(valeur);
		}
		GameObject.Find("DragInsertAccessoirePortail").GetComponent<scriptDragAccessoire>().changeTailleAccessoire(valeur);
		if (valeur != 3)
		{
			// The object is activated before the GameObject.Find below, because Find only returns
			// active objects.
			dragPortail3mDroite.SetActive(true);
			GameObject.Find("DragInsertAccessoirePortailDroite").GetComponent<scriptDragAccessoire>().changeTailleAccessoire(valeur);
		}
		else
		{
			dragPortail3mDroite.SetActive(false);
		}
	}

	/// <summary>
	/// Call this before setRemplissageCotesBut; the stored side stays in effect for every later
	/// call until it is changed.
	/// </summary>
	public void setRemplissageCotesButCoteBut(int coteBut)
	{
		coteButChoisi = coteBut;
	}

	/// <summary>
	/// Picks one of four fields from two selectors. For example coteTerrainChoisi 3, coteButChoisi
	/// 4 and valeur 1 set butDroiteRemplissageCoteDroite to 1 and then call majBut(4) on the droite
	/// fronton's but.
	/// </summary>
	public void setRemplissageCotesBut(int valeur)
	{
		if (coteTerrainChoisi == 2)
		{
			if (coteButChoisi == 2)
			{
				butGaucheRemplissageCoteGauche = valeur;
			}
			else
			{
				butGaucheRemplissageCoteDroite = valeur;
			}
			frontonGauche.GetComponentInChildren<but>().majBut(coteButChoisi);
		}
		else
		{
			if (coteButChoisi == 2)
			{
				butDroiteRemplissageCoteGauche = valeur;
			}
			else
			{
				butDroiteRemplissageCoteDroite = valeur;
			}
			frontonDroite.GetComponentInChildren<but>().majBut(coteButChoisi);
		}
	}

	/// <summary>
	/// The single-int overload is the signature a UI event can bind to; C# picks it over the
	/// optional-parameter overload for a one-argument call, so this is not a recursive call.
	/// </summary>
	public void setRemplissageHautBut(int valeur)
	{
		setRemplissageHautBut(valeur, false);
	}

	public void setRemplissageHautBut(int valeur, bool bAllCotes = false)
	{
		// bAllCotes writes both tops and rebuilds both buts; otherwise only the side chosen by
		// coteTerrainChoisi changes.
		if (bAllCotes)
		{
			butGaucheRemplissageHaut = valeur;
			butDroiteRemplissageHaut = valeur;
			// majFondBut takes 1 for the top area here and 0 for the bottom area in
			// setRemplissageBasBut.
			frontonGauche.GetComponentInChildren<but>().majFondBut(1);
			frontonDroite.GetComponentInChildren<but>().majFondBut(1);
		}
		else if (coteTerrainChoisi == 2)
		{
			butGaucheRemplissageHaut = valeur;
			frontonGauche.GetComponentInChildren<but>().majFondBut(1);
		}
		else
		{
			butDroiteRemplissageHaut = valeur;
			frontonDroite.GetComponentInChildren<but>().majFondBut(1);
		}
	}

	public void setRemplissageBasBut(int valeur)
	{
		if (coteTerrainChoisi == 2)
		{
			butGaucheRemplissageBas = valeur;
			frontonGauche.GetComponentInChildren<but>().majFondBut(0);
		}
		else
		{
			butDroiteRemplissageBas = valeur;
			frontonDroite.GetComponentInChildren<but>().majFondBut(0);
		}
	}

	/// <summary>
	/// The basket value goes straight to the chosen side's but; no static field records it here.
	/// </summary>
	public void setBasketBut(int valeur)
	{
		if (coteTerrainChoisi == 2)
		{
			frontonGauche.GetComponentInChildren<but>().majPanierBasketBut(valeur);
		}
		else
		{
			frontonDroite.GetComponentInChildren<but>().majPanierBasketBut(valeur);
		}
	}

	public void switchPanneauOuvert(bool bOuvert)
	{
		bPanneauOuvert = bOuvert;
	}

	/// <summary>
	/// The grille's own deactivation runs before the reference is cleared, so the grille can reset
	/// its look while still selected.
	/// </summary>
	public void desactiverGrilleSelec()
	{
		if (grilleSelec != null)
		{
			grilleSelec.activerGrille(false);
			grilleSelec = null;
		}
	}

	public void desactiverPoteauSelec()
	{
		if (poteauSelec != null)
		{
			poteauSelec.activerPoteau(false);
			poteauSelec = null;
		}
	}

	/// <summary>
	/// FindObjectsOfType only returns active objects, so platines that are inactive at this moment
	/// keep their previous state; both palissades are then rebuilt.
	/// </summary>
	public void switchPlatinesVisibles(bool bAfficher)
	{
		bPlatine = bAfficher;
		foreach (platine platine in (platine[])UnityEngine.Object.FindObjectsOfType(typeof(platine)))
		{
			platine.masquePlatine(bAfficher);
		}
		forcerMajLigne(bForcer: true);
	}

	/// <summary>
	/// Ignored unless a poteau is selected and poteau editing is on.
	/// </summary>
	public void switchPoteauRehausser(bool bRehausser)
	{
		if (poteauSelec != null && bPoteauxEditables)
		{
			poteauSelec.switchRehausserPoteau(bRehausser);
		}
	}

	/// <summary>
	/// Turning the mode off only clears the flag. Turning it on drops both selections, then greys
	/// out the height-0 toggle for each side that has a 3 grille.
	/// </summary>
	public void switchModePareBallon(bool bOn)
	{
		bModePareBallon = bOn;
		if (!bOn)
		{
			return;
		}
		if (grilleSelec != null)
		{
			desactiverGrilleSelec();
		}
		if (poteauSelec != null)
		{
			desactiverPoteauSelec();
		}
		for (int i = 0; i < 4; i++)
		{
			// Builds names like "ToggleHauteurPB20B" for side 2; the loop index uses the same 0–3
			// side order as CheckGrille3m.
			Toggle toggleHauteur0 = GameObject.Find("ToggleHauteurPB" + i + "0B").GetComponent<Toggle>();
			if (CheckGrille3m(i))
			{
				toggleHauteur0.interactable = false;
				// The grey (0.706) text marks the disabled option, and white text restores the
				// enabled look.
				toggleHauteur0.GetComponentInChildren<Text>().color = new Color(0.706f, 0.706f, 0.706f);
			}
			else
			{
				toggleHauteur0.interactable = true;
				toggleHauteur0.GetComponentInChildren<Text>().color = new Color(1f, 1f, 1f);
			}
		}
	}

	/// <summary>
	/// Returns true when the side's default cadre height is 3 or when any level-1 grille on that
	/// side has taille 3. On the palissades, angle grilles count only while bAnglesDansPalissade is
	/// true; any side number outside 0–3 returns false.
	/// </summary>
	private bool CheckGrille3m(int palifronton)
	{
		switch (palifronton)
		{
		case 0:
			if (hauteurCadresDefaut0 == 3)
			{
				return true;
			}
			foreach (grille grille in palissadeHaut.GetComponentsInChildren<grille>())
			{
				if (grille.niveau == 1 && (!grille.bAngle || (grille.bAngle && bAnglesDansPalissade)) && grille.taille == 3)
				{
					return true;
				}
			}
			return false;
		case 1:
			if (hauteurCadresDefaut1 == 3)
			{
				return true;
			}
			foreach (grille grille in palissadeBas.GetComponentsInChildren<grille>())
			{
				if (grille.niveau == 1 && (!grille.bAngle || (grille.bAngle && bAnglesDansPalissade)) && grille.taille == 3)
				{
					return true;
				}
			}
			return false;
		case 2:
			if (hauteurCadresDefaut2 == 3)
			{
				return true;
			}
			foreach (grille grille in frontonGauche.GetComponentsInChildren<grille>())
			{
				if (grille.niveau == 1 && grille.taille == 3)
				{
					return true;
				}
			}
			return false;
		case 3:
			if (hauteurCadresDefaut3 == 3)
			{
				return true;
			}
			foreach (grille grille in frontonDroite.GetComponentsInChildren<grille>())
			{
				if (grille.niveau == 1 && grille.taille == 3)
				{
					return true;
				}
			}
			return false;
		default:
			return false;
		}
	}

	/// <summary>
	/// Clears the variant lists and project identity kept in accueil, resets every project static
	/// to a starting value, then reloads scene 0. The manual reset is needed because static fields
	/// survive LoadLevel.
	/// </summary>
	public void restartGame()
	{
		accueil.tabIdVariantes.Clear();
		accueil.tabDatesVariantes.Clear();
		accueil.nb_variantes = 0;
		bNouveauProjet = false;
		bBloquerNouveau = false;
		bRechargeUI = true;
		bVolley = true;
		bButBresilienGauche = false;
		bButBresilienDroite = false;
		largeurButBresilienDroite = 100;
		largeurButBresilienGauche = 100;
		angleType = 2;
		etatEffacement = false;
		bPareFilet = false;
		bFiletToit = false;
		hauteurPareBallonDefaut0 = 0;
		hauteurPareBallonDefaut1 = 0;
		hauteurPareBallonDefaut2 = 0;
		hauteurPareBallonDefaut3 = 0;
		bPlatine = true;
		accessoireDepassePisteHaut = 0;
		accessoireDepassePisteBas = 0;
		hauteurCadresDefaut0 = 1;
		hauteurCadresDefaut1 = 1;
		hauteurCadresDefaut2 = 2;
		hauteurCadresDefaut3 = 2;
		bPanierBasketLateralGauche = false;
		bPanierBasketLateralDroite = false;
		hauteurPanierBasketLateralGauche = 1;
		hauteurPanierBasketLateralDroite = 0;
		bPanierBasketGauche = false;
		bPanierBasketDroite = false;
		hauteurPanierBasketGauche = 0;
		hauteurPanierBasketDroite = 0;
		espaceBasket = 600;
		typeGrille = 0;
		grilleSelec = null;
		poteauSelec = null;
		bModePareBallon = false;
		bGrillesEditables = false;
		bPoteauxEditables = false;
		tailleAccessoireInsert = 2;
		bDragAccessoire = false;
		bDragAccessoireLache = false;
		iAccessoirePalissade = 0;
		CapteurReceptionAccessoire = null;
		butGaucheRemplissageCoteGauche = 0;
		butGaucheRemplissageCoteDroite = 0;
		butDroiteRemplissageCoteGauche = 0;
		butDroiteRemplissageCoteDroite = 4;
		butGaucheRemplissageHaut = 0;
		butGaucheRemplissageBas = 0;
		butDroiteRemplissageHaut = 0;
		butDroiteRemplissageBas = 0;
		bPanneauOuvert = false;
		coteTerrainChoisi = 2;
		accueil.international = "33";
		accueil.telephone = 0;
		accueil.CodePostal = "0";
		accueil.id_projet = 0;
		accueil.id_parent = 0;
		accueil.ville = "";
		// Runs last so the reloaded scene's scripts read the reset values.
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Resets the project statics like restartGame but keeps the current scene, and sets bVolley to
	/// false instead of true. It then opens the project picked in dropVariantes through scriptPHP.
	/// The dropdown index must be a valid index into accueil.tabIdVariantes, so the dropdown
	/// options and that list must stay in the same order.
	/// </summary>
	public void chargerVariante(bool bOuvertureDirecte)
	{
		bNouveauProjet = false;
		bBloquerNouveau = false;
		bRechargeUI = true;
		bVolley = false;
		bButBresilienGauche = false;
		bButBresilienDroite = false;
		largeurButBresilienDroite = 100;
		largeurButBresilienGauche = 100;
		angleType = 2;
		etatEffacement = false;
		bPareFilet = false;
		bFiletToit = false;
		hauteurPareBallonDefaut0 = 0;
		hauteurPareBallonDefaut1 = 0;
		hauteurPareBallonDefaut2 = 0;
		hauteurPareBallonDefaut3 = 0;
		bPlatine = true;
		accessoireDepassePisteHaut = 0;
		accessoireDepassePisteBas = 0;
		hauteurCadresDefaut0 = 1;
		hauteurCadresDefaut1 = 1;
		hauteurCadresDefaut2 = 2;
		hauteurCadresDefaut3 = 2;
		bPanierBasketLateralGauche = false;
		bPanierBasketLateralDroite = false;
		hauteurPanierBasketLateralGauche = 1;
		hauteurPanierBasketLateralDroite = 0;
		bPanierBasketGauche = false;
		bPanierBasketDroite = false;
		hauteurPanierBasketGauche = 0;
		hauteurPanierBasketDroite = 0;
		espaceBasket = 600;
		typeGrille = 0;
		grilleSelec = null;
		poteauSelec = null;
		bModePareBallon = false;
		bGrillesEditables = false;
		bPoteauxEditables = false;
		tailleAccessoireInsert = 2;
		bDragAccessoire = false;
		bDragAccessoireLache = false;
		iAccessoirePalissade = 0;
		CapteurReceptionAccessoire = null;
		butGaucheRemplissageCoteGauche = 0;
		butGaucheRemplissageCoteDroite = 0;
		butDroiteRemplissageCoteGauche = 0;
		butDroiteRemplissageCoteDroite = 4;
		butGaucheRemplissageHaut = 0;
		butGaucheRemplissageBas = 0;
		butDroiteRemplissageHaut = 0;
		butDroiteRemplissageBas = 0;
		bPanneauOuvert = false;
		coteTerrainChoisi = 2;
		accueil.id_projet = accueil.tabIdVariantes[dropVariantes.value];
		// Footer and panels are made visible, clickable and interactive, and saving is enabled
		// before the project request starts.
		canvaFooter.alpha = 1f;
		canvaFooter.interactable = true;
		canvaFooter.blocksRaycasts = true;
		canvaPanneaux.alpha = 1f;
		canvaPanneaux.interactable = true;
		canvaPanneaux.blocksRaycasts = true;
		btnSauvegarder.interactable = true;
		scriptPHP.ouvertureProjet2025(true, bOuvertureDirecte);
	}

	/// <summary>
	/// Rebuilds both palissades, top first, each cleared with RazLigne before majLigne; it does
	/// nothing when bForcer is false. bRazAccessoire goes to both calls.
	/// </summary>
	public void forcerMajLigne(bool bForcer, bool bRazAccessoire = true)
	{
		if (bForcer)
		{
			palissadeHaut.RazLigne(null, bRazAccessoire);
			palissadeHaut.majLigne(bRazAccessoire);
			palissadeBas.RazLigne(null, bRazAccessoire);
			palissadeBas.majLigne(bRazAccessoire);
		}
	}

	/// <summary>
	/// UI-facing variant with a single bool parameter; accessories are always reset.
	/// </summary>
	public void forcerMajLigneUI(bool bForcer)
	{
		bool bRazAccessoire = true;
		if (bForcer)
		{
			palissadeHaut.RazLigne(null, bRazAccessoire);
			palissadeHaut.majLigne(bRazAccessoire);
			palissadeBas.RazLigne(null, bRazAccessoire);
			palissadeBas.majLigne(bRazAccessoire);
		}
	}

	/// <summary>
	/// Rebuilds both palissades because the choice changes which grilles belong to them.
	/// </summary>
	public void switchGrilleAnglePalissade(bool bPalissade)
	{
		bAnglesDansPalissade = bPalissade;
		forcerMajLigne(bForcer: true);
	}

	public void switchBAccessoiresEffacables(bool bEffacable)
	{
		bAccessoiresEffacables = bEffacable;
	}

	/// <summary>
	/// Switches between full screen at the monitor's current resolution and a 960×600 window.
	/// </summary>
	public void swithGlobal()
	{
		if (!Screen.fullScreen)
		{
			Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, fullscreen: true);
		}
		else
		{
			Screen.SetResolution(960, 600, fullscreen: false);
		}
	}

	public void switchSaveAndQuit()
	{
		saveAndQuit = true;
	}

	public void QuitterAppli()
	{
		Application.Quit();
	}

	/// <summary>
	/// Ends the process at once from the quit callback instead of letting the engine finish its
	/// normal shutdown.
	/// </summary>
	private void OnApplicationQuit()
	{
		Process.GetCurrentProcess().Kill();
	}

	/// <summary>
	/// Only clears the pare-ballon heights and the filet toit flag; no scene object is rebuilt
	/// here.
	/// </summary>
	public void razHauteurPB()
	{
		bFiletToit = false;
		hauteurPareBallonDefaut0 = 0;
		hauteurPareBallonDefaut1 = 0;
		hauteurPareBallonDefaut2 = 0;
		hauteurPareBallonDefaut3 = 0;
	}

	public void lancerAideVideo()
	{
		if (urlVideoAide != null)
		{
			Application.OpenURL(urlVideoAide);
		}
	}

	/// <summary>
	/// Galva poteaux take no colour, so a selection on the poteaux colour toggle moves to the
	/// terrain toggle before that toggle is hidden; colour action 9 is then reapplied.
	/// </summary>
	public void switchBPoteauxGalva(bool bGalva)
	{
		bPoteauxGalva = bGalva;
		if (bGalva && toggleCouleurPoteaux.isOn)
		{
			toggleCouleurTerrain.isOn = true;
		}
		toggleCouleurPoteaux.gameObject.SetActive(!bGalva);
		scriptUICouleur.changeCouleurAction(9, true);
	}

	public void switchEntretoises(bool bAfficher)
	{
		bEntretoiseVisible = bAfficher;
		// While the UI is being reloaded, the filet toit state is kept; on a user change, filet
		// toit is cleared and its two toggles are turned off without firing their handlers.
		if (!bRechargeUI)
		{
			bFiletToit = false;
			GameObject.Find("ToggleFiletToit33").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
			GameObject.Find("ToggleFiletToit34").GetComponent<Toggle>().SetIsOnWithoutNotify(false);
		}
		majEntretoises();
		// Repeats majEntretoises on the shared materials, then rebuilds both palissades so the
		// geometry matches.
		Color couleurEntretoises = matEntretoises.color;
		Color couleurCacheVis = matEntretoisesCacheVis.color;
		if (!bEntretoiseVisible)
		{
			couleurEntretoises.a = 0f;
			couleurCacheVis.a = 0f;
		}
		else
		{
			couleurEntretoises.a = 1f;
			couleurCacheVis.a = 1f;
		}
		matEntretoises.color = couleurEntretoises;
		matEntretoisesCacheVis.color = couleurCacheVis;
		forcerMajLigne(bForcer: true);
	}

	/// <summary>
	/// Color is a struct, so the copy's alpha is changed and written back; alpha 0 hides and 1
	/// shows, and every object that uses these shared materials changes with them.
	/// </summary>
	private void majEntretoises()
	{
		Color couleurEntretoises = matEntretoises.color;
		Color couleurCacheVis = matEntretoisesCacheVis.color;
		if (!bEntretoiseVisible)
		{
			couleurEntretoises.a = 0f;
			couleurCacheVis.a = 0f;
		}
		else
		{
			couleurEntretoises.a = 1f;
			couleurCacheVis.a = 1f;
		}
		matEntretoises.color = couleurEntretoises;
		matEntretoisesCacheVis.color = couleurCacheVis;
	}

	/// <summary>
	/// The layer name is turned into an index by LayerMask.NameToLayer, and the result is applied
	/// to the whole hierarchy.
	/// </summary>
	public static void ChangeLayers(GameObject go, string name)
	{
		ChangeLayers2(go, LayerMask.NameToLayer(name));
	}

	public static void ChangeLayers2(GameObject go, int layer)
	{
		go.layer = layer;
		foreach (Transform item in go.transform)
		{
			// A child with a pelouse component is skipped along with its entire subtree, so it
			// keeps its own layer.
			if (item.GetComponent<pelouse>() == null)
			{
				ChangeLayers2(item.gameObject, layer);
			}
		}
	}

	/// <summary>
	/// The dimension panel and the masking panel show in turn: when one is visible the other is
	/// hidden, and the masking controls only accept input while dimensions are hidden.
	/// </summary>
	public void afficheDimensionsInfo(bool bAffiche)
	{
		canvasGroupAfficherDim.alpha = ((!bAffiche) ? 0f : 1f);
		canvasGroupAfficherMasquage.alpha = ((!bAffiche) ? 1f : 0f);
		canvasGroupAfficherMasquage.interactable = !bAffiche;
	}

    /// <summary>
    /// Only hides or shows the Palissades layer on the listed cameras; the UI toggle is turned off
    /// here only on the hide-to-show path.
    /// </summary>
    public void afficherFrontonsSeuls(bool bAfficher)
    {
        if (!bAfficher)
        {
            ToggleAfficherFrontonsSeuls.isOn = false;
            ShowPalissades();
        }
        else
        {
            HidePalissades();
        }
	}

    public void afficherButsSeuls(bool bAfficher)
    {
        if (!bAfficher)
        {
            ShowFrontons();
        }
        else
        {
            // Setting this toggle's isOn fires its listeners as well, before the Frontons layer is
            // hidden.
            ToggleAfficherPalissadesSeules.isOn = true;
            HideFrontons();
        }
    }

	/// <summary>
	/// Takes the first Camera, including inactive ones, under each fronton's butFronton, and throws
	/// if there is none. The last two slots stay null, and every caller skips null entries.
	/// </summary>
	private Camera[] getCameras()
	{
		return new Camera[5]
		{
			cameraUI.GetComponent<Camera>(),
			frontonGauche.butFronton.GetComponentsInChildren<Camera>(true)[0],
			frontonDroite.butFronton.GetComponentsInChildren<Camera>(true)[0],
			null,
			null
		};
	}

	private void ShowPalissades()
	{
		bAfficheFrontonsSeuls = false;
		foreach (Camera camera in getCameras())
		{
			if (camera != null)
			{
				// Sets one bit in the mask; for example, if the layer index were 9, this ORs in
				// 512. NameToLayer returns -1 for an unknown name, so the name must match a layer
				// defined in the project.
				camera.cullingMask |= 1 << LayerMask.NameToLayer("Palissades");
			}
		}
	}

	private void ShowFrontons()
	{
		bAfficheButsSeuls = false;
		foreach (Camera camera in getCameras())
		{
			if (camera != null)
			{
				camera.cullingMask |= 1 << LayerMask.NameToLayer("Frontons");
			}
		}
	}

	private void HidePalissades()
	{
		bAfficheFrontonsSeuls = true;
		foreach (Camera camera in getCameras())
		{
			if (camera != null)
			{
				// Clears the same bit with AND NOT, leaving every other layer's visibility as it
				// was.
				camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Palissades"));
			}
		}
	}

	private void HideFrontons()
	{
		bAfficheButsSeuls = true;
		foreach (Camera camera in getCameras())
		{
			if (camera != null)
			{
				camera.cullingMask &= ~(1 << LayerMask.NameToLayer("Frontons"));
			}
		}
	}

	/// <summary>
	/// Setting the width to 102 then turns on the first width toggle with every sibling toggle's
	/// listeners removed. Because the toggle group also turns the other toggles off, all of them
	/// are muted, not just the one being set. The saved events are then put back in the same order.
	/// </summary>
	public void changeCombineBresilienGauche(bool bAffiche)
	{
		bCombineBresilienGauche = bAffiche;
		if (bAffiche)
		{
			largeurButBresilienGauche = 102;
			Toggle[] togglesLargeur = ToggleButBrGauche0.transform.parent.GetComponentsInChildren<Toggle>();
			Toggle.ToggleEvent[] evenementsSauves = new Toggle.ToggleEvent[togglesLargeur.Length];
			for (int i = 0; i < togglesLargeur.Length; i++)
			{
				evenementsSauves[i] = togglesLargeur[i].onValueChanged;
				togglesLargeur[i].onValueChanged = new Toggle.ToggleEvent();
			}
			ToggleButBrGauche0.isOn = true;
			for (int j = 0; j < togglesLargeur.Length; j++)
			{
				togglesLargeur[j].onValueChanged = evenementsSauves[j];
			}
		}
	}

	public void changeCombineBresilienDroite(bool bAffiche)
	{
		bCombineBresilienDroite = bAffiche;
		if (bAffiche)
		{
			largeurButBresilienDroite = 102;
			Toggle[] togglesLargeur = ToggleButBrDroite0.transform.parent.GetComponentsInChildren<Toggle>();
			Toggle.ToggleEvent[] evenementsSauves = new Toggle.ToggleEvent[togglesLargeur.Length];
			for (int i = 0; i < togglesLargeur.Length; i++)
			{
				evenementsSauves[i] = togglesLargeur[i].onValueChanged;
				togglesLargeur[i].onValueChanged = new Toggle.ToggleEvent();
			}
			ToggleButBrDroite0.isOn = true;
			for (int j = 0; j < togglesLargeur.Length; j++)
			{
				togglesLargeur[j].onValueChanged = evenementsSauves[j];
			}
		}
	}

	/// <summary>
	/// Here 3 selects the droite side and any other value the gauche side, and only the chosen
	/// fronton is rebuilt.
	/// </summary>
	public void switchPanierBasketPrincipal(bool bAfficher)
	{
		if (coteTerrainChoisi == 3)
		{
			bButPanierBasketPrincipalDroite = bAfficher;
			frontonDroite.majGrillesPanneauBut();
		}
		else
		{
			bButPanierBasketPrincipalGauche = bAfficher;
			frontonGauche.majGrillesPanneauBut();
		}
	}

	public void switchGrillesHautesPrincipal(bool bAfficher)
	{
		if (coteTerrainChoisi == 3)
		{
			bGrilleHauteButDroite = bAfficher;
			frontonDroite.majGrillesPanneauBut();
		}
		else
		{
			bGrilleHauteButGauche = bAfficher;
			frontonGauche.majGrillesPanneauBut();
		}
	}

	/// <summary>
	/// Only the droite fronton's but is refreshed, and only when it has one.
	/// </summary>
	public void majPersos3D()
	{
		if (frontonDroite.butFronton != null)
		{
			frontonDroite.butFronton.GetComponent<but>().affichePersosSeconds();
		}
	}

	/// <summary>
	/// The 4m, 5m and 6m handlers differ only in the height passed. Turning one off clears filet
	/// toit and rebuilds it through frontonGauche, without resetting the pare-ballon heights.
	/// </summary>
	public void switchPareFilet4m(bool bAfficher)
	{
		if (bAfficher)
		{
			switchPareFilet(bAfficher, 4);
			return;
		}
		bFiletToit = false;
		frontonGauche.creerFiletToit();
	}

	public void switchPareFilet5m(bool bAfficher)
	{
		if (bAfficher)
		{
			switchPareFilet(bAfficher, 5);
			return;
		}
		bFiletToit = false;
		frontonGauche.creerFiletToit();
	}

	public void switchPareFilet6m(bool bAfficher)
	{
		if (bAfficher)
		{
			switchPareFilet(bAfficher, 6);
			return;
		}
		bFiletToit = false;
		frontonGauche.creerFiletToit();
	}

	/// <summary>
	/// Keeps the entretoise toggle in step without firing its handler; the rest of the UI is
	/// updated the same way.
	/// </summary>
	private void switchPareFilet(bool bAfficher, int hauteur)
	{
		GameObject.Find("ToggleEntretoises").GetComponent<Toggle>().SetIsOnWithoutNotify(bAfficher);
		bFiletToit = bAfficher;
		if (bAfficher)
        {
			// Turning filet toit on also forces the entretoises visible, then applies the height
			// to all four sides.
			bEntretoiseVisible = true;
			majEntretoises();
			frontonGauche.switchPareBallon(hauteur, true);
			frontonDroite.switchPareBallon(hauteur, true);
			palissadeBas.switchPareBallon(hauteur, true);
			palissadeHaut.switchPareBallon(hauteur, true);
			for (int i = 0; i < 4; i++)
			{
				// The toggle suffix is height minus 2: hauteur 4 gives "ToggleHauteurPB12" for
				// side 1, and 6 gives "ToggleHauteurPB14".
				GameObject.Find("ToggleHauteurPB" + i + (hauteur - 2)).GetComponent<Toggle>().SetIsOnWithoutNotify(bAfficher);
			}
		}
        else
        {
			// Off path: rebuilds filet toit, sets every side's pare-ballon back to 0, and selects
			// each side's "0" toggle.
			frontonGauche.creerFiletToit();
			frontonGauche.switchPareBallon(0);
			frontonDroite.switchPareBallon(0);
			palissadeBas.switchPareBallon(0);
			palissadeHaut.switchPareBallon(0);
			for (int j = 0; j < 4; j++)
			{
				GameObject.Find("ToggleHauteurPB" + j + "0").GetComponent<Toggle>().SetIsOnWithoutNotify(true);
			}
		}
	}
}
