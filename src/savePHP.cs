/*
 * Saves a configured project to a JSON web API and loads it back into the scene and UI, starting
 * with a version check in Start and also offering a screenshot email. Saving splits the state into
 * six parts (track, globals, colors, posts, grids, accessories); each is serialized with
 * JsonUtility and posted by its own coroutine to an endpoint under url2025, with the static bearer
 * token. sauvegardeProjet either writes these parts into the current accueil.id_projet or first
 * creates a variant through PostDataVariante2025 and writes them there. Loading is chained:
 * ouvertureProjet2025 starts the project and track requests, the track response starts the globals
 * request, and the globals response sets the toggles and calls scriptAccueil.ouvrirAppli. Every
 * request reads the project identity held in the static accueil.id_projet and accueil.id_parent,
 * and the creation, code and variant responses rewrite it alongside the static Global settings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Networking;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using System;
using System.Collections.Generic;



public class savePHP : MonoBehaviour
{

    private string url = "https://legacy-app.example/";
    /// <summary>
    /// Prefix for every request in this class. Each endpoint path such as "version" or
    /// "project/track/save" is appended directly, so the value must end with a slash.
    /// </summary>
    public string url2025 = "https://api-app.example/api/";
    /// <summary>
    /// Hidden when the version response carries a non-empty videoAide address, and shown when that
    /// address is empty.
    /// </summary>
    public GameObject masqueVideoAide;
    /// <summary>
    /// Made non-interactable after the version check when scriptGlobal.bPlatines is false and the
    /// user is not Global.bAdmin. In that case its label is also dimmed to half alpha.
    /// </summary>
    public Toggle inputPlatines;
    /// <summary>
    /// Activated in the same case that disables inputPlatines. The version handler only ever
    /// activates it; it never hides it again.
    /// </summary>
    public GameObject bloqueInputPlatines;

    /// <summary>
    /// Scene instance whose per-instance fields feed savePiste2025 and receive the loaded track
    /// values. The terrain dimensions are static on the piste type, so they are reached through
    /// global::piste instead.
    /// </summary>
    public piste piste;
    /// <summary>
    /// Both palissades are walked by saveAccessoires2025. A reference equal to palissadeBas tags
    /// its accessories with level 1, and any other palissade gets level 0.
    /// </summary>
    public palissade palissadeHaut;
    public palissade palissadeBas;
    /// <summary>
    /// Both frontons are walked by saveAccessoires2025. A reference equal to frontonDroite tags its
    /// accessories with level 3, and any other fronton gets level 2.
    /// </summary>
    public fronton frontonGauche;
    public fronton frontonDroite;

    public accueil scriptAccueil;
    /// <summary>
    /// Source of the color indices written by saveCouleurs2025, and the target of the
    /// selectionnerObjet and changeCouleurAction calls made when colors are loaded.
    /// </summary>
    public majUIcouleurs scriptCouleurs;

    /// <summary>
    /// Made fully opaque, interactable and raycast-blocking by afficheAlerte before one of the two
    /// alert objects is activated.
    /// </summary>
    public CanvasGroup PanneauAlertes;

    public GameObject AlerteSave;
    public GameObject AlerteSaveEtQuit;

    /// <summary>
    /// Switched off every time ouvertureProjet2025 opens a project.
    /// </summary>
    public Toggle toggleBNouveau;

    /// <summary>
    /// Static value sent as an "Authorization: Bearer" header on every UnityWebRequest this class
    /// makes. The legacy WWW call in PostDataNouveau does not add it.
    /// </summary>
    public static string bearerToken = "YOUR_API_TOKEN";

    /// <summary>
    /// Form shared between methods. creerVarianteProjet2025 builds it and PostDataVariante2025
    /// reads it. The POST helpers also fall back to it when called with a null body. A coroutine
    /// reads it when the request object is created, and that happens synchronously inside
    /// StartCoroutine before the first yield.
    /// </summary>
    private WWWForm form;
    private JSONObject j = new JSONObject(JSONObject.Type.OBJECT);
    private JSONObject jGrilles = new JSONObject(JSONObject.Type.OBJECT);
    private JSONObject jPoteaux = new JSONObject(JSONObject.Type.OBJECT);
    /// <summary>
    /// Scratch buffer for saveAccessoires2025. It is cleared on each call, filled by
    /// parcourPalissade and parcourFronton, then serialized as the accessoires list.
    /// </summary>
    private List<SaveDataAccessoires> resultDataAccessoires = new List<SaveDataAccessoires>();

    /// <summary>
    /// Static address that sendEmail sends as imgURL.
    /// </summary>
    public static string lastScreenshotURL;

    /// <summary>
    /// Code shown in the project cartouche by majUI(0). It is set from the typed code in
    /// testCode2025, from code_projet in a creation response, or from the argument of
    /// ouvreProjetDirect.
    /// </summary>
    public string codeProjet = "";

    //VARIABLES MAIL
    private string email = "";
    public GameObject panelMailERROR;
    public GameObject panelMailOK;
    public InputField inputScreenEmail;
    /// <summary>
    /// Shown while the email request is in flight, and hidden by PostDataEmail2025 as soon as the
    /// request completes, whatever the outcome.
    /// </summary>
    public GameObject paneauMercidePatienter;
    /// <summary>
    /// Progress bar for the staged reload. attendreEtLancer sets its size to 0.8 and
    /// attendreEtLancerPerso sets it to 1.
    /// </summary>
    public Scrollbar scrollWait;

    //REGLES DE GESTION MOT DE PASSE OUBLIE
    public GameObject btnRenvoiCode;

    /// <summary>
    /// Shows the version status. Every network error handler in this class also writes its message
    /// here, so a failed request replaces the version text.
    /// </summary>
    public Text texteVersion;
    public Global scriptGlobal;
    /// <summary>
    /// Lists the base version followed by its variants. Option index i matches index i in
    /// accueil.tabIdVariantes and accueil.tabDatesVariantes, and the selected index is also the "
    /// v." number in the cartouche.
    /// </summary>
    public Dropdown dropVariantes;
    /// <summary>
    /// Made interactable again once a variant has been created.
    /// </summary>
    public Button btnSauvegarder;

    void Start()
    {
        // Runs once when the component starts, so the version, help video and platines permissions
        // are fetched before any user action.
        getVersion2025();
    }

    private void getVersion2025()
    {
        // A GET request despite the name of the coroutine it starts. The response is handled in
        // PostVersion2025.
        string urlEnvoyee = url2025 + "version";
        StartCoroutine(PostVersion2025(urlEnvoyee));
    }

    public void recoverCode2025()
    {
        string baseUrl = url2025 + "codes";
        // Joins "+", the international prefix field and the number field without separators. For
        // example "33" and "600000000" give "+33600000000". GameObject.Find only returns active
        // objects, so all three input fields must be active when this runs.
        string tel = "+" + GameObject.Find("InputRappelTelephoneInternational").GetComponent<InputField>().text + GameObject.Find("InputRappelTel").GetComponent<InputField>().text;
        string cp = GameObject.Find("InputRappelCP").GetComponent<InputField>().text;

        // On construit l’URL
        string urlEnvoyee = baseUrl +
            "?telephone=" + UnityWebRequest.EscapeURL(tel) +
            "&cp=" + UnityWebRequest.EscapeURL(cp);

        // Lancer la coroutine GET
        StartCoroutine(GetData2025(urlEnvoyee));
    }


    public void saveProject()
    {
        // One-shot guard. The flag is set before the request is sent and nothing in this class
        // clears it, so later calls send nothing until other code resets it.
        if (!Global.bBloquerNouveau)
        {
            Global.bBloquerNouveau = true;
            string urlEnvoyee = url2025 + "project/desktop/save";
            // Adds the "+" prefix in place on the static field, so every later call that
            // concatenates the prefix sees it already there. For example "33" becomes "+33", and
            // with telephone 600000000 the sent value is "+33600000000".
            if (!accueil.international.StartsWith("+"))
            {
                accueil.international = "+" + accueil.international;
            }
            // JsonUtility has no bool-to-int mapping, so bAdmin is sent as 1 or 0.
            string jsonAEnvoyer = JsonUtility.ToJson(new SaveDataProjet
            {
                cp = accueil.CodePostal,
                ville = accueil.ville,
                nom = accueil.nomU,
                societe = accueil.bSociete,
                telephone = accueil.international + accueil.telephone.ToString(),
                bAdmin = Global.bAdmin ? 1 : 0
            });

            Debug.Log(jsonAEnvoyer);
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
            // The JSON body makes PostDataNouveau2025 take its raw JSON branch rather than the
            // form fallback.
            StartCoroutine(PostDataNouveau2025(urlEnvoyee, bodyRaw));

        }
    }

    /// <summary>
    /// Asks again for the code of an existing project, using the stored accueil data (phone, postal
    /// code, city) instead of the input fields. The response is only logged by GetData2025.
    /// </summary>
    public void renvoiCodeProject()
    {
        string baseUrl = url2025+ "codes";
        if (!accueil.international.StartsWith("+"))
        {
            accueil.international = "+" + accueil.international;
        }
        string tel = accueil.international + accueil.telephone.ToString();
        string cp =accueil.CodePostal;
        string ville = accueil.ville;

        // On construit l’URL
        string urlEnvoyee = baseUrl +
            "?telephone=" + UnityWebRequest.EscapeURL(tel) +
            "&cp=" + UnityWebRequest.EscapeURL(cp)+
            "&ville=" + UnityWebRequest.EscapeURL(ville);
        // Hidden before the request leaves, so the button cannot be pressed twice. This method
        // never shows it again.
        btnRenvoiCode.SetActive(false);
        // Lancer la coroutine GET
        StartCoroutine(GetData2025(urlEnvoyee));
    }

    public void testCode2025(bool bNouveau)
    {
        // codeProjet takes the typed code before the lookup runs, so it keeps that code even when
        // the request fails.
        string code = GameObject.Find("TextCode").GetComponent<Text>().text;
        codeProjet = code;
        string urlEnvoyee = url2025 + "variant?code=" + UnityWebRequest.EscapeURL(code);
        StartCoroutine(GetDataCode2025(urlEnvoyee, bNouveau));
    }

    public void savePiste2025()
    {

        // This local variable named piste hides both the field this.piste and the piste type. That
        // is why the instance values are read through this.piste and the static terrain sizes
        // through global::piste.
        SaveDataPiste piste = new SaveDataPiste();

        piste.longueurPF = this.piste.longueurPF;
        piste.largeurPF = this.piste.largeurPF;
        piste.longueurTerrain = global::piste.longueurTerrain;
        piste.largeurTerrain = global::piste.largeurTerrain;
        piste.longueurPFMax = this.piste.longueurPFMax;
        piste.largeurPFMax = this.piste.largeurPFMax;
        piste.nbCouloirs = this.piste.nbCouloirs;
        piste.largeurCouloirs = this.piste.largeurCouloirs;
        piste.securiteAutourPiste = this.piste.securiteAutourPiste;
        piste.securiteInterieurPiste = this.piste.securiteInterieurPiste;
        // Bools are sent as 0 or 1 integers. GetDataPiste2025 reads the same fields back as bools
        // from the response.
        piste.PFLibre = this.piste.PFLibre ? 1 : 0;
        piste.QuartOuDemi = this.piste.QuartOuDemi ? 1 : 0;
        piste.bRemplirPiste = Global.bRemplirPiste ? 1 : 0;

        string urlEnvoyee = url2025 + "project/track/save";
        // Wrapped with id_projet so the server knows which project or variant receives the track.
        // After a variant is created, id_projet already holds the new variant id here.
        string jsonAEnvoyer = JsonUtility.ToJson(new SaveTrackDto
        {
            id_projet = accueil.id_projet,
            piste = piste
        });


        Debug.Log(jsonAEnvoyer);
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
        StartCoroutine(PostData(urlEnvoyee, bodyRaw));

    }



    private void openPiste2025()
    {
        // Only the track response continues the load chain. On success GetDataPiste2025 calls
        // openGlobales2025, so a failed track request stops the globals and ouvrirAppli steps.
        string baseUrl = url2025 + "track";
        string urlEnvoyee =
            baseUrl + "?id_projet=" + accueil.id_projet;
        StartCoroutine(GetDataPiste2025(urlEnvoyee));
    }


    private void chercherVariantes2025(bool bOuvertureDirecte)
    {
        string baseUrl = url2025 + "findVariants";
        // Queries by id_parent instead of id_projet, so the list covers the whole family of the
        // base project even while a variant is open.
        string urlEnvoyee =
            baseUrl + "?id_projet=" + accueil.id_parent;
        StartCoroutine(GetDataChercherVariantes2025(urlEnvoyee, bOuvertureDirecte));
    }


    private void openProjet2025(bool bChangeVariante, bool bOuvertureDirecte)
    {
        string baseUrl = url2025 + "project";
        string urlEnvoyee =
            baseUrl + "?id_projet=" + accueil.id_projet;
        // Both flags are forwarded. bChangeVariante suppresses the variant-list refresh, and
        // bOuvertureDirecte chooses which dropdown entry ends up selected.
        StartCoroutine(GetDataProjet2025(urlEnvoyee, bChangeVariante, bOuvertureDirecte));
    }



    public void saveGlobales2025()
    {

        // Field-by-field copy of the static Global settings. Some names differ between the two
        // sides: bEntretoise comes from bEntretoiseVisible, bPanierBasketPrincipal* from
        // bButPanierBasketPrincipal*, and bGrillesButPrincipal* from bGrilleHauteBut*.
        // GetDataGlobales2025 reverses each pairing, so a new setting must be added on both sides.
        SaveDataGlobals globales = new SaveDataGlobals();

        globales.bVolley = Global.bVolley ? 1 : 0;
        globales.bButBresilienGauche = Global.bButBresilienGauche ? 1 : 0;
        globales.bButBresilienDroite = Global.bButBresilienDroite ? 1 : 0;
        globales.largeurButBresilienGauche = Global.largeurButBresilienGauche;
        globales.largeurButBresilienDroite = Global.largeurButBresilienDroite;
        globales.bPareFilet = Global.bPareFilet ? 1 : 0;
        globales.angleType = Global.angleType;
        globales.hauteurCadresDefaut0 = Global.hauteurCadresDefaut0;
        globales.hauteurCadresDefaut1 = Global.hauteurCadresDefaut1;
        globales.hauteurCadresDefaut2 = Global.hauteurCadresDefaut2;
        globales.hauteurCadresDefaut3 = Global.hauteurCadresDefaut3;
        globales.bPanierBasketLateralGauche = Global.bPanierBasketLateralGauche ? 1 : 0;
        globales.bPanierBasketLateralDroite = Global.bPanierBasketLateralDroite ? 1 : 0;
        globales.hauteurPanierBasketLateralGauche = Global.hauteurPanierBasketLateralGauche;
        globales.hauteurPanierBasketLateralDroite = Global.hauteurPanierBasketLateralDroite;
        globales.typeGrille = Global.typeGrille;
        globales.butGaucheRemplissageCoteGauche = Global.butGaucheRemplissageCoteGauche;
        globales.butGaucheRemplissageCoteDroite = Global.butGaucheRemplissageCoteDroite;
        globales.butDroiteRemplissageCoteGauche = Global.butDroiteRemplissageCoteGauche;
        globales.butDroiteRemplissageCoteDroite = Global.butDroiteRemplissageCoteDroite;
        globales.butGaucheRemplissageHaut = Global.butGaucheRemplissageHaut;
        globales.butGaucheRemplissageBas = Global.butGaucheRemplissageBas;
        globales.butDroiteRemplissageHaut = Global.butDroiteRemplissageHaut;
        globales.butDroiteRemplissageBas = Global.butDroiteRemplissageBas;
        globales.bPareFilet = Global.bPareFilet ? 1 : 0;
        globales.bFiletToit = Global.bFiletToit ? 1 : 0;
        globales.hauteurPareBallonDefaut0 = Global.hauteurPareBallonDefaut0;
        globales.hauteurPareBallonDefaut1 = Global.hauteurPareBallonDefaut1;
        globales.hauteurPareBallonDefaut2 = Global.hauteurPareBallonDefaut2;
        globales.hauteurPareBallonDefaut3 = Global.hauteurPareBallonDefaut3;
        globales.bAnglesDansPalissade = Global.bAnglesDansPalissade ? 1 : 0;
        globales.hauteurPanierBasketGauche = Global.hauteurPanierBasketGauche;
        globales.hauteurPanierBasketDroite = Global.hauteurPanierBasketDroite;
        globales.bPlatine = Global.bPlatine ? 1 : 0;
        globales.bEntretoise = Global.bEntretoiseVisible ? 1 : 0;
        // nbSave is incremented by sauvegardeProjet before this runs, so the sent count already
        // includes the current save.
        globales.nbSave = Global.nbSave;
        globales.bPanierBasketPrincipalGauche = Global.bButPanierBasketPrincipalGauche ? 1 : 0;
        globales.bPanierBasketPrincipalDroite = Global.bButPanierBasketPrincipalDroite ? 1 : 0;
        globales.bGrillesButPrincipalGauche = Global.bGrilleHauteButGauche ? 1 : 0;
        globales.bGrillesButPrincipalDroite = Global.bGrilleHauteButDroite ? 1 : 0;
        globales.bPoteauxGalva = Global.bPoteauxGalva ? 1 : 0;


        string jsonformat = JsonUtility.ToJson(globales);


        string urlEnvoyee = url2025 + "project/globals/save";
        // Only the wrapper object is posted. It pairs id_projet with the globals structure.
        string jsonAEnvoyer = JsonUtility.ToJson(new SaveGlobalsDto
        {
            id_projet = accueil.id_projet,
            globales = globales
        });



        Debug.Log(jsonAEnvoyer);
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
        StartCoroutine(PostData(urlEnvoyee, bodyRaw));
    }


    private void openGlobales2025()
    {

        // Reached only from a successful track response. Its own success path updates the toggles
        // and opens the application.
        string baseUrl = url2025 + "globals";
        string urlEnvoyee =
            baseUrl +
            "?id_projet=" + accueil.id_projet;
        StartCoroutine(GetDataGlobales2025(urlEnvoyee));


    }

    public void saveCouleurs2025()
    {

        SaveDataCouleurs couleurs = new SaveDataCouleurs();

        // Sends the color indices as they are, apart from bois and plastique below.
        // GetDataCouleurs2025 applies the same two adjustments on load.
        couleurs.raquette = scriptCouleurs.indiceCouleurRaquette;
        couleurs.terrain = scriptCouleurs.indiceCouleurTerrain;
        couleurs.poteaux = scriptCouleurs.indiceCouleurPoteaux;
        couleurs.acier = scriptCouleurs.indiceCouleurGrilles;
        // Mathf.Min(0, x) never lets the wood index exceed 0. An index of 3 is saved as 0, while 0
        // or a negative value passes through unchanged.
        couleurs.bois = Mathf.Min(0, scriptCouleurs.indiceCouleurBois);
        // Plastic indices above 2 are saved as 0. For example 4 becomes 0, while 0, 1 and 2 are
        // kept.
        int plast = scriptCouleurs.indiceCouleurPlastique > 2 ? 0 : scriptCouleurs.indiceCouleurPlastique;
        couleurs.plastique = plast;
        couleurs.piste = scriptCouleurs.indiceCouleurPiste;


        string urlEnvoyee = url2025 + "project/colors/save";
        // Posted as id_projet plus the colors structure, through the shared JSON POST helper.
        string jsonAEnvoyer = JsonUtility.ToJson(new SaveCouleursDto
        {
            id_projet = accueil.id_projet,
            couleurs = couleurs
        });



        Debug.Log(jsonAEnvoyer);
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
        StartCoroutine(PostData(urlEnvoyee, bodyRaw));
    }


    public void openCouleurs2025()
    {

        string baseUrl = url2025 + "colors";
        // GetDataCouleurs2025 both stores each index in scriptCouleurs and reapplies it to the
        // scene.
        string urlEnvoyee =baseUrl +"?id_projet=" + accueil.id_projet;
        StartCoroutine(GetDataCouleurs2025(urlEnvoyee));

    }

    public void saveGrilles2025()
    {


        // Only customised grilles are collected, so an untouched grid keeps its defaults. When
        // none are customised an empty list is still posted.
        List<SaveDataGrilles> grilles = new List<SaveDataGrilles>();
        // Inactive grilles are skipped, and FindObjectsSortMode.None gives no fixed order. Each
        // entry is identified by palissadeFronton, niveau and indice, not by its position in the
        // list.
        foreach (grille leScript in GameObject.FindObjectsByType<grille>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            if (leScript.bPersonnalisee)
            {
                SaveDataGrilles newGrille = new SaveDataGrilles();
                int taille = leScript.taille;
                // A level-2 or level-3 grille records its parent's taille instead of its own. For
                // example a level-3 grille of size 1 under a parent of size 3 is saved with taille
                // 3. The parent transform must carry a grille component, or the taille read fails
                // with a null reference.
                if (leScript.niveau == 2)
                {
                    taille = leScript.transform.parent.GetComponent<grille>().taille;
                }
                else if (leScript.niveau == 3)
                {
                    taille = leScript.transform.parent.GetComponent<grille>().taille;
                }
                newGrille.palissadeFronton = leScript.palissadeFronton;
                newGrille.perso = leScript.perso;
                newGrille.taille = taille;
                newGrille.niveau = leScript.niveau;
                newGrille.indice = leScript.indice;
                // Saved as 0 or 1. GetDataGrilles2025 reads it back as a bool and turns it into an
                // int again.
                newGrille.bPareFiletSet = leScript.bPareFiletSet ? 1 : 0;
                grilles.Add(newGrille);
            }
        }

        string urlEnvoyee = url2025 + "project/grids/save";
        string jsonAEnvoyer = JsonUtility.ToJson(new SaveGrillesDto
        {
            id_projet = accueil.id_projet,
            grilles = grilles
        });



        Debug.Log(jsonAEnvoyer);
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
        StartCoroutine(PostData(urlEnvoyee, bodyRaw));

    }

    public void openGrilles2025()
    {

        string baseUrl = url2025 + "grids";
        string urlEnvoyee = baseUrl +"?id_projet=" + accueil.id_projet;
        StartCoroutine(GetDataGrilles2025(urlEnvoyee));
    }

    public void savePoteaux2025()
    {


        // Same collection rule as the grids: only active posts flagged bPersonnalise are sent, in
        // no fixed order, and an empty list is still posted.
        List<SaveDataPoteaux> poteaux = new List<SaveDataPoteaux>();
        foreach (poteau leScript in GameObject.FindObjectsByType<poteau>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            if (leScript.bPersonnalise)
            {
                SaveDataPoteaux newPoteau = new SaveDataPoteaux();
                newPoteau.palissadeFronton = leScript.palissadeFronton;
                newPoteau.bDouble = leScript.bDouble ? 1 : 0;
                // taille is saved, but GetDataPoteaux2025 does not copy it into the loaded entry.
                newPoteau.taille = leScript.taille;
                newPoteau.indice = leScript.indice;
                newPoteau.bPareBallon = leScript.bPareBallon ? 1 : 0;
                poteaux.Add(newPoteau);
            }
        }

        string urlEnvoyee = url2025 + "project/posts/save";
        string jsonAEnvoyer = JsonUtility.ToJson(new SavePoteauxDto
        {
            id_projet = accueil.id_projet,
            poteaux = poteaux
        });



        Debug.Log(jsonAEnvoyer);
        byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
        StartCoroutine(PostData(urlEnvoyee, bodyRaw));
    }

    public void openPoteaux2025()
    {
        string baseUrl = url2025 + "posts";
        string urlEnvoyee =
            baseUrl +
            "?id_projet=" + accueil.id_projet;
        StartCoroutine(GetDataPoteaux2025(urlEnvoyee));
    }


    public void saveAccessoires2025()
    {
        // Clearing first keeps entries from an earlier save out of this payload.
        resultDataAccessoires.Clear();
        // Walk order: upper palissade, lower palissade, left fronton, right fronton. The level
        // tags 0, 1, 2 and 3 come from which reference is passed in, not from this order.
        parcourPalissade(palissadeHaut);
        parcourPalissade(palissadeBas);
        parcourFronton(frontonGauche);
        parcourFronton(frontonDroite);

        // Sent only when at least one accessory was found. A project whose accessories were all
        // removed sends no accessories request at all.
        if (resultDataAccessoires.Count>0 ){
            string urlEnvoyee = url2025 + "project/accessories/save";
            string jsonAEnvoyer = JsonUtility.ToJson(
            new SaveAccessoiresDto
            {
                id_projet = accueil.id_projet,
                accessoires = resultDataAccessoires
            });

            Debug.Log(jsonAEnvoyer);
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
            StartCoroutine(PostData(urlEnvoyee, bodyRaw));
        }
    }

    public void openAccessoires2025()
    {

        string baseUrl = url2025 + "accessories";
        string urlEnvoyee =baseUrl +"?id_projet=" + accueil.id_projet;
        // Its success path also starts the two timed stages that redisplay accessories, then grids
        // and posts.
        StartCoroutine(GetDataAccessoires2025(urlEnvoyee));
    }

    public void ouvertureProjet2025(bool bChangeVariante, bool bOuvertureDirecte)
    {
        // Cleared before any request starts, so the opened project is not treated as new while its
        // data loads.
        toggleBNouveau.isOn = false;
        // Two independent coroutines, so the project and track responses can arrive in either
        // order.
        openProjet2025(bChangeVariante, bOuvertureDirecte);
        openPiste2025();
    }


    public void sauvegardeProjet()
    {
        // bNouveauPasEnregistre is set when a base project has just been created and not yet
        // saved. The first save then writes straight into that id_projet and clears the flag.
        // Every later save goes through creerVarianteProjet2025, which creates a new variant and
        // saves into it.
        if (scriptGlobal.bNouveauPasEnregistre)
        {
            scriptGlobal.bNouveauPasEnregistre = false;
            Global.nbSave++;
            // Splits off any " v." suffix before writing a new one. For example "- Code AB12 du
            // dd/MM/yyyy v.2" keeps "- Code AB12 du dd/MM/yyyy", and with dropdown index 0 it
            // becomes "...dd/MM/yyyy v.0".
            string[] previewTitre = Regex.Split(GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text, " v.");
            string baseCode = previewTitre[0];
            GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text = baseCode + " v." + dropVariantes.value.ToString();
            // The header shows the code extracted from the base cartouche text instead of the
            // numeric id that majUI(0) wrote there.
            GameObject.Find("CartoucheCodeProjetHeader").GetComponent<Text>().text = ExtractCode(baseCode);
            // The six saves run as parallel coroutines, and afficheAlerte shows the confirmation
            // right away without waiting for any response.
            savePiste2025();
            saveGlobales2025();
            saveCouleurs2025();
            savePoteaux2025();
            saveGrilles2025();
            saveAccessoires2025();
            afficheAlerte();
        }
        else
        {
            creerVarianteProjet2025();
        }
    }

    /// <summary>
    /// Makes the alert panel visible and clickable. Global.saveAndQuit selects which of the two
    /// alert objects is activated.
    /// </summary>
    void afficheAlerte()
    {
        if (!Global.saveAndQuit)
        {
            PanneauAlertes.alpha = 1;

            PanneauAlertes.interactable = true;
            PanneauAlertes.blocksRaycasts = true;
            AlerteSave.SetActive(true);
        }
        else
        {
            PanneauAlertes.alpha = 1;

            PanneauAlertes.interactable = true;
            PanneauAlertes.blocksRaycasts = true;
            AlerteSaveEtQuit.SetActive(true);
        }
    }

    /// <summary>
    /// Sent as a form rather than JSON. PostDataVariante2025 builds its request from the form
    /// field, so the form must be stored before the coroutine starts. The parent id ties the new
    /// variant to its base project.
    /// </summary>
    public void creerVarianteProjet2025()
    {
        // Same in-place normalisation as in saveProject, so the phone number is sent with a
        // leading "+".
        if (!accueil.international.StartsWith("+"))
        {
            accueil.international = "+" + accueil.international;
        }
        string urlEnvoyee = url2025 + "project/variant/save";
        form = new WWWForm();
        form.AddField("id_parent", accueil.id_parent);
        form.AddField("nom", accueil.nomU);
        form.AddField("telephone", (accueil.international + accueil.telephone.ToString()));
        form.AddField("cp", accueil.CodePostal);
        form.AddField("ville", accueil.ville);
        form.AddField("societe", accueil.bSociete);
        StartCoroutine(PostDataVariante2025(urlEnvoyee));
    }

    private void parcourPalissade(palissade pal)
    {
        // The loop stops before the last slot, so the final element is never examined. A slot
        // counts only if it is non-empty and contains "accessoire". Its size must exist in
        // Global.tailleObjets with text that parses as an integer.
        for (int i = 0; i < (pal.tabAccessoiresConstruction.Length - 1); i++)
        {
            if (pal.tabAccessoiresConstruction[i] != null && pal.tabAccessoiresConstruction[i] != "" && pal.tabAccessoiresConstruction[i].Contains("accessoire"))
            {
                int niveau = 0;
                if (pal == this.palissadeBas)
                {
                    niveau = 1;
                }
                int taille = int.Parse(Global.tailleObjets[pal.tabAccessoiresConstruction[i]].ToString());
                // Accessories occupy 4, 8 or 12 slots for sizes 100, 200 or 300. The recorded
                // position is i+1, i+3 or i+5, and the extra increment plus the loop's own ++ jump
                // past the rest of the span. For example a size-200 item first seen at slot 6 is
                // saved at position 9, and scanning resumes at slot 14. Any other size records
                // nothing and scanning goes on at the next slot.
                switch (taille)
                {
                    case 100:
                        SaveDataAccessoires accessoire1m = new SaveDataAccessoires();
                        accessoire1m.name = pal.tabAccessoiresConstruction[i];
                        accessoire1m.position = i + 1;
                        accessoire1m.palissade = niveau;
                        this.resultDataAccessoires.Add(accessoire1m);
                        i += 3;
                        break;
                    case 200:
                        SaveDataAccessoires accessoire2m = new SaveDataAccessoires();
                        accessoire2m.name = pal.tabAccessoiresConstruction[i];
                        accessoire2m.position = i + 3;
                        accessoire2m.palissade = niveau;
                        this.resultDataAccessoires.Add(accessoire2m);
                        i += 7;
                        break;
                    case 300:
                        SaveDataAccessoires accessoire3m = new SaveDataAccessoires();
                        accessoire3m.name = pal.tabAccessoiresConstruction[i];
                        accessoire3m.position = i + 5;
                        accessoire3m.palissade = niveau;
                        this.resultDataAccessoires.Add(accessoire3m);
                        i += 11;
                        break;
                    default:
                        break;
                }
            }
        }
        // In this array each accessory is recorded at its own slot index with no span skipping.
        // The size lookup still runs, so every matching name needs a parseable entry in
        // Global.tailleObjets.
        for (int i = 0; i < (pal.tabAccessoiresAssisDebout.Length - 1); i++)
        {
            if (pal.tabAccessoiresAssisDebout[i] != null && pal.tabAccessoiresAssisDebout[i] != "" && pal.tabAccessoiresAssisDebout[i].Contains("accessoire"))
            {
                int niveau = 0;
                if (pal == this.palissadeBas)
                {
                    niveau = 1;
                }
                int taille = int.Parse(Global.tailleObjets[pal.tabAccessoiresAssisDebout[i]].ToString());
                SaveDataAccessoires accessoireBig = new SaveDataAccessoires();
                accessoireBig.name = pal.tabAccessoiresAssisDebout[i];
                accessoireBig.position = i;
                accessoireBig.palissade = niveau;
                this.resultDataAccessoires.Add(accessoireBig);
            }
        }
        // Same rule as the previous array: position equals the slot index and the last slot is not
        // visited.
        for (int i = 0; i < (pal.tabAccessoiresCoffre.Length - 1); i++)
        {
            if (pal.tabAccessoiresCoffre[i] != null && pal.tabAccessoiresCoffre[i] != "" && pal.tabAccessoiresCoffre[i].Contains("accessoire"))
            {
                int niveau = 0;
                if (pal == this.palissadeBas)
                {
                    niveau = 1;
                }
                int taille = int.Parse(Global.tailleObjets[pal.tabAccessoiresCoffre[i]].ToString());
                SaveDataAccessoires accessoireBig = new SaveDataAccessoires();
                accessoireBig.name = pal.tabAccessoiresCoffre[i];
                accessoireBig.position = i;
                accessoireBig.palissade = niveau;
                this.resultDataAccessoires.Add(accessoireBig);
            }
        }

    }

    /// <summary>
    /// Fronton accessories are tagged level 2, or level 3 when the fronton is frontonDroite. In all
    /// three arrays position is the slot index and the last slot is never examined.
    /// </summary>
    private void parcourFronton(fronton leFronton)
    {
        for (int i = 0; i < (leFronton.tabAccessoiresVelo.Length - 1); i++)
        {
            if (leFronton.tabAccessoiresVelo[i] != null && leFronton.tabAccessoiresVelo[i] != "" && leFronton.tabAccessoiresVelo[i].Contains("accessoire"))
            {
                int niveau = 2;
                if (leFronton == this.frontonDroite)
                {
                    niveau = 3;
                }
                // The size lookup runs even though position does not depend on it, so a name
                // missing from Global.tailleObjets or holding non-numeric text stops the whole
                // accessory save.
                int taille = int.Parse(Global.tailleObjets[leFronton.tabAccessoiresVelo[i]].ToString());
                SaveDataAccessoires accessoireBig = new SaveDataAccessoires();
                accessoireBig.name = leFronton.tabAccessoiresVelo[i];
                accessoireBig.position = i;
                accessoireBig.palissade = niveau;
                this.resultDataAccessoires.Add(accessoireBig);
            }
        }
        for (int i = 0; i < (leFronton.tabAccessoiresPoubelle.Length - 1); i++)
        {
            if (leFronton.tabAccessoiresPoubelle[i] != null && leFronton.tabAccessoiresPoubelle[i] != "" && leFronton.tabAccessoiresPoubelle[i].Contains("accessoire"))
            {
                int niveau = 2;
                if (leFronton == this.frontonDroite)
                {
                    niveau = 3;
                }
                int taille = int.Parse(Global.tailleObjets[leFronton.tabAccessoiresPoubelle[i]].ToString());
                SaveDataAccessoires accessoireBig = new SaveDataAccessoires();
                accessoireBig.name = leFronton.tabAccessoiresPoubelle[i];
                accessoireBig.position = i;
                accessoireBig.palissade = niveau;
                this.resultDataAccessoires.Add(accessoireBig);
            }
        }

        for (int i = 0; i < (leFronton.tabAccessoiresCoffre.Length - 1); i++)
        {
            if (leFronton.tabAccessoiresCoffre[i] != null && leFronton.tabAccessoiresCoffre[i] != "" && leFronton.tabAccessoiresCoffre[i].Contains("accessoire"))
            {
                int niveau = 2;
                if (leFronton == this.frontonDroite)
                {
                    niveau = 3;
                }
                int taille = int.Parse(Global.tailleObjets[leFronton.tabAccessoiresCoffre[i]].ToString());
                SaveDataAccessoires accessoireBig = new SaveDataAccessoires();
                accessoireBig.name = leFronton.tabAccessoiresCoffre[i];
                accessoireBig.position = i;
                accessoireBig.palissade = niveau;
                this.resultDataAccessoires.Add(accessoireBig);
            }
        }

    }

    /// <summary>
    /// Returns 1 for true and 0 for false, the same encoding the save methods write inline with "?
    /// 1 : 0".
    /// </summary>
    private int boolToInt(bool valeur)
    {
        int retour = 0;
        if (valeur)
        {
            retour = 1;
        }
        return retour;
    }

    /// <summary>
    /// Only the exact string "0" gives false. "1", "", "false" or any other text give true.
    /// </summary>
    private bool stringToBool(string valeur)
    {
        bool retour = true;
        if (valeur == "0")
        {
            retour = false;
        }
        return retour;
    }






    /// <summary>
    /// Shared POST helper for the six part saves. A body sends raw JSON with its own Content-Type;
    /// a null body falls back to the shared form. Errors are logged and written to texteVersion,
    /// success is only logged, and the using block disposes the request once it completes.
    /// </summary>
    private IEnumerator PostData(string urlEnvoyee, byte[] bodyRaw = null)
    {
        Debug.Log(urlEnvoyee);
        UnityWebRequest webRequest;

        if (bodyRaw != null)
        {
            webRequest = new UnityWebRequest(urlEnvoyee, "POST");
            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
        }
        else
        {
            // Reached only when no body is passed, so the form field must already be built at this
            // point.
            webRequest = UnityWebRequest.Post(urlEnvoyee, form);
        }


        using (webRequest){

            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError("Erreur de validation : " + webRequest.downloadHandler.text);
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    break;
            }
        }
    }


    /// <summary>
    /// GET helper for the code requests. It reports failures in texteVersion and only logs the body
    /// on success, so no state changes after a code request.
    /// </summary>
    private IEnumerator GetData2025(string urlEnvoyee)
    {
        Debug.Log(urlEnvoyee);

        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;

                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;

                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    break;
            }
        }
    }

    /// <summary>
    /// Legacy WWW form request. The Content-Type header is added only when the form headers lack
    /// one. The reply text is split on "///" into id, flag and code.
    /// </summary>
    private IEnumerator PostDataNouveau(string urlEnvoyee)
    {
        byte[] rawData = form.data;
        Dictionary<string, string> headers = form.headers;
        if (!headers.ContainsKey("Content-Type"))
        {
            headers.Add("Content-Type", "application/x-www-form-urlencoded");
        }
        WWW www = new WWW(urlEnvoyee, rawData, headers);
        yield return (www);
        Debug.Log(urlEnvoyee);
        Debug.Log(www.text);
        // For example "123///true///AB12" gives id_projet 123 with bExist false and codeProjet
        // "AB12". A reply with fewer than three parts fails at the index access, and a non-numeric
        // first part fails in int.Parse.
        string[] result = Regex.Split(www.text, "///");
        bool bExist = true;
        if (result[1] == "true")
        {
            bExist = false;
        }
        if (result[2] != null)
        {
            codeProjet = result[2];
        }
        accueil.id_projet = int.Parse(result[0]);
        accueil.id_parent = accueil.id_projet;
        scriptGlobal.bNouveauPasEnregistre = true;
        majUI(0);
        scriptAccueil.validerInfos(bExist);
    }

    /// <summary>
    /// Handles the response to saveProject. Status "OK" means a new project, so bExist is false;
    /// "PENDING" means an existing one, so bExist is true; any other status is only logged. On
    /// either accepted status the new id becomes both id_projet and id_parent, since a fresh
    /// project is its own base.
    /// </summary>
    private IEnumerator PostDataNouveau2025(string urlEnvoyee, byte[] bodyRaw = null)
    {
        UnityWebRequest webRequest;

        if (bodyRaw != null)
        {
            webRequest = new UnityWebRequest(urlEnvoyee, "POST");
            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
        }
        else
        {
            webRequest = UnityWebRequest.Post(urlEnvoyee, form);
        }
        
        Debug.Log(urlEnvoyee);
        using (webRequest)
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    SaveProjetResult result = JsonUtility.FromJson<SaveProjetResult>(webRequest.downloadHandler.text);
                    // Only "OK" and "PENDING" go on to update the session state. Any other status
                    // leaves ids and UI unchanged.
                    if (result.status != "OK" && result.status != "PENDING")
                    {
                        Debug.Log(":\nReceived: status not OK");
                    }
                    else
                    {
                        if (result.result != null)
                        {
                            bool bExist = true;
                            if (result.status == "OK")
                            {
                                bExist = false;
                            }
                            if (result.code_projet != null)
                            {
                                codeProjet = result.code_projet;
                            }
                            accueil.id_projet = result.id_projet;
                            accueil.id_parent = accueil.id_projet;
                            // Marks the project as created but unsaved, so the next
                            // sauvegardeProjet writes into this id instead of creating a variant.
                            scriptGlobal.bNouveauPasEnregistre = true;

                            // Refreshes the cartouche with the new code and date before
                            // validerInfos runs with the existence flag.
                            majUI(0);
                            scriptAccueil.validerInfos(bExist);
                        }
                        else
                        {
                            Debug.Log("erreur création variante");
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Rebuilds the variant lists and the dropdown from the findVariants response. The lists are
    /// cleared before the result is examined, so after a failed request the dropdown is rebuilt
    /// empty and hidden.
    /// </summary>
    private IEnumerator GetDataChercherVariantes2025(string urlEnvoyee, bool bOuvertureDirecte)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            int choixdefaut = 0;
            if (accueil.tabIdVariantes != null)
            {
                accueil.tabIdVariantes.Clear();
            }
            if (accueil.tabDatesVariantes != null)
            {
                accueil.tabDatesVariantes.Clear();
            }
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    Debug.Log(result);
                    VariantesAllStructure response;
                    response = JsonUtility.FromJson<VariantesAllStructure>(result);
                    int nbResult = response.result.Count;
                    // The base project goes in first, at index 0 with an empty date, and then each
                    // variant in response order. So dropdown index i maps to tabIdVariantes[i].
                    // For example with parent 10, variants 11 and 12 and current id_projet 12, the
                    // lists become [10, 11, 12] and choixdefaut becomes 2.
                    for (int i = 0; i < nbResult; i++)
                    {
                        if (i == 0)
                        {
                            accueil.tabIdVariantes.Add(accueil.id_parent);
                            accueil.tabDatesVariantes.Add("");
                        }
                        accueil.tabIdVariantes.Add(response.result[i].id);
                        accueil.tabDatesVariantes.Add(response.result[i].formatted_date);
                        if (response.result[i].id == accueil.id_projet)
                        {
                            choixdefaut = i + 1;
                        }
                    }
                    // When a list is loaded without direct opening and the base project is open,
                    // the default index is the last variant. With zero variants the value stays 0.
                    if (!bOuvertureDirecte)
                    {
                        if (nbResult > 0 && accueil.id_projet == accueil.id_parent)
                        {
                            choixdefaut = nbResult;
                        }
                    }
                    break;
            }
            // Labels follow list order: index 0 reads "Version de Base" and index i reads
            // "Variante i du" followed by that variant's formatted date.
            List<string> dropOptions = new List<string>();
            dropVariantes.enabled = false;
            for (int i = 0; i < accueil.tabIdVariantes.Count; i++)
            {
                if (i == 0)
                {
                    dropOptions.Add("Version de Base");
                }
                else
                {
                    dropOptions.Add("Variante " + i.ToString() + " du " + accueil.tabDatesVariantes[i]);
                }
            }
            // Listeners are removed before the options and value change, and the dropdown is
            // disabled meanwhile, so setting the value here does not trigger callChargerVariante.
            // The listener is attached again once the dropdown is rebuilt.
            dropVariantes.onValueChanged.RemoveAllListeners();
            dropVariantes.ClearOptions();
            if (dropOptions.Count > 0)
            {
                dropVariantes.AddOptions(dropOptions);
                // Direct opening selects the entry of the current id_projet, or the base entry if
                // it was not found. Otherwise the last entry is selected.
                if (bOuvertureDirecte)
                {
                    dropVariantes.value = choixdefaut;
                }
                else
                {
                    dropVariantes.value = dropVariantes.options.Count - 1;
                }
                dropVariantes.gameObject.SetActive(true);
            }
            else
            {
                dropVariantes.gameObject.SetActive(false);
            }
            dropVariantes.onValueChanged.AddListener(delegate
            {
                callChargerVariante();
            });
            dropVariantes.enabled = true;
        }
    }

    /// <summary>
    /// Dropdown callback that hands the selected index off to scriptGlobal.chargerVariante with
    /// false.
    /// </summary>
    private void callChargerVariante()
    {
        scriptGlobal.chargerVariante(false);
    }

    /// <summary>
    /// On status "OK" the result holds the new variant id. That id becomes id_projet while
    /// id_parent stays on the base project, and the six parts are then saved into the new variant.
    /// Any other status is only logged and nothing is saved.
    /// </summary>
    private IEnumerator PostDataVariante2025(string urlEnvoyee)
    {

        using (UnityWebRequest webRequest = UnityWebRequest.Post(urlEnvoyee, form))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    SaveVarianteResult result = JsonUtility.FromJson<SaveVarianteResult>(webRequest.downloadHandler.text);
                    if (result.status != "OK")
                    {
                        Debug.Log(":\nReceived: status not OK");
                    }
                    else
                    {
                        string id_variante = result.result;
                        // Parsed from the result text, so a non-numeric id fails here before any
                        // list or dropdown change.
                        accueil.id_projet = int.Parse(result.result.ToString());
                        List<string> dropOptions = new List<string>();
                        btnSauvegarder.interactable = true;
                        // If the base had no variants yet the dropdown is empty. It is seeded with
                        // the base entry, and the lists restart with id_parent so their indices
                        // match the dropdown again.
                        if (dropVariantes.options.Count == 0)
                        {
                            dropOptions.Add("Version de base");
                            dropVariantes.AddOptions(dropOptions);
                            dropVariantes.gameObject.SetActive(true);
                            if (accueil.tabIdVariantes != null)
                            {
                                accueil.tabIdVariantes.Clear();
                            }
                            if (accueil.tabDatesVariantes != null)
                            {
                                accueil.tabDatesVariantes.Clear();
                            }
                            accueil.tabIdVariantes.Add(accueil.id_parent);
                            accueil.tabDatesVariantes.Add("");
                        }
                        // The new variant gets today's date locally in dd/MM/yyyy instead of a
                        // server-formatted date.
                        string dateVariante = System.DateTime.Now.ToString("dd/MM/yyyy");
                        accueil.tabIdVariantes.Add(accueil.id_projet);
                        accueil.tabDatesVariantes.Add(dateVariante);
                        // Counted before the new option is added, so it equals the new option's
                        // index. For example with options [base, Variante 1] it is 2, the label
                        // reads "Variante 2 créée à l'instant", and the value set below is 2.
                        int numeroVariante = dropVariantes.options.Count;
                        dropOptions = new List<string>();
                        dropOptions.Add("Variante " + numeroVariante.ToString() + " créée à l'instant");
                        dropVariantes.AddOptions(dropOptions);
                        // The event is replaced with an empty one before the value is set, so
                        // selecting the new entry does not load a variant. The listener is added
                        // back just after.
                        dropVariantes.onValueChanged = new Dropdown.DropdownEvent();
                        dropVariantes.value = dropVariantes.options.Count - 1;
                        dropVariantes.RefreshShownValue();
                        dropVariantes.onValueChanged.AddListener(delegate
                        {
                            callChargerVariante();
                        });
                        dropVariantes.enabled = true;
                        string[] previewTitre = Regex.Split(GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text, " v.");
                        string baseCode = previewTitre[0];
                        // The cartouche version number is taken from the dropdown index just
                        // selected, so it matches the variant that the six saves below write into.
                        GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text = baseCode + " v." + dropVariantes.value.ToString();
                        GameObject.Find("CartoucheCodeProjetHeader").GetComponent<Text>().text = ExtractCode(baseCode);
                        savePiste2025();
                        saveGlobales2025();
                        saveCouleurs2025();
                        savePoteaux2025();
                        saveGrilles2025();
                        saveAccessoires2025();
                        afficheAlerte();
                    }
                    break;
            }
        }
    }



    //GET VERSION
    private IEnumerator PostVersion2025(string urlEnvoyee)
    {

        // Version check sent as a GET. On success it sets the help video address, the platines
        // permission and the version message from the same response.
        Debug.Log(urlEnvoyee);

        using (UnityWebRequest webRequest = UnityWebRequest.Get((urlEnvoyee)))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();

            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;

                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;

                case UnityWebRequest.Result.Success:

                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    VersionStructure response;
                    response = JsonUtility.FromJson<VersionStructure>(webRequest.downloadHandler.text);
                    Debug.Log(" version : " + response.result + ", " + response.videoAide + ", " + response.bPlatines);
                    // A non-empty videoAide stores the address and hides the mask. An empty one
                    // clears the address to null and shows the mask.
                    if (response.videoAide != "")
                    {
                        scriptGlobal.urlVideoAide = response.videoAide;
                        masqueVideoAide.SetActive(false);
                    }
                    else
                    {
                        scriptGlobal.urlVideoAide = null;
                        masqueVideoAide.SetActive(true);
                    }
                    scriptGlobal.bPlatines = response.bPlatines;
                    // The input stays usable when the server allows platines or the user is an
                    // admin. Otherwise the blocker is activated and the label alpha drops to 0.5.
                    // Nothing in this handler reverses that.
                    inputPlatines.interactable = (scriptGlobal.bPlatines || Global.bAdmin);
                    if (!scriptGlobal.bPlatines && !Global.bAdmin)
                    {
                        bloqueInputPlatines.SetActive(true);
                        Text lePlatineTexte = inputPlatines.GetComponentInChildren<Text>(true);
                        if (lePlatineTexte != null)
                        {
                            Color texteColor = lePlatineTexte.color;
                            texteColor.a = 0.5f;
                            lePlatineTexte.color = texteColor;
                        }

                    }
                    updateVersion(response);
                    break;
            }
        } // using webRequest for GET
    } // GET


    /// <summary>
    /// An inactive version blocks the application with a fixed message. Otherwise the local version
    /// string is compared for exact equality: equal shows up to date, a local string containing
    /// "BETA" or "ALPHA" shows a test-build message, and any other mismatch shows an out-of-date
    /// message with the server version.
    /// </summary>
    private void updateVersion(VersionStructure version)
    {
        if (version.bActif)
        {
            string messageVersion = "";
            // String comparison, not numeric. For example "2.10" and "2.1" count as different, and
            // "2.2-BETA" against "2.2" falls to the test-build message.
            if (scriptAccueil.version == version.result)
            {


                messageVersion = "Vous disposez de la dernière version de l'application : " + scriptAccueil.version;
            }
            else
            {
                if (scriptAccueil.version.Contains("BETA") || scriptAccueil.version.Contains("ALPHA"))
                {
                    messageVersion = "Cette version de l'application est une version de test. (" + scriptAccueil.version + ")";
                }
                else
                {
                    messageVersion = "Votre version de l'application n'est pas à jour (" + scriptAccueil.version + "). Veuillez contacter Contoso pour obtenir la dernière version : " + version.result;
                }
            }
            texteVersion.text = messageVersion;
        }
        else
        {
            texteVersion.text = "L'application est bloquée. Veuillez contacter nos services.";
        }
    }

    /// <summary>
    /// Looks up a typed code. The response supplies the variant id, which becomes id_projet, and
    /// its project id, which becomes id_parent.
    /// </summary>
    private IEnumerator GetDataCode2025(string urlEnvoyee, bool bNouveau)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    Debug.Log(result);
                    VarianteStructure response;
                    response = JsonUtility.FromJson<VarianteStructure>(result);
                    accueil.id_projet = response.result.id_variante;
                    accueil.id_parent = response.result.id_projet;
                    majUI(0);
                    // For a new session the application opens without loading any data. Otherwise
                    // bNouveauPasEnregistre is cleared, so the next save creates a variant, and
                    // the project is loaded through ouvertureProjet2025 with both flags false.
                    if (bNouveau)
                    {
                        scriptAccueil.ouvrirAppli();
                    }
                    else
                    {
                        scriptGlobal.bNouveauPasEnregistre = false;
                        ouvertureProjet2025(false, false);
                    }
                    break;
            }
        }
    }

    //function appelée par les fonctions de charegment de variantes dans les dropdown lists ou dans le cas d'un code QR
    public void ouvreProjetDirect(int id_projet, int id_parent, string code)
    {
        // Passing true as bOuvertureDirecte makes the variant dropdown select the entry for this
        // id_projet instead of the last one. Clearing bNouveauPasEnregistre means the next save
        // creates a new variant.
        Debug.Log(id_projet.ToString() + ", " + code);
        accueil.id_projet = id_projet;
        accueil.id_parent = id_parent;
        codeProjet = code;
        majUI(0);
        scriptGlobal.bNouveauPasEnregistre = false;
        ouvertureProjet2025(false, true);
    }

    private IEnumerator GetDataPiste2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    PisteStructure response;
                    response = JsonUtility.FromJson<PisteStructure>(result);
                    // Values are copied into the scene instance and the static terrain sizes
                    // before the UI fields are refreshed from them.
                    this.piste.longueurPF = response.result.longueurPF;
                    this.piste.largeurPF = response.result.largeurPF;
                    global::piste.longueurTerrain = response.result.longueurTerrain;
                    global::piste.largeurTerrain = response.result.largeurTerrain;
                    this.piste.longueurPFMax = response.result.longueurPFMax;
                    this.piste.largeurPFMax = response.result.largeurPFMax;
                    this.piste.nbCouloirs = response.result.nbCouloirs;
                    // nbCouloirsPrec is given the loaded count too, so the previous and current
                    // counts match right after loading.
                    this.piste.nbCouloirsPrec = response.result.nbCouloirs;
                    this.piste.largeurCouloirs = response.result.largeurCouloirs;
                    this.piste.securiteAutourPiste = response.result.securiteAutourPiste;
                    this.piste.securiteInterieurPiste = response.result.securiteInterieurPiste;
                    this.piste.PFLibre = response.result.PFLibre;
                    this.piste.QuartOuDemi = response.result.QuartOuDemi;
                    Global.bRemplirPiste = response.result.bRemplirPiste;
                    majUIPiste();
                    // The globals request starts only here, after a successful track response, and
                    // continues the load chain.
                    openGlobales2025();
                    break;
            }
        }
    }

    /// <summary>
    /// Shows the loaded track values by looking up UI objects by name. GameObject.Find returns only
    /// active objects, so each named field and toggle must be active, or the access throws a null
    /// reference.
    /// </summary>
    private void majUIPiste()
    {
        // Stored values are divided by 100 for display and formatted with the current culture. For
        // example 2450 shows as 24.5, or as 24,5 under a culture that uses a decimal comma.
        GameObject.Find("inputlLongueurPF").gameObject.GetComponent<UnityEngine.UI.InputField>().text = (this.piste.longueurPF / 100f).ToString();   
        GameObject.Find("inputlLargeurPF").GetComponent<UnityEngine.UI.InputField>().text = (this.piste.largeurPF / 100f).ToString();   
        GameObject.Find("inputlLongueurTerrain").GetComponent<UnityEngine.UI.InputField>().text = (piste.longueurTerrain / 100f).ToString();   
        GameObject.Find("inputlLargeurTerrain").GetComponent<UnityEngine.UI.InputField>().text = (piste.largeurTerrain / 100f).ToString();   
        GameObject.Find("TogglePFFigee").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = this.piste.PFLibre;
        // The quarter toggle is only ever switched on here. A false value leaves it in its current
        // state.
        if (this.piste.QuartOuDemi)
        {
            GameObject.Find("Toggle14cercle").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = this.piste.QuartOuDemi;
        }
        // A positive lane count turns the toggle on and shows the count. Zero turns the toggle off
        // and locks the count field, which still shows 0.
        if(this.piste.nbCouloirs>0)
        {
            GameObject.Find("TogglePisteAthlé").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            GameObject.Find("inputNbCouloirs").GetComponent<UnityEngine.UI.InputField>().text = this.piste.nbCouloirs.ToString();
        }
        else
        {
            GameObject.Find("TogglePisteAthlé").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = false;
            GameObject.Find("inputNbCouloirs").GetComponent<UnityEngine.UI.InputField>().interactable = false;
            GameObject.Find("inputNbCouloirs").GetComponent<UnityEngine.UI.InputField>().text = this.piste.nbCouloirs.ToString();
        }
        // Only widths 70, 80, 90 and 100 select a toggle. Any other width leaves the width toggles
        // unchanged.
        if (this.piste.largeurCouloirs == 70)
        {
            GameObject.Find("Toggle70cm").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (this.piste.largeurCouloirs == 80)
        {
            GameObject.Find("Toggle80cm").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (this.piste.largeurCouloirs == 90)
        {
            GameObject.Find("Toggle90cm").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (this.piste.largeurCouloirs == 100)
        {
            GameObject.Find("Toggle100cm").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        GameObject.Find("inputSecuriteInt").GetComponent<UnityEngine.UI.InputField>().text = (this.piste.securiteInterieurPiste / 100f).ToString();
        GameObject.Find("inputSecuriteExt").GetComponent<UnityEngine.UI.InputField>().text = (this.piste.securiteAutourPiste / 100f).ToString();
        // Only switched on. A false value leaves the toggle as it was.
        if (Global.bRemplirPiste)
        {
            GameObject.Find("ToggleRemplissagePiste").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
    }

    /// <summary>
    /// Fills the static accueil contact data from the project record, refreshes the name/city
    /// cartouche, and fetches the variant list when one exists and the call did not come from a
    /// variant change.
    /// </summary>
    private IEnumerator GetDataProjet2025(string urlEnvoyee, bool bChangeVariante, bool bOuvertureDirecte)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    ProjetStructure response;
                    response = JsonUtility.FromJson<ProjetStructure>(result);
                    accueil.ville = response.result.ville;
                    accueil.CodePostal = response.result.CP;
                    // A stored number of 11 characters or more is split after the first three. For
                    // example "+33600000000" gives prefix "+33" and number 600000000. Shorter
                    // numbers get prefix "33" and are parsed whole. int.Parse drops leading zeros
                    // and fails above 2147483647.
                    if (response.result.telephone.Length >= 11)
                    {
                        string tel = response.result.telephone;
                        string numInter = tel.Substring(0, 3);
                        string numero = tel.Substring(3);

                        accueil.international = numInter;
                        accueil.telephone = int.Parse(numero);
                    }
                    else
                    {
                        accueil.international = "33";
                        accueil.telephone = int.Parse(response.result.telephone);
                    }

                    accueil.nomU = response.result.nom;
                    // societe arrives as text and must parse as an integer.
                    accueil.bSociete = int.Parse(response.result.societe);
                    // A record with a parent counts as having variants, so the family list is
                    // always fetched when a variant is opened. For a base project the server count
                    // is used.
                    accueil.nb_variantes = response.result.id_projet_parent>0?1: response.result.nb_variantes;
                    majUI(1);
                    // bChangeVariante true skips the refetch, keeping the current dropdown and its
                    // selection.
                    if (accueil.nb_variantes > 0 && !bChangeVariante)
                    {
                        chercherVariantes2025(bOuvertureDirecte);
                    }
                    break;
            }
        }
    }

    private IEnumerator GetDataGlobales2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    GlobalesStructure response;
                    response = JsonUtility.FromJson<GlobalesStructure>(result);
                    // Reverses saveGlobales2025 field by field, including the renamed pairs. It is
                    // followed by the toggle update and the application opening.
                    Global.bVolley = response.result.bVolley;
                    Global.bButBresilienGauche = response.result.bButBresilienGauche;
                    Global.bButBresilienDroite = response.result.bButBresilienDroite;
                    Global.largeurButBresilienGauche = response.result.largeurButBresilienGauche;
                    Global.largeurButBresilienDroite = response.result.largeurButBresilienDroite;
                    Global.angleType = response.result.angleType;
                    Global.bPareFilet = response.result.bPareFilet;
                    Global.hauteurCadresDefaut0 = response.result.hauteurCadresDefaut0;
                    Global.hauteurCadresDefaut1 = response.result.hauteurCadresDefaut1;
                    Global.hauteurCadresDefaut2 = response.result.hauteurCadresDefaut2;
                    Global.hauteurCadresDefaut3 = response.result.hauteurCadresDefaut3;
                    Global.bPanierBasketLateralGauche = response.result.bPanierBasketLateralGauche;
                    Global.bPanierBasketLateralDroite = response.result.bPanierBasketLateralDroite;
                    Global.hauteurPanierBasketLateralGauche = response.result.hauteurPanierBasketLateralGauche;
                    Global.hauteurPanierBasketLateralDroite = response.result.hauteurPanierBasketLateralDroite;
                    Global.typeGrille = response.result.typeGrille;
                    Global.butGaucheRemplissageCoteGauche = response.result.butGaucheRemplissageCoteGauche;
                    Global.butGaucheRemplissageCoteDroite = response.result.butGaucheRemplissageCoteDroite;
                    Global.butDroiteRemplissageCoteGauche = response.result.butDroiteRemplissageCoteGauche;
                    Global.butDroiteRemplissageCoteDroite = response.result.butDroiteRemplissageCoteDroite;
                    Global.butGaucheRemplissageHaut = response.result.butGaucheRemplissageHaut;
                    Global.butGaucheRemplissageBas = response.result.butGaucheRemplissageBas;
                    Global.butDroiteRemplissageHaut = response.result.butDroiteRemplissageHaut;
                    Global.butDroiteRemplissageBas = response.result.butDroiteRemplissageBas;
                    Global.bFiletToit = response.result.bFiletToit;
                    Global.hauteurPareBallonDefaut0 = response.result.hauteurPareBallonDefaut0;
                    Global.hauteurPareBallonDefaut1 = response.result.hauteurPareBallonDefaut1;
                    Global.hauteurPareBallonDefaut2 = response.result.hauteurPareBallonDefaut2;
                    Global.hauteurPareBallonDefaut3 = response.result.hauteurPareBallonDefaut3;
                    Global.bAnglesDansPalissade = response.result.bAnglesDansPalissade;
                    Global.hauteurPanierBasketGauche = response.result.hauteurPanierBasketGauche;
                    // These flags are only ever switched on from a positive height. A zero height
                    // leaves any earlier true value unchanged.
                    if (Global.hauteurPanierBasketGauche > 0)
                    {
                        Global.bPanierBasketGauche = true;
                    }
                    Global.hauteurPanierBasketDroite = response.result.hauteurPanierBasketDroite;
                    if (Global.hauteurPanierBasketDroite > 0)
                    {
                        Global.bPanierBasketDroite = true;
                    }
                    Global.bPlatine = response.result.bPlatine;
                    Global.bEntretoiseVisible = response.result.bEntretoise;
                    Global.nbSave = response.result.nbSave;
                    // Rewrites the cartouche suffix with the current dropdown index, in the same
                    // way as the save paths.
                    string[] previewTitre = Regex.Split(GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text, " v.");
                    string baseCode = previewTitre[0];
                    GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text = baseCode + " v." + dropVariantes.value.ToString();
                    GameObject.Find("CartoucheCodeProjetHeader").GetComponent<Text>().text = ExtractCode(baseCode);
                    Global.bButPanierBasketPrincipalGauche = response.result.bPanierBasketPrincipalGauche;
                    Global.bButPanierBasketPrincipalDroite = response.result.bPanierBasketPrincipalDroite;
                    Global.bGrilleHauteButGauche = response.result.bGrillesButPrincipalGauche;
                    Global.bGrilleHauteButDroite = response.result.bGrillesButPrincipalDroite;
                    Global.bPoteauxGalva = response.result.bPoteauxGalva;
                    majUIGlobales();
                    // Last step of the load chain that starts with ouvertureProjet2025. The
                    // application opens only when the track and globals requests both succeed.
                    scriptAccueil.ouvrirAppli();
                    break;
            }
        }
    }

    /// <summary>
    /// Returns null for a null or empty input, and "-" when no pattern matches. The patterns are
    /// tried in order, and the first match wins.
    /// </summary>
    public static string ExtractCode(string input)
    {
        if (string.IsNullOrEmpty(input))
            return null;

        // ✅ Cas 1 : code entre "Code" et " du "
        var match = Regex.Match(input, @"Code\s+(.+?)\s+du\s+\d{2}/\d{2}/\d{4}");
        if (match.Success)
            return match.Groups[1].Value;

        // ✅ Cas 2 : code après "Code" jusqu’à la fin de la chaîne
        match = Regex.Match(input, @"Code\s+(.+)$");
        if (match.Success)
            return match.Groups[1].Value;

        // ✅ Cas 3 : code au début, avant " du "
        match = Regex.Match(input, @"^(.+?)\s+du\s+\d{2}/\d{2}/\d{4}");
        if (match.Success)
            return match.Groups[1].Value;

        // ✅ Par défaut, retourne "-"
        return "-";
    }



    /// <summary>
    /// Sets the global-settings toggles by name from the Global statics. Every looked-up object
    /// must be active, because GameObject.Find skips inactive ones and the access would throw a
    /// null reference.
    /// </summary>
    private void majUIGlobales()
    {
        if (Global.bEntretoiseVisible)
        {
            GameObject.Find("ToggleEntretoises").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = Global.bEntretoiseVisible;

        }
        GameObject.Find("ToggleVolley").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = Global.bVolley;
        if (Global.bPlatine)
        {
            // SetIsOnWithoutNotify switches on the chosen one of the two toggles without firing
            // its listeners.
            GameObject.Find("TogglePlatine").gameObject.GetComponent<UnityEngine.UI.Toggle>().SetIsOnWithoutNotify(Global.bPlatine);
        }
        else
        {
            GameObject.Find("ToggleScellement").gameObject.GetComponent<UnityEngine.UI.Toggle>().SetIsOnWithoutNotify(!Global.bPlatine);
        }
        // Widths 100, 200 and 101 each select their own toggle. Any other width dims the two
        // lateral basket labels to half alpha and picks a combined toggle: height 0 selects Comb0,
        // any other height selects Comb1.
        if (Global.bButBresilienGauche)
        {
            if (Global.largeurButBresilienGauche == 100)
            {
                GameObject.Find("TogglebbGauche1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;

            }
            else if (Global.largeurButBresilienGauche == 200)
            {
                GameObject.Find("TogglebbGauche2").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
            else if (Global.largeurButBresilienGauche == 101)
            {
                GameObject.Find("TogglebbGauche11").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
            else
            {
                Text myText1 = GameObject.Find("ToggleBasketGauche1").GetComponentInChildren<Text>();

                Color color = myText1.color;
                color.a = 0.5f; // valeur entre 0 (transparent) et 1 (opaque)
                myText1.color = color;

                Text myText2 = GameObject.Find("ToggleBasketGauche2").GetComponentInChildren<Text>();
                myText2.color = color;
                if (Global.hauteurPanierBasketLateralGauche == 0)
                {
                    GameObject.Find("ToggleBasketGaucheComb0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
                else
                {
                    GameObject.Find("ToggleBasketGaucheComb1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
            }
        }
        else
        {
            GameObject.Find("TogglebbGauche0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        Debug.Log("on update l'UI");
        if (Global.bButBresilienDroite)
        {
            if (Global.largeurButBresilienDroite == 100)
            {
                GameObject.Find("TogglebbDroite1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;

            }
            else if (Global.largeurButBresilienDroite == 200)
            {
                GameObject.Find("TogglebbDroite2").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
            else if (Global.largeurButBresilienDroite == 101)
            {
                GameObject.Find("TogglebbDroite11").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
            else
            {
                Text myText1 = GameObject.Find("ToggleBasketDroite1").GetComponentInChildren<Text>();

                Color color = myText1.color;
                color.a = 0.5f; // valeur entre 0 (transparent) et 1 (opaque)
                myText1.color = color;

                Text myText2 = GameObject.Find("ToggleBasketDroite2").GetComponentInChildren<Text>();
                myText2.color = color;

                if (Global.hauteurPanierBasketLateralDroite == 0)
                {
                    GameObject.Find("ToggleBasketDroiteComb0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
                else
                {
                    GameObject.Find("ToggleBasketDroiteComb1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
            }
        }
        else
        {
            GameObject.Find("TogglebbDroite0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        // 0 selects ToggleDroit, 1 selects ToggleArrondi, and any other value selects Toggle45.
        if (Global.angleType == 0)
        {
            GameObject.Find("ToggleDroit").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.angleType == 1)
        {
            GameObject.Find("ToggleArrondi").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("Toggle45").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        // Each of the four frame heights maps 1 to its x0 toggle, 2 to its x1 toggle, and any
        // other value to its x2 toggle.
        if (Global.hauteurCadresDefaut0 == 1)
        {
            GameObject.Find("ToggleHauteurGrilles00").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.hauteurCadresDefaut0 == 2)
        {
            GameObject.Find("ToggleHauteurGrilles01").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleHauteurGrilles02").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        if (Global.hauteurCadresDefaut1 == 1)
        {
            GameObject.Find("ToggleHauteurGrilles10").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.hauteurCadresDefaut1 == 2)
        {
            GameObject.Find("ToggleHauteurGrilles11").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleHauteurGrilles12").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        if (Global.hauteurCadresDefaut2 == 1)
        {
            GameObject.Find("ToggleHauteurGrilles20").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.hauteurCadresDefaut2 == 2)
        {
            GameObject.Find("ToggleHauteurGrilles21").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleHauteurGrilles22").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        if (Global.hauteurCadresDefaut3 == 1)
        {
            GameObject.Find("ToggleHauteurGrilles30").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.hauteurCadresDefaut3 == 2)
        {
            GameObject.Find("ToggleHauteurGrilles31").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleHauteurGrilles32").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        // The lateral basket toggles are set unless this side is bresilien with width 102. For
        // example width 200 still selects a lateral toggle from the basket flag and height.
        if (!Global.bButBresilienGauche || Global.largeurButBresilienGauche != 102)
        {
            if (Global.bPanierBasketLateralGauche)
            {
                if (Global.hauteurPanierBasketLateralGauche == 0)
                {
                    GameObject.Find("ToggleBasketGauche1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
                else
                {
                    GameObject.Find("ToggleBasketGauche2").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
            }
            else
            {
                GameObject.Find("ToggleBasketGauche0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
        }
        // The two angle toggles always receive opposite values.
        GameObject.Find("ToggleAngleFronton").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = !Global.bAnglesDansPalissade;
        GameObject.Find("ToggleAnglePalissade").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = Global.bAnglesDansPalissade;

        if (!Global.bButBresilienDroite || Global.largeurButBresilienDroite != 102)
        {
            if (Global.bPanierBasketLateralDroite)
            {
                if (Global.hauteurPanierBasketLateralDroite == 0)
                {
                    GameObject.Find("ToggleBasketDroite1").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
                else
                {
                    GameObject.Find("ToggleBasketDroite2").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                }
            }
            else
            {
                GameObject.Find("ToggleBasketDroite0").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
            }
        }


        // Values 0 to 4 each select their own fill toggle. Any other value selects
        // ToggleRemplissageDefautPlastiqueGALVA.
        if (Global.typeGrille == 0)
        {
            GameObject.Find("ToggleRemplissageDefautAcier").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.typeGrille == 1)
        {
            GameObject.Find("ToggleRemplissageDefautBois").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.typeGrille == 2)
        {
            GameObject.Find("ToggleRemplissageDefautPlastique").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.typeGrille == 3)
        {
            GameObject.Find("ToggleRemplissageDefautInox").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else if (Global.typeGrille == 4)
        {
            GameObject.Find("ToggleRemplissageDefautBoisGALVA").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }
        else
        {
            GameObject.Find("ToggleRemplissageDefautPlastiqueGALVA").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
        }

        // Only 0, 2, 3, 4, 5 and 6 select a toggle. A value of 1 or anything else leaves this
        // side's height toggles unchanged. The same mapping repeats for all four sides.
        switch (Global.hauteurPareBallonDefaut0)
        {
            case 0:
                GameObject.Find("ToggleHauteurPB00").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 2:
                GameObject.Find("ToggleHauteurPB00B").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 3:
                GameObject.Find("ToggleHauteurPB01").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 4:
                GameObject.Find("ToggleHauteurPB02").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 5:
                GameObject.Find("ToggleHauteurPB03").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 6:
                GameObject.Find("ToggleHauteurPB04").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
        }
        switch (Global.hauteurPareBallonDefaut1)
        {
            case 0:
                GameObject.Find("ToggleHauteurPB10").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 2:
                GameObject.Find("ToggleHauteurPB10B").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 3:
                GameObject.Find("ToggleHauteurPB11").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 4:
                GameObject.Find("ToggleHauteurPB12").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 5:
                GameObject.Find("ToggleHauteurPB13").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 6:
                GameObject.Find("ToggleHauteurPB14").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
        }
        switch (Global.hauteurPareBallonDefaut2)
        {
            case 0:
                GameObject.Find("ToggleHauteurPB20").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 2:
                GameObject.Find("ToggleHauteurPB20B").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 3:
                GameObject.Find("ToggleHauteurPB21").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 4:
                GameObject.Find("ToggleHauteurPB22").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 5:
                GameObject.Find("ToggleHauteurPB23").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 6:
                GameObject.Find("ToggleHauteurPB24").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
        }
        switch (Global.hauteurPareBallonDefaut3)
        {
            case 0:
                GameObject.Find("ToggleHauteurPB30").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 2:
                GameObject.Find("ToggleHauteurPB30B").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 3:
                GameObject.Find("ToggleHauteurPB31").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 4:
                GameObject.Find("ToggleHauteurPB32").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 5:
                GameObject.Find("ToggleHauteurPB33").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;
            case 6:
                GameObject.Find("ToggleHauteurPB34").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = true;
                break;

        }
        // Applies only when the roof net is on, spacers are visible and all four heights are equal
        // and above 4. For example height 5 selects "ToggleFiletToit33" and height 6 selects
        // "ToggleFiletToit34", without notifying listeners.
        if (Global.bFiletToit && Global.hauteurPareBallonDefaut0 == Global.hauteurPareBallonDefaut1 && Global.hauteurPareBallonDefaut1 == Global.hauteurPareBallonDefaut2 && Global.hauteurPareBallonDefaut2 == Global.hauteurPareBallonDefaut3 && Global.bEntretoiseVisible && Global.hauteurPareBallonDefaut0 > 4)
        {
            GameObject.Find("ToggleFiletToit3" + (Global.hauteurPareBallonDefaut0 - 2).ToString()).gameObject.GetComponent<UnityEngine.UI.Toggle>().SetIsOnWithoutNotify(true);

        }
        GameObject.Find("TogglePoteauxGalva").gameObject.GetComponent<UnityEngine.UI.Toggle>().isOn = Global.bPoteauxGalva;
    }

    /// <summary>
    /// Each index is stored in scriptCouleurs first, then its object number is selected and
    /// changeCouleurAction applies the color with false. The object numbers used are 2, 1, 3, 4, 6,
    /// 5 and 7, in that order.
    /// </summary>
    private IEnumerator GetDataCouleurs2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    CouleursStructure response;
                    response = JsonUtility.FromJson<CouleursStructure>(result);
                    scriptCouleurs.indiceCouleurRaquette = response.result.raquette;
                    scriptCouleurs.selectionnerObjet(2);
                    scriptCouleurs.changeCouleurAction(response.result.raquette, false);
                    scriptCouleurs.indiceCouleurTerrain = response.result.terrain;
                    scriptCouleurs.selectionnerObjet(1);
                    scriptCouleurs.changeCouleurAction(response.result.terrain, false);
                    scriptCouleurs.indiceCouleurPoteaux = response.result.poteaux;
                    scriptCouleurs.selectionnerObjet(3);
                    scriptCouleurs.changeCouleurAction(response.result.poteaux, false);
                    scriptCouleurs.indiceCouleurGrilles = response.result.acier;
                    scriptCouleurs.selectionnerObjet(4);
                    scriptCouleurs.changeCouleurAction(response.result.acier, false);
                    // Same adjustments as saveCouleurs2025: the wood index is capped at 0, and
                    // plastic indices above 2 become 0, so a saved and reloaded project gets
                    // identical values.
                    scriptCouleurs.indiceCouleurBois = Mathf.Min(0, response.result.bois);
                    scriptCouleurs.selectionnerObjet(6);
                    scriptCouleurs.changeCouleurAction(scriptCouleurs.indiceCouleurBois, false);
                    int plast = response.result.plastique > 2 ? 0 : response.result.plastique;
                    scriptCouleurs.indiceCouleurPlastique = plast;
                    scriptCouleurs.selectionnerObjet(5);
                    scriptCouleurs.changeCouleurAction(plast, false);
                    scriptCouleurs.indiceCouleurPiste = response.result.piste;
                    scriptCouleurs.selectionnerObjet(7);
                    scriptCouleurs.changeCouleurAction(response.result.piste, false);

                    break;
            }
        }
    }

    private IEnumerator GetDataGrilles2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    GrillesStructure response;
                    response = JsonUtility.FromJson<GrillesStructure>(result);
                    // Cleared before filling, so the list holds only this project's grids. The
                    // grids are redrawn later by attendreEtLancerPerso.
                    scriptAccueil.grillesPerso.Clear();
                    int tailleResponse = response.result.Count;

                    for (int i = 0; i < tailleResponse; i++)
                    {

                        // Fixed entry order {perso, palissadeFronton, taille, niveau, indice,
                        // bPareFiletSet}, with negative perso values replaced by 0. Code reading
                        // grillesPerso relies on these positions.
                        int[] arrEntry = new[] { response.result[i].perso > 0 ? response.result[i].perso : 0, response.result[i].palissadeFronton, response.result[i].taille, response.result[i].niveau, response.result[i].indice, response.result[i].bPareFiletSet ? 1 :0 };
                        scriptAccueil.grillesPerso.Add(arrEntry);

                    }
                    break;
            }
        }
    }

    private IEnumerator GetDataPoteaux2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    PoteauxStructure response;
                    response = JsonUtility.FromJson<PoteauxStructure>(result);
                    scriptAccueil.poteauxPerso.Clear();
                    int tailleResponse = response.result.Count;

                    for (int i = 0; i < tailleResponse; i++)
                    {

                        // Fixed entry order {bDouble, indice, palissadeFronton, bPareBallon}. This
                        // differs from the grid layout, and taille is not included.
                        int[] arrEntry = new[] { response.result[i].bDouble ? 1 : 0, response.result[i].indice, response.result[i].palissadeFronton, response.result[i].bPareBallon ? 1 : 0};
                        scriptAccueil.poteauxPerso.Add(arrEntry);
                    }
                    break;
            }
        }
    }

    private IEnumerator GetDataAccessoires2025(string urlEnvoyee)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(urlEnvoyee))
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    string result = webRequest.downloadHandler.text;
                    AccessoiresStructure response;
                    response = JsonUtility.FromJson<AccessoiresStructure>(result);
                    scriptAccueil.accessoiresCharges.Clear();
                    int tailleResponse = response.result.Count;

                    for (int i = 0; i < tailleResponse; i++)
                    {

                        // Each entry is three strings {name, position, palissade}, with the
                        // numbers converted to text.
                        string[] arrEntry = new[] { response.result[i].name, response.result[i].position.ToString(), response.result[i].palissade.ToString() };
                        scriptAccueil.accessoiresCharges.Add(arrEntry);
                    }
                    // Only a successful accessories response starts the two timed redraw stages.
                    // The grids and posts are redrawn from whatever the scriptAccueil lists hold
                    // when the second stage runs.
                    StartCoroutine(attendreEtLancer());
                    break;
            }
        }
    }

    /// <summary>
    /// First stage, one second after the accessories load. Global.bRechargeUI stays true while the
    /// palissade accessories are redrawn, and the second stage then clears it.
    /// </summary>
    private IEnumerator attendreEtLancer()
    {
        yield return new WaitForSeconds(1);
        scrollWait.size = 0.8f;
        Global.bRechargeUI = true;
        scriptAccueil.rafficherAccessoiresPalissade();
        StartCoroutine(attendreEtLancerPerso());
    }

    /// <summary>
    /// Second stage, one more second later. It completes the progress bar, clears
    /// Global.bRechargeUI, and redraws the customised grids and then the posts.
    /// </summary>
    private IEnumerator attendreEtLancerPerso()
    {
        yield return new WaitForSeconds(1);
        scrollWait.size = 1;
        Global.bRechargeUI = false;
        scriptAccueil.rafficherGrillesPerso();
        scriptAccueil.rafficherPoteauxPerso();
    }

    /// <summary>
    /// 0 writes "- Code " plus codeProjet to the cartouche, puts the numeric id_projet in the
    /// header, then appends today's date through case 2. 1 writes the name/city/postal-code line. 2
    /// appends " du " and today's date in dd/MM/yyyy, and each call appends again.
    /// </summary>
    public void majUI(int laquelle)
    {
        if (laquelle == 0)
        {
            string numeroCode = accueil.id_projet.ToString();
            GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text = "- Code " + codeProjet;
            GameObject.Find("CartoucheCodeProjetHeader").GetComponent<Text>().text = numeroCode;
            majUI(2);
        }

        if (laquelle == 1)
        {
            // Null parts are skipped. For example a name "X", a null city and postal code "12345"
            // give "X - 12345". A null postal code leaves a trailing " - ".
            string villeCP = "";
            if (accueil.nomU != null)
            {
                villeCP = villeCP + accueil.nomU + " - ";
            }
            if (accueil.ville != null)
            {
                villeCP = villeCP + accueil.ville + " - ";
            }
            if (accueil.CodePostal != null)
            {
                villeCP = villeCP + accueil.CodePostal;
            }
            GameObject.Find("CartoucheVilleCP").GetComponent<Text>().text = "- " + villeCP;
            GameObject.Find("HeaderCPVille").GetComponent<Text>().text = villeCP;
        }

        if (laquelle == 2)
        {
            System.DateTime myTime = System.DateTime.Now;
            string TodayINFrench = myTime.ToString("dd/MM/yyyy");
            GameObject.Find("CartoucheCodeProjet").GetComponent<Text>().text+= " du " + TodayINFrench;
        } 
    }

    public void sendEmail()
    {
        // The check reads the email field, which majEmail fills, while the payload takes the
        // address from inputScreenEmail.text. Both must hold the same text. An empty value or one
        // without "@" shows the error panel and sends nothing.
        if (email != "" && email.Contains("@"))
        {
            string urlEnvoyee = url2025 + "send-image-email";

            string jsonAEnvoyer = JsonUtility.ToJson(new SendEmailStructure
            {
                email = inputScreenEmail.text,
                imgURL = lastScreenshotURL,
                Ville = accueil.ville,
                nom = accueil.nomU,
                bSociete = accueil.bSociete
            });

            Debug.Log(jsonAEnvoyer);
            byte[] bodyRaw = System.Text.Encoding.UTF8.GetBytes(jsonAEnvoyer);
            paneauMercidePatienter.SetActive(true);
            StartCoroutine(PostDataEmail2025(urlEnvoyee, bodyRaw));
        }
        else
        {
            panelMailERROR.SetActive(true);
        }
    }

    /// <summary>
    /// The wait panel is hidden once the request completes, whatever the outcome. The OK panel
    /// appears only for status "OK" with a result that does not contain "ERROR". Every other
    /// outcome shows the error panel.
    /// </summary>
    private IEnumerator PostDataEmail2025(string urlEnvoyee, byte[] bodyRaw = null)
    {
        UnityWebRequest webRequest;

        if (bodyRaw != null)
        {
            webRequest = new UnityWebRequest(urlEnvoyee, "POST");
            webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            webRequest.downloadHandler = new DownloadHandlerBuffer();
            webRequest.SetRequestHeader("Content-Type", "application/json");
        }
        else
        {
            webRequest = UnityWebRequest.Post(urlEnvoyee, form);
        }
        Debug.Log(urlEnvoyee);
        using (webRequest)
        {
            webRequest.SetRequestHeader("Authorization", "Bearer " + bearerToken);
            yield return webRequest.SendWebRequest();
            Debug.Log(urlEnvoyee);
            paneauMercidePatienter.SetActive(false);
            switch (webRequest.result)
            {
                case UnityWebRequest.Result.ConnectionError:
                case UnityWebRequest.Result.DataProcessingError:
                    Debug.LogError(": Error: " + webRequest.error);
                    panelMailERROR.SetActive(true);
                    texteVersion.text = "Une erreur de connexion est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.ProtocolError:
                    Debug.LogError(": HTTP Error: " + webRequest.error);
                    panelMailERROR.SetActive(true);
                    texteVersion.text = "Une erreur réseau est survenue. Veuillez reessayer plus tard.";
                    break;
                case UnityWebRequest.Result.Success:
                    Debug.Log(":\nReceived: " + webRequest.downloadHandler.text);
                    BasicPostStructure result = JsonUtility.FromJson<BasicPostStructure>(webRequest.downloadHandler.text);
                    if (result.status != "OK")
                    {
                        panelMailERROR.SetActive(true);
                        Debug.Log(":\nReceived: status not OK");
                    }
                    else
                    {
                        if (result.result != null)
                        {
                            if (result.result.Contains("ERROR"))
                            {
                                panelMailERROR.SetActive(true);
                            }
                            else
                            {
                                panelMailOK.SetActive(true);
                            }
                        }
                        else
                        {
                            panelMailERROR.SetActive(true);
                            Debug.Log("erreur envoi email");
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Stores the address that sendEmail checks before sending.
    /// </summary>
    public void majEmail(string emailInput)
    {
        email = emailInput;
    }
}
