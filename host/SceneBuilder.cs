// Stands in for the Unity player loading the main scene: builds it in code, with blank placeholders for art.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// One named Material per role, created by Materiaux. The scene builders and Cablage use them, and
/// Prefabs.Register copies the ones its prefabs need.
/// </summary>
public class MateriauxScene
{
    public Material poteaux, entretoises, entretoisesCacheVis, grilles, grillesHautBut, inox, piste, terrain, raquette, pf, bois, plastique,
        dore, vert, orange, rouge, filet, lignes;
}

/// <summary>
/// Builds the whole scene as named GameObjects and keeps every part it wires later in static
/// fields. Button and toggle listeners are lambdas that read these static fields when the event
/// fires, not when the listener is built, so a later Build leaves them pointing at the newest
/// objects.
/// </summary>
public static class SceneBuilder
{
    /// <summary>
    /// Read once from the environment. An unset or empty variable falls back to the built-in
    /// default.
    /// </summary>
    public static string ApiUrl = Env("API_URL", "http://127.0.0.1:5080/api/");
    public static string UploadUrl = Env("UPLOAD_URL", "http://127.0.0.1:5080/upload");
    /// <summary>
    /// No fallback: null when the variable is unset, and ApplySettings copies it as is.
    /// </summary>
    public static string DeepLinkKey = Environment.GetEnvironmentVariable("DEEPLINK_KEY");

    /// <summary>
    /// Filled by Scripts and Alertes, then read by later builders, by listener lambdas and by
    /// Cablage. Each Build replaces them.
    /// </summary>
    static MateriauxScene m;
    static Global g;
    static accueil acc;
    static savePHP php;
    static majUIcouleurs coul;
    static importTexture imp;
    static screenshot scr;
    static takeScreenshot ts;
    static piste pst;
    static SecurePayload pay;
    static activeBoutons ab;
    static supprimeAccessoire suppr;
    static palissade palHaut, palBas;
    static fronton frG, frD;
    static GameObject panelAlertes;

    /// <summary>
    /// Treats an empty variable the same as a missing one.
    /// </summary>
    static string Env(string nom, string defaut)
    {
        string v = Environment.GetEnvironmentVariable(nom);
        return string.IsNullOrEmpty(v) ? defaut : v;
    }

    /// <summary>
    /// Engine.SceneLoader becomes a delegate that ignores its argument and calls Load again, so any
    /// load through it rebuilds this same scene. Building and settings happen between BeginLoad and
    /// EndLoad.
    /// </summary>
    public static void Load()
    {
        Engine.SceneLoader = i => Load();
        Engine.BeginLoad();
        Build();
        ApplySettings();
        Engine.EndLoad();
    }

    /// <summary>
    /// Must run after Build, since php, ts and pay are created there. Trimming '/' makes an upload
    /// setting that ends with a slash give the same two values as one without it.
    /// </summary>
    public static void ApplySettings()
    {
        php.url2025 = ApiUrl;
        ts.screenShotURL = UploadUrl.TrimEnd('/');
        ts.projectScreenShotURL = UploadUrl.TrimEnd('/') + "/project";
        pay.cle = DeepLinkKey;
    }

    /// <summary>
    /// The order is required. Scripts creates the components that Footer's drag icons and the
    /// listeners use, the builders fill the fields that Cablage reads, and prefabs come last
    /// because they need m.
    /// </summary>
    public static void Build()
    {
        Materiaux();
        Scripts();
        Monde();
        Accueil();
        Header();
        Footer();
        Panneaux();
        Alertes();
        Divers();
        Cablage();
        Prefabs.Register(m);
    }

    /// <summary>
    /// Each material is created by name only. The names are the ones Show prints as material=.
    /// </summary>
    static void Materiaux()
    {
        m = new MateriauxScene
        {
            poteaux = Mat("MatPoteaux"), entretoises = Mat("MatEntretoises"), entretoisesCacheVis = Mat("MatEntretoisesCacheVis"),
            grilles = Mat("MatGrilles"), grillesHautBut = Mat("MatGrillesHautBut"), inox = Mat("MatInox"), piste = Mat("MatPiste"),
            terrain = Mat("MatTerrain"), raquette = Mat("MatRaquette"), pf = Mat("MatPF"), bois = Mat("MatBois"),
            plastique = Mat("MatPlastique"), dore = Mat("MatDore"), vert = Mat("MatVert"), orange = Mat("MatOrange"),
            rouge = Mat("MatRouge"), filet = Mat("MatFilet"), lignes = Mat("MatLignes")
        };
    }

    /// <summary>
    /// One GameObject per script. The two palissade and two fronton objects are placed on the named
    /// layers through Ligne.
    /// </summary>
    static void Scripts()
    {
        g = Go("Global").AddComponent<Global>();
        acc = Go("accueil").AddComponent<accueil>();
        php = Go("savePHP").AddComponent<savePHP>();
        coul = Go("majUIcouleurs").AddComponent<majUIcouleurs>();
        imp = Go("importTexture").AddComponent<importTexture>();
        scr = Go("screenshot").AddComponent<screenshot>();
        pst = Go("piste").AddComponent<piste>();
        pay = Go("SecurePayload").AddComponent<SecurePayload>();
        ab = Go("activeBoutons").AddComponent<activeBoutons>();
        palHaut = Ligne("PalissadeHaut", "Palissades").AddComponent<palissade>();
        palBas = Ligne("palissadeBas", "Palissades").AddComponent<palissade>();
        frG = Ligne("FrontonGauche", "Frontons").AddComponent<fronton>();
        frD = Ligne("FrontonDroite", "Frontons").AddComponent<fronton>();
    }

    /// <summary>
    /// The layer is looked up from its name with LayerMask.NameToLayer.
    /// </summary>
    static GameObject Ligne(string nom, string layer)
    {
        GameObject go = Go(nom);
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    /// <summary>
    /// World objects kept for the wiring of the frontons, piste and palissades in Cablage.
    /// </summary>
    static GameObject cameraMain, cibleCamera, terrain0, cercle, filetVolley, plateforme, pisteAthle, remplissagePiste;
    static GameObject capteurs1m, capteurs2m, capteurs3m, capteursAssis, capteursPoubelle, capteursCoffre;
    /// <summary>
    /// Six fronton sensor containers. Slots 0 to 2 are left and 3 to 5 are right, each side in the
    /// order Poubelle, Velo, CoffrePalissade, matching the i * 3 + k indexing in Cablage.
    /// </summary>
    static GameObject[] capteursFronton = new GameObject[6];
    static Camera camScreenshot, camVille, camVillage, camCampagne;

    /// <summary>
    /// The main camera is tagged MainCamera, set to a 45 degree field of view, placed at (0, 15,
    /// -30) and given the orbit and screenshot scripts, the latter kept in ts. The screenshot
    /// camera starts disabled and the three photo cameras start inactive.
    /// </summary>
    static void Monde()
    {
        cameraMain = Go("MainCamera");
        cameraMain.tag = "MainCamera";
        Camera cam = cameraMain.AddComponent<Camera>();
        cam.backgroundColor = new Color(0.451f, 0.686f, 0.835f);
        cam.fieldOfView = 45;
        cameraMain.transform.position = new Vector3(0, 15, -30);
        cameraMain.AddComponent<UltimateOrbitCamera>();
        ts = cameraMain.AddComponent<takeScreenshot>();
        camScreenshot = Go("CameraScreenshot").AddComponent<Camera>();
        camScreenshot.enabled = false;
        camVille = Go("CamVille", null, false).AddComponent<Camera>();
        camVillage = Go("CamVillage", null, false).AddComponent<Camera>();
        camCampagne = Go("CamCampagne", null, false).AddComponent<Camera>();
        cibleCamera = Go("CibleCamera");
        Go("EventSystem").AddComponent<EventSystem>();

        terrain0 = Go("Terrain0");
        string[] pieces = { "bandeAngle0", "terrain", "bandeAngle2", "filetToit", "filetAngle4", "filetAngle5", "filetCote6", "filetCote7",
            "filetCote8", "filetCote9", "raquette", "lignes" };
        for (int i = 0; i < pieces.Length; i++)
        {
            // Pieces 3 to 9 use the net material, 10 the raquette, 11 the lines, and the rest the
            // terrain. Only pieces 0 to 2 and 10 to 11 start active, so all seven net pieces start
            // hidden.
            Material mat = i >= 3 && i <= 9 ? m.filet : i == 10 ? m.raquette : i == 11 ? m.lignes : m.terrain;
            Mesh(Go(pieces[i], terrain0, i < 3 || i > 9), mat);
        }
        cercle = Go("cercleCentreTerrain");
        Mesh(Go("cercles0", cercle), m.lignes);
        Mesh(Go("cercles1", cercle, false), m.lignes);
        Mesh(Go("ligneCentre", cercle), m.lignes);
        GameObject support = Go("SupportFiletVolley");
        // The volley net is a child of a support stretched 15 times along z, so it inherits that
        // scale.
        support.transform.localScale = new Vector3(1, 1, 15);
        filetVolley = Go("FiletVolley", support);
        Mesh(filetVolley, m.filet);
        plateforme = Go("Plateforme");
        Mesh(plateforme, m.pf);
        // The athletics track and its fill start inactive.
        pisteAthle = Go("PisteAthle", null, false);
        Mesh(pisteAthle, m.piste);
        remplissagePiste = Go("RemplissagePiste", null, false);
        Mesh(remplissagePiste, m.piste);

        // Each container gets two children. For the 1 m, 2 m and 3 m ones the "Bas" child is index
        // 0, while for the others the "Haut" child comes first.
        GameObject conteneur = Go("ConteneurCapteurs");
        capteurs1m = Capteurs(conteneur, "ConteneurCapteurs1m", "Capteurs1mBas", "Capteurs1mHaut");
        capteurs2m = Capteurs(conteneur, "ConteneurCapteurs2m", "Capteurs2mBas", "Capteurs2mHaut");
        capteurs3m = Capteurs(conteneur, "ConteneurCapteurs3m", "Capteurs3mBas", "Capteurs3mHaut");
        capteursAssis = Capteurs(conteneur, "ConteneurCapteursAssisDebout", "CapteursAssisDeboutHaut", "CapteursAssisDeboutBas");
        capteursPoubelle = Capteurs(conteneur, "ConteneurCapteursPoubelle", "CapteursPoubelleHaut", "CapteursPoubelleBas");
        capteursCoffre = Capteurs(conteneur, "ConteneurCapteursCoffre", "CapteursCoffreHaut", "CapteursCoffreBas");
        string[] fr = { "ConteneurCapteursPoubelle", "ConteneurCapteursVelo", "ConteneurCapteursCoffrePalissade" };
        for (int i = 0; i < 6; i++)
        {
            // i % 3 picks the base name and i < 3 picks the side. Example: i = 4 gives
            // "ConteneurCapteursVeloDroite".
            capteursFronton[i] = Go(fr[i % 3] + (i < 3 ? "Gauche" : "Droite"), conteneur);
        }
    }

    static GameObject Capteurs(GameObject parent, string nom, string enfant0, string enfant1)
    {
        GameObject go = Go(nom, parent);
        Go(enfant0, go);
        Go(enfant1, go);
        return go;
    }

    static GameObject panneauAccueil, panneauInfos, panneauSMS, panneauOuvrir, panneauRappel;
    static Text texteVersion;
    static Toggle toggleBNouveau;
    static InputField inputNom, inputTelInter, inputTel, inputCP, inputVille, inputCodeSecret, rappelTelInter, rappelTel, rappelCP;
    static GameObject boutonValiderInfos, btnRenvoiCode;

    /// <summary>
    /// Only PanneauAccueil starts active; the info, SMS, open and reminder panels start inactive.
    /// Input handlers are on onEndEdit, which the "type" command fires, and the phone inputs also
    /// have an onValueChanged handler.
    /// </summary>
    static void Accueil()
    {
        GameObject canvas = CanvasGo("CanvasAccueil");
        panneauAccueil = Go("PanneauAccueil", canvas);
        texteVersion = Txt(canvas, "TexteVersion", "");
        toggleBNouveau = Tog(panneauAccueil, "ToggleBNouveau", true);
        Btn(panneauAccueil, "BoutonNouveauProjet", () => acc.nouveauProjet());
        Btn(panneauAccueil, "BoutonOuvrirProjet", () => acc.ouvrirProjet());

        panneauInfos = Go("PanneauInfos", canvas, false);
        inputNom = Inp(panneauInfos, "InputNom", "");
        inputNom.onEndEdit.AddListener(s => acc.entrerNom(s));
        // The two international phone inputs start with the text "33".
        inputTelInter = Inp(panneauInfos, "InputTelephoneInternational", "33");
        inputTelInter.onEndEdit.AddListener(s => acc.testerInternationalTel(s));
        inputTel = Inp(panneauInfos, "InputTelephone", "");
        inputTel.onValueChanged.AddListener(s => acc.tester1ercaracInit(s));
        inputTel.onEndEdit.AddListener(s => acc.testerPhone(s));
        inputCP = Inp(panneauInfos, "InputCP", "");
        inputCP.onEndEdit.AddListener(s => acc.testerCP(s));
        inputVille = Inp(panneauInfos, "InputVille", "");
        inputVille.onEndEdit.AddListener(s => acc.entrerVille(s));
        Tog(panneauInfos, "ToggleSociete", true).onValueChanged.AddListener(b => acc.toggleSociete(b));
        boutonValiderInfos = Btn(panneauInfos, "BoutonValiderInfos", () => php.saveProject()).gameObject;
        // Starts non-interactable, so a click on it is refused until something makes it
        // interactable again.
        boutonValiderInfos.GetComponent<Button>().interactable = false;

        panneauSMS = Go("PanneauSMS", canvas, false);
        // Its display child is named TextCode instead of Text, and the field is not kept, so it is
        // reached only by its path.
        Inp(panneauSMS, "InputCodeSMS", "", "TextCode");
        Btn(panneauSMS, "BoutonValiderCode", () => php.testCode2025(true));
        btnRenvoiCode = Btn(panneauSMS, "BoutonRenvoiCode", () => php.renvoiCodeProject()).gameObject;

        panneauOuvrir = Go("PanneauOuvrir", canvas, false);
        inputCodeSecret = Inp(panneauOuvrir, "InputCodeSecret", "", "TextCode");
        Btn(panneauOuvrir, "BoutonOuvrir", () => php.testCode2025(false));
        Btn(panneauOuvrir, "BoutonOubliCode", () => acc.oubliCode());

        panneauRappel = Go("PanneauRappel", canvas, false);
        rappelTelInter = Inp(panneauRappel, "InputRappelTelephoneInternational", "33");
        rappelTelInter.onEndEdit.AddListener(s => acc.testerInternationalRappel(s));
        rappelTel = Inp(panneauRappel, "InputRappelTel", "");
        rappelTel.onValueChanged.AddListener(s => acc.tester1ercaracRappel(s));
        rappelTel.onEndEdit.AddListener(s => acc.testerPhone(s));
        rappelCP = Inp(panneauRappel, "InputRappelCP", "");
        rappelCP.onEndEdit.AddListener(s => acc.testerCP(s));
        Btn(panneauRappel, "BoutonEnvoyerRappel", () => php.recoverCode2025());
    }

    static GameObject canvaHeader, boutonsHeader, infosHeader, deroulantsHeader, toggleDimensions, toggleMasquages, masqueVideoAide, boutonFull, boutonScreen;
    static Button btnSauvegarder;
    static Dropdown dropVariantes;
    static CanvasGroup cartouche;
    static Canvas canvasCartouche;

    /// <summary>
    /// The header button row, info block, menus and both header toggles start inactive. Each of the
    /// two menus gets an Animation, a CanvasGroup that blocks no raycasts and OpenCloseMenus, plus
    /// a toggle placed on DeroulantsHeader that drives it.
    /// </summary>
    static void Header()
    {
        canvaHeader = CanvasGo("CanvasHeader");
        GameObject textes = Go("TextesHeader", canvaHeader);
        Txt(textes, "CartoucheCodeProjetHeader", "");
        Txt(textes, "HeaderCPVille", "");
        boutonsHeader = Go("BoutonsHeader", canvaHeader, false);
        btnSauvegarder = Btn(boutonsHeader, "BoutonSauvegarder", () => php.sauvegardeProjet());
        // The save-and-quit switch is set on g before the save starts.
        Btn(boutonsHeader, "BoutonSauvegarderQuitter", () => { g.switchSaveAndQuit(); php.sauvegardeProjet(); });
        Btn(boutonsHeader, "BoutonNouvelleVariante", () => php.creerVarianteProjet2025());
        Btn(boutonsHeader, "BoutonMiniature", () => ts.SaveProjectScreenShot());
        boutonScreen = Btn(boutonsHeader, "BoutonScreenshot", () => scr.takeScreenshot()).gameObject;
        boutonFull = Btn(boutonsHeader, "BoutonPleinEcran", () => g.swithGlobal()).gameObject;
        Btn(boutonsHeader, "BoutonQuitter", () => g.QuitterAppli());
        Btn(boutonsHeader, "BoutonRestart", () => g.restartGame());
        Btn(boutonsHeader, "BoutonAideVideo", () => g.lancerAideVideo());
        masqueVideoAide = Go("MasqueVideoAide", boutonsHeader);
        infosHeader = Go("InfosHeader", canvaHeader, false);
        Txt(infosHeader, "TexteInfosHeader", "");
        deroulantsHeader = Go("DeroulantsHeader", canvaHeader, false);
        GameObject drop = Go("DropVariantes", deroulantsHeader, false);
        dropVariantes = drop.AddComponent<Dropdown>();
        // The dropdown's caption is a child Text named Label.
        dropVariantes.captionText = Txt(drop, "Label", "");
        foreach (string menu in new[] { "Fichier", "Affichage" })
        {
            GameObject go = Go("MenuDeroulant" + menu, deroulantsHeader);
            go.AddComponent<Animation>();
            go.AddComponent<CanvasGroup>().blocksRaycasts = false;
            OpenCloseMenus ocm = go.AddComponent<OpenCloseMenus>();
            // Each foreach pass declares a new ocm, so each menu toggle drives its own menu.
            Tog(deroulantsHeader, "ToggleMenu" + menu, false).onValueChanged.AddListener(b => ocm.lancerAnim(b));
        }
        toggleDimensions = Go("ToggleDimensions", canvaHeader, false);
        // Made on the object itself rather than on a child, so the path "ToggleDimensions" reaches
        // the Toggle directly.
        Toggle tDim = FaireToggle(toggleDimensions, "Afficher les dimensions", false);
        tDim.onValueChanged.AddListener(b => g.afficheDimensionsInfo(b));
        toggleMasquages = Go("ToggleMasquages", canvaHeader, false);
        toggleMasquages.AddComponent<CanvasGroup>();
        Tog(toggleMasquages, "ToggleAfficherPalissadesSeules", false).onValueChanged.AddListener(b => g.afficherFrontonsSeuls(b));
        Tog(toggleMasquages, "ToggleAfficherFrontonsSeuls", false).onValueChanged.AddListener(b => g.afficherButsSeuls(b));

        GameObject cart = CanvasGo("CanvasCartouche");
        canvasCartouche = cart.GetComponent<Canvas>();
        // The cartouche canvas starts at alpha 0, so it is hidden, non-interactable and blocks no
        // raycasts.
        cartouche = Groupe(cart, 0);
        foreach (string nom in new[] { "CartoucheCodeProjet", "CartoucheVilleCP", "CartoucheLongueurTerrain", "CartoucheLargeurTerrain",
            "CartoucheLongueurPF", "CartoucheLargeurPF" })
        {
            Txt(cart, nom, "");
        }
    }

    static GameObject canvaFooter, dragPortail3mDroite;
    static CanvasGroup footerGroupe;

    /// <summary>
    /// The footer group starts fully visible. The settings panel has six toggles that all drive the
    /// same notifierAnimPanneaux through different methods, each passing the toggle's new value.
    /// </summary>
    static void Footer()
    {
        canvaFooter = CanvasGo("CanvasFooter");
        footerGroupe = Groupe(canvaFooter, 1);
        foreach (string nom in new[] { "BoutonMenuEtape2", "BoutonMenuEtape3" })
        {
            GameObject go = Go(nom, canvaFooter);
            go.AddComponent<Image>();
            go.AddComponent<ChangeSpriteMenu>();
        }
        GameObject reglages = Go("PanelReglages", canvaFooter);
        reglages.AddComponent<EMSimpleMotion>();
        notifierAnimPanneaux n = reglages.AddComponent<notifierAnimPanneaux>();
        Tog(reglages, "ToggleReglages", false).onValueChanged.AddListener(b => n.lancerAnim(b));
        Tog(reglages, "ToggleReglagesAutres", false).onValueChanged.AddListener(b => n.lancerAnimAutres(b));
        Tog(reglages, "ToggleReglagesOff", false).onValueChanged.AddListener(b => n.lancerAnimOff(b));
        Tog(reglages, "ToggleMasquerEtape2", false).onValueChanged.AddListener(b => n.masquerEtape2(b));
        Tog(reglages, "ToggleReglagesOff2", false).onValueChanged.AddListener(b => n.lancerAnimOff2(b));
        Tog(reglages, "ToggleReglages3", false).onValueChanged.AddListener(b => n.lancerAnim3(b));

        GameObject acces = Go("PanneauAccessoires", canvaFooter);
        ToggleGroup tailles = Grp(acces, "GroupeTailleAccessoire");
        for (int i = 1; i <= 3; i++)
        {
            // t copies i so each lambda keeps its own size from 1 to 3; size 2 starts on. The
            // listener ignores b, so it also runs when its toggle is switched off.
            int t = i;
            Tog(tailles.gameObject, "ToggleTailleAccessoire" + i, i == 2, tailles).onValueChanged.AddListener(b => g.changeTailleAccessoireInter(t));
        }
        Drag(acces, "DragInsertAccessoirePMR", "accessoirePMR2m");
        Drag(acces, "DragInsertAccessoirePMR2", "accessoirePMR22m");
        Drag(acces, "DragInsertAccessoirePortail", "accessoirePortail2m");
        // The right-hand portal icon is kept and handed to g in Cablage.
        dragPortail3mDroite = Drag(acces, "DragInsertAccessoirePortailDroite", "accessoirePortailDroite2m");
        foreach (string nom in new[] { "Poubelle", "Poubelle2026", "Poubelle2026Jaune", "Poubelle2026Verte", "Banc", "Banc2017", "AppuiVelo",
            "RackVelo", "Coffre" })
        {
            Drag(acces, "DragInsertAccessoire" + nom, "accessoire" + nom);
        }
        Tog(acces, "ToggleAccessoiresEffacables", false).onValueChanged.AddListener(b => g.switchBAccessoiresEffacables(b));
    }

    /// <summary>
    /// Each icon carries an Image, a CanvasGroup and scriptDragAccessoire, holding the prefab name
    /// registered by Prefabs and all four line scripts. This is why Scripts must run before Footer.
    /// </summary>
    static GameObject Drag(GameObject parent, string nom, string accessoire)
    {
        GameObject go = Go(nom, parent);
        go.AddComponent<Image>();
        go.AddComponent<CanvasGroup>();
        scriptDragAccessoire d = go.AddComponent<scriptDragAccessoire>();
        d.nomAccessoire = accessoire;
        d.palissadeHaut = palHaut;
        d.palissadeBas = palBas;
        d.frontonGauche = frG;
        d.frontonDroite = frD;
        return go;
    }

    static GameObject canvaPanneaux, cadenas, bloqueInputPlatines, panneauToggleCouleurs, imageRappel, texteImporter, texteEffacer;
    static CanvasGroup panneauxGroupe, groupeDim, photosChoix;
    static Text textePF, texteLongueurPF, texteLargeurPF, texteLongueurPFm, texteLargeurPFm, texteQuartOuDemi, texteCouleur;
    static InputField inputLongueurPF, inputLargeurPF, inputNbCouloirs;
    static Toggle toggleDemi, toggleQuart, togglePlatine, toggleObjetTerrain, toggleObjetPoteaux;
    static Toggle[] bbGauche0 = new Toggle[2], basket0 = new Toggle[2], basket1 = new Toggle[2], basket2 = new Toggle[2];
    static Slider sliderHauteur, sliderFocale;
    static EMOpenCloseMotion panneauSliders;
    static Image imageFond;
    static Sprite pixelBleu;

    /// <summary>
    /// The panels canvas starts visible and the dimension panel hidden. The ten menu toggles sit
    /// under the footer canvas, and each one calls notifierAnimPanneaux.ouvrirPanneauNN on its own
    /// panel's component.
    /// </summary>
    static void Panneaux()
    {
        canvaPanneaux = CanvasGo("CanvasPanneaux");
        panneauxGroupe = Groupe(canvaPanneaux, 1);
        cadenas = Go("CadenasMasqueFonction", canvaPanneaux);
        GameObject dims = Go("PanneauDimensions", canvaPanneaux);
        groupeDim = Groupe(dims, 0);
        Txt(dims, "ValueLongueur", "30 m");
        Txt(dims, "ValueLargeur", "15 m");
        Txt(dims, "ValueLongueurPF", "32 m");
        Txt(dims, "ValueLargeurPF", "17 m");
        GameObject menu = Go("MenuPanneaux", canvaFooter);
        foreach (string num in new[] { "11", "12", "13", "21", "31", "33", "41", "51", "61", "71" })
        {
            GameObject p = Go("PanelE" + num, canvaPanneaux);
            p.AddComponent<EMSimpleMotion>();
            notifierAnimPanneaux n = p.AddComponent<notifierAnimPanneaux>();
            // The method is looked up by name once, at build time. Invoke wraps any exception it
            // throws in TargetInvocationException, which Commands unwraps when reporting.
            var methode = typeof(notifierAnimPanneaux).GetMethod("ouvrirPanneau" + num);
            Tog(menu, "ToggleOuvrirPanneau" + num, false).onValueChanged.AddListener(b => methode.Invoke(n, new object[] { b }));
        }
        // This Find looks only at direct children of CanvasPanneaux, by exact name. Panels E33 and
        // E71 are filled here too, except E33, which keeps only its motion components.
        PanneauTerrain(Find(canvaPanneaux, "PanelE11"));
        PanneauOptions(Find(canvaPanneaux, "PanelE12"));
        PanneauHauteurs(Find(canvaPanneaux, "PanelE13"));
        PanneauButs(Find(canvaPanneaux, "PanelE21"));
        PanneauGrille(Find(canvaPanneaux, "PanelE31"));
        PanneauPoteau(Find(canvaPanneaux, "PanelE41"));
        PanneauCouleurs(Find(canvaPanneaux, "PanelE51"));
        PanneauPhoto(Find(canvaPanneaux, "PanelE61"));
        PanneauDivers(Find(canvaPanneaux, "PanelE71"));
    }

    /// <summary>
    /// Start values are given as text. The plateforme inputs and the lane count start
    /// non-interactable.
    /// </summary>
    static void PanneauTerrain(GameObject p)
    {
        Inp(p, "inputlLongueurTerrain", "30").onEndEdit.AddListener(s => pst.entrerLongueurTerrain(s));
        Inp(p, "inputlLargeurTerrain", "15").onEndEdit.AddListener(s => pst.entrerLargeurTerrain(s));
        // The two listeners run in the order they were added: pst.switchPFLibre first, then
        // ab.switchActivePF.
        Toggle figee = Tog(p, "TogglePFFigee", true);
        figee.onValueChanged.AddListener(b => pst.switchPFLibre(b));
        figee.onValueChanged.AddListener(b => ab.switchActivePF(b));
        // One half-transparent grey is shared by the five plateforme labels through textePF.color.
        textePF = Txt(p, "TextePF", "Plateforme", new Color(200f / 255f, 200f / 255f, 200f / 255f, 0.5f));
        texteLongueurPF = Txt(p, "TexteLongueurPF", "Longueur", textePF.color);
        texteLargeurPF = Txt(p, "TexteLargeurPF", "Largeur", textePF.color);
        texteLongueurPFm = Txt(p, "TexteLongueurPFm", "m", textePF.color);
        texteLargeurPFm = Txt(p, "TexteLargeurPFm", "m", textePF.color);
        inputLongueurPF = Inp(p, "inputlLongueurPF", "32");
        inputLongueurPF.onEndEdit.AddListener(s => pst.entrerLongueurPF(s));
        inputLongueurPF.interactable = false;
        inputLargeurPF = Inp(p, "inputlLargeurPF", "17");
        inputLargeurPF.onEndEdit.AddListener(s => pst.entrerLargeurPF(s));
        inputLargeurPF.interactable = false;
        texteQuartOuDemi = Txt(p, "TexteQuartOuDemi", "Virages");
        ToggleGroup cercle = Grp(p, "GroupeQuartOuDemi");
        toggleDemi = Tog(cercle.gameObject, "Toggle12cercle", true, cercle);
        toggleQuart = Tog(cercle.gameObject, "Toggle14cercle", false, cercle);
        toggleQuart.onValueChanged.AddListener(b => pst.switchQuartOuDemi(b));
        Tog(p, "TogglePisteAthlé", false).onValueChanged.AddListener(b => pst.switchPisteAthle(b));
        inputNbCouloirs = Inp(p, "inputNbCouloirs", "0");
        inputNbCouloirs.onEndEdit.AddListener(s => pst.entrerNbCouloirs(s));
        inputNbCouloirs.interactable = false;
        ToggleGroup couloirs = Grp(p, "GroupeLargeurCouloirs");
        foreach (int largeur in new[] { 70, 80, 90, 100 })
        {
            // The foreach variable is new on each pass, so each toggle passes its own width. 100
            // cm starts on.
            Tog(couloirs.gameObject, "Toggle" + largeur + "cm", largeur == 100, couloirs).onValueChanged.AddListener(b => pst.changeLargeurCouloirs(largeur));
        }
        Inp(p, "inputSecuriteInt", "1").onEndEdit.AddListener(s => pst.entrerSecuriteInt(s));
        Inp(p, "inputSecuriteExt", "1").onEndEdit.AddListener(s => pst.entrerSecuriteExt(s));
        Tog(p, "ToggleRemplissagePiste", false).onValueChanged.AddListener(b => pst.switchRemplirPiste(b));
    }

    /// <summary>
    /// Each start state is read from the Global statics at build time, so the toggles start out
    /// matching them.
    /// </summary>
    static void PanneauOptions(GameObject p)
    {
        Tog(p, "ToggleVolley", Global.bVolley).onValueChanged.AddListener(b => palHaut.switchBVolley(b));
        Tog(p, "ToggleEntretoises", Global.bEntretoiseVisible).onValueChanged.AddListener(b => g.switchEntretoises(b));
        ToggleGroup platines = Grp(p, "GroupePlatines");
        togglePlatine = Tog(platines.gameObject, "TogglePlatine", Global.bPlatine, platines);
        togglePlatine.onValueChanged.AddListener(b => g.switchPlatinesVisibles(b));
        // ToggleScellement has no listener of its own.
        Tog(platines.gameObject, "ToggleScellement", !Global.bPlatine, platines);
        bloqueInputPlatines = Go("BloqueInputPlatines", platines.gameObject, false);
        ToggleGroup angles = Grp(p, "GroupeAnglesDansPalissade");
        Tog(angles.gameObject, "ToggleAngleFronton", !Global.bAnglesDansPalissade, angles);
        Tog(angles.gameObject, "ToggleAnglePalissade", Global.bAnglesDansPalissade, angles).onValueChanged.AddListener(b => g.switchGrilleAnglePalissade(b));
        ToggleGroup typeAngle = Grp(p, "GroupeTypeAngle");
        string[] nomsAngle = { "ToggleDroit", "ToggleArrondi", "Toggle45" };
        for (int i = 0; i < 3; i++)
        {
            int v = i;
            // Index 0, 1 or 2 is passed. The toggle whose index equals Global.angleType starts on.
            Tog(typeAngle.gameObject, nomsAngle[i], Global.angleType == i, typeAngle).onValueChanged.AddListener(b => palHaut.changeTypeAngle(v));
        }
        ToggleGroup remplissage = Grp(p, "GroupeRemplissageDefaut");
        string[] types = { "Acier", "Bois", "Plastique", "Inox", "BoisGALVA", "PlastiqueGALVA" };
        for (int i = 0; i < types.Length; i++)
        {
            int v = i;
            Tog(remplissage.gameObject, "ToggleRemplissageDefaut" + types[i], Global.typeGrille == i, remplissage)
                .onValueChanged.AddListener(b => palHaut.changeTypeGrilleGlobal(v));
        }
        Tog(p, "TogglePoteauxGalva", Global.bPoteauxGalva).onValueChanged.AddListener(b => g.switchBPoteauxGalva(b));
        Tog(p, "ToggleModePareBallon", Global.bModePareBallon).onValueChanged.AddListener(b => g.switchModePareBallon(b));
        Tog(p, "ToggleFiletToit32", false).onValueChanged.AddListener(b => g.switchPareFilet4m(b));
        Tog(p, "ToggleFiletToit33", false).onValueChanged.AddListener(b => g.switchPareFilet5m(b));
        Tog(p, "ToggleFiletToit34", false).onValueChanged.AddListener(b => g.switchPareFilet6m(b));
        Btn(p, "BoutonRazHauteurPB", () => g.razHauteurPB());
    }

    static void PanneauHauteurs(GameObject p)
    {
        // There are four rows, 0 to 3, routed to palHaut, palBas, frG and frD. Grid toggles
        // "ToggleHauteurGrilles" + row + i give heights i + 1, so ToggleHauteurGrilles31 calls frD
        // with 2. Pare-ballon toggles pair the suffixes 0, 0B, 1, 2, 3, 4 with 0, 2, 3, 4, 5, 6 m,
        // so ToggleHauteurPB13 calls palBas.switchPareBallon(5).
        int[] cadres = { Global.hauteurCadresDefaut0, Global.hauteurCadresDefaut1, Global.hauteurCadresDefaut2, Global.hauteurCadresDefaut3 };
        int[] pb = { Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut1, Global.hauteurPareBallonDefaut2, Global.hauteurPareBallonDefaut3 };
        string[] suffixes = { "0", "0B", "1", "2", "3", "4" };
        int[] hauteursPB = { 0, 2, 3, 4, 5, 6 };
        for (int ligne = 0; ligne < 4; ligne++)
        {
            int l = ligne;
            ToggleGroup grilles = Grp(p, "GroupeHauteurGrilles" + ligne);
            for (int i = 0; i < 3; i++)
            {
                int h = i + 1;
                Tog(grilles.gameObject, "ToggleHauteurGrilles" + ligne + i, cadres[ligne] == h, grilles, h + " m")
                    .onValueChanged.AddListener(b => ChangeHauteurGrilles(l, h));
            }
            ToggleGroup pareBallon = Grp(p, "GroupeHauteurPB" + ligne);
            for (int i = 0; i < suffixes.Length; i++)
            {
                int h = hauteursPB[i];
                Tog(pareBallon.gameObject, "ToggleHauteurPB" + ligne + suffixes[i], pb[ligne] == h, pareBallon, h + " m")
                    .onValueChanged.AddListener(b => SwitchPareBallon(l, h));
            }
        }
    }

    /// <summary>
    /// Any row other than 0, 1 or 2 goes to the right fronton.
    /// </summary>
    static void ChangeHauteurGrilles(int ligne, int h)
    {
        if (ligne == 0) palHaut.changeHauteurGrilles(h);
        else if (ligne == 1) palBas.changeHauteurGrilles(h);
        else if (ligne == 2) frG.changeHauteurGrilles(h);
        else frD.changeHauteurGrilles(h);
    }

    static void SwitchPareBallon(int ligne, int h)
    {
        if (ligne == 0) palHaut.switchPareBallon(h);
        else if (ligne == 1) palBas.switchPareBallon(h);
        else if (ligne == 2) frG.switchPareBallon(h);
        else frD.switchPareBallon(h);
    }

    /// <summary>
    /// For each side, builds the Brazilian-goal group with a "none" toggle and widths 100, 200 and
    /// 101 (suffixes 1, 2 and 11), the lateral basket group, and the combined group. The shared
    /// goal options after the loop start from the left goal's Global values.
    /// </summary>
    static void PanneauButs(GameObject p)
    {
        string[] cotes = { "Gauche", "Droite" };
        for (int c = 0; c < 2; c++)
        {
            string cote = cotes[c];
            bool gauche = c == 0;
            bool bBut = gauche ? Global.bButBresilienGauche : Global.bButBresilienDroite;
            int largeurBut = gauche ? Global.largeurButBresilienGauche : Global.largeurButBresilienDroite;
            ToggleGroup bb = Grp(p, "GroupeButBr" + cote);
            // Replace turns the base name into TogglebbGauche0 or TogglebbDroite0. This "none"
            // toggle is on when the side has no goal.
            bbGauche0[c] = Tog(bb.gameObject, "TogglebbGauche0".Replace("Gauche", cote), !bBut, bb);
            foreach (int largeur in new[] { 100, 200, 101 })
            {
                string suffixe = largeur == 100 ? "1" : largeur == 200 ? "2" : "11";
                Toggle t = Tog(bb.gameObject, "Togglebb" + cote + suffixe, bBut && largeurBut == largeur, bb);
                // Both listeners run on every change: the width is set first, then the goal is
                // switched with b.
                t.onValueChanged.AddListener(b => { if (gauche) palHaut.changeLargeurButBresilienGauche(largeur); else palHaut.changeLargeurButBresilienDroite(largeur); });
                t.onValueChanged.AddListener(b => { if (gauche) palHaut.switchBButBresilienGauche(b); else palHaut.switchBButBresilienDroite(b); });
            }
            bool bLateral = gauche ? Global.bPanierBasketLateralGauche : Global.bPanierBasketLateralDroite;
            int hLateral = gauche ? Global.hauteurPanierBasketLateralGauche : Global.hauteurPanierBasketLateralDroite;
            ToggleGroup basket = Grp(p, "GroupeBasket" + cote);
            basket0[c] = Tog(basket.gameObject, "ToggleBasket" + cote + "0", !bLateral, basket, "Aucun");
            basket0[c].onValueChanged.AddListener(b => { if (gauche) palHaut.razBPanierBasketLateralGauche(b); else palHaut.razBPanierBasketLateralDroite(b); });
            for (int i = 1; i <= 2; i++)
            {
                // Toggle 1 passes height index 0 and is labelled "2 m"; toggle 2 passes 1 and is
                // labelled "3 m".
                int h = i - 1;
                Toggle t = Tog(basket.gameObject, "ToggleBasket" + cote + i, bLateral && hLateral == h, basket, (i + 1) + " m");
                t.onValueChanged.AddListener(b => { if (gauche) palHaut.changeHauteurBPanierBasketLateralGauche(h); else palHaut.changeHauteurBPanierBasketLateralDroite(h); });
                t.onValueChanged.AddListener(b => { if (gauche) palHaut.switchBPanierBasketLateralGauche(b); else palHaut.switchBPanierBasketLateralDroite(b); });
                if (i == 1) basket1[c] = t; else basket2[c] = t;
            }
            ToggleGroup comb = Grp(p, "GroupeBasketComb" + cote);
            for (int i = 0; i < 2; i++)
            {
                int h = i;
                Toggle t = Tog(comb.gameObject, "ToggleBasket" + cote + "Comb" + i, false, comb, (i + 2) + " m");
                // Set on each pass to the same value, so the combined group allows every toggle to
                // be off.
                comb.allowSwitchOff = true;
                t.onValueChanged.AddListener(b => { if (gauche) g.changeCombineBresilienGauche(b); else g.changeCombineBresilienDroite(b); });
                t.onValueChanged.AddListener(b => { if (gauche) palHaut.switchBCombineLateralGauche(b); else palHaut.switchBCombineLateralDroite(b); });
                // The height changes only when the toggle turns on.
                t.onValueChanged.AddListener(b => { if (b) { if (gauche) palHaut.changeHauteurBPanierBasketLateralGauche(h); else palHaut.changeHauteurBPanierBasketLateralDroite(h); } });
            }
        }
        ToggleGroup coteBut = Grp(p, "GroupeCoteBut");
        // The left toggle passes 2 and the right toggle 3, on every change, regardless of b.
        Tog(coteBut.gameObject, "ToggleCoteButGauche", true, coteBut).onValueChanged.AddListener(b => g.setRemplissageCotesButCoteBut(2));
        Tog(coteBut.gameObject, "ToggleCoteButDroite", false, coteBut).onValueChanged.AddListener(b => g.setRemplissageCotesButCoteBut(3));
        Radio(p, "RemplissageCoteBut", 5, Global.butGaucheRemplissageCoteGauche, v => g.setRemplissageCotesBut(v));
        Radio(p, "RemplissageHautBut", 5, Global.butGaucheRemplissageHaut, v => g.setRemplissageHautBut(v));
        Radio(p, "RemplissageBasBut", 5, Global.butGaucheRemplissageBas, v => g.setRemplissageBasBut(v));
        Radio(p, "BasketBut", 4, Global.hauteurPanierBasketGauche, v => g.setBasketBut(v));
        Tog(p, "TogglePanierBasketPrincipal", Global.bButPanierBasketPrincipalGauche).onValueChanged.AddListener(b => g.switchPanierBasketPrincipal(b));
        Tog(p, "ToggleGrillesHautesPrincipal", Global.bGrilleHauteButGauche).onValueChanged.AddListener(b => g.switchGrillesHautesPrincipal(b));
        Btn(p, "BoutonPersos3D", () => g.majPersos3D());
    }

    /// <summary>
    /// Builds toggles Toggle{nom}0 to Toggle{nom}(n-1) in group Groupe{nom}, with the one at actif
    /// on. Toggle i calls handler(i) on every change. Example: "BasketBut" with 4 gives
    /// ToggleBasketBut0 to ToggleBasketBut3.
    /// </summary>
    static void Radio(GameObject p, string nom, int n, int actif, Action<int> handler)
    {
        ToggleGroup grp = Grp(p, "Groupe" + nom);
        for (int i = 0; i < n; i++)
        {
            int v = i;
            Tog(grp.gameObject, "Toggle" + nom + i, i == actif, grp).onValueChanged.AddListener(b => handler(v));
        }
    }

    static void PanneauGrille(GameObject p)
    {
        Tog(p, "ToggleGrillesEditables", false).onValueChanged.AddListener(b => g.changeGrilleEditable(b));
        ToggleGroup types = Grp(p, "GroupeTypeGrille");
        for (int i = 0; i < 6; i++)
        {
            int v = i;
            // Type 0 and height 1 start on. The height listener passes both the new state and the
            // height.
            Tog(types.gameObject, "ToggleTypeGrille" + i, i == 0, types).onValueChanged.AddListener(b => g.changeTypeGrille(v));
        }
        ToggleGroup hauteurs = Grp(p, "GroupeHauteurGrille");
        for (int i = 1; i <= 3; i++)
        {
            int h = i;
            Tog(hauteurs.gameObject, "ToggleHauteurGrille" + i, i == 1, hauteurs, i + " m").onValueChanged.AddListener(b => g.changeHauteurGrille(b, h));
        }
        Tog(p, "ToggleAffichageGrille", true).onValueChanged.AddListener(b => g.changeAffichageGrille(b));
        Btn(p, "BoutonFermerGrille", () => g.desactiverGrilleSelec());
    }

    static void PanneauPoteau(GameObject p)
    {
        Tog(p, "TogglePoteauxEditables", false).onValueChanged.AddListener(b => g.changePoteauEditable(b));
        Tog(p, "TogglePoteauDouble", false).onValueChanged.AddListener(b => g.doublerPoteau(b));
        Tog(p, "TogglePoteauRehausse", false).onValueChanged.AddListener(b => g.switchPoteauRehausser(b));
        Btn(p, "BoutonFermerPoteau", () => g.desactiverPoteauSelec());
    }

    /// <summary>
    /// Objects are numbered from 1: Terrain 1, Lignes 2, Poteaux 3 up to Piste 7. Terrain starts
    /// on, matching objetSelec = 1 set in Cablage. The 15 colour toggles are built directly,
    /// without labels, in one group on PanneauToggleCouleurs.
    /// </summary>
    static void PanneauCouleurs(GameObject p)
    {
        ToggleGroup objets = Grp(p, "GroupeObjetCouleur");
        string[] noms = { "Terrain", "Lignes", "Poteaux", "Grilles", "Plastique", "Bois", "Piste" };
        for (int i = 0; i < noms.Length; i++)
        {
            int v = i + 1;
            Toggle t = Tog(objets.gameObject, "ToggleObjet" + noms[i], i == 0, objets);
            t.onValueChanged.AddListener(b => coul.selectionnerObjet(v));
            if (v == 1) toggleObjetTerrain = t;
            if (v == 3) toggleObjetPoteaux = t;
        }
        panneauToggleCouleurs = Go("PanneauToggleCouleurs", p);
        ToggleGroup couleurs = panneauToggleCouleurs.AddComponent<ToggleGroup>();
        for (int i = 0; i < 15; i++)
        {
            int v = i;
            GameObject go = Go("ToggleCouleur" + i, panneauToggleCouleurs);
            go.AddComponent<CanvasGroup>();
            Go("Background", go).AddComponent<Image>();
            Go("Couleur", go).AddComponent<Image>();
            Toggle t = go.AddComponent<Toggle>();
            t.group = couleurs;
            t.onValueChanged.AddListener(b => coul.changeCouleur(v));
        }
        imageRappel = Go("ImageRappelCouleur", p);
        for (int i = 0; i < 3; i++) Go("Image" + i, imageRappel).AddComponent<Image>();
        texteCouleur = Txt(p, "TexteCouleurChoisie", "");
    }

    static void PanneauPhoto(GameObject p)
    {
        Btn(p, "BoutonImporterPhoto", () => imp.openBrowser());
        // Built here, but placed on the header canvas.
        Btn(canvaHeader, "BoutonPhoto", () => imp.clicBoutonPhoto());
        texteImporter = Txt(p, "TexteImporter", "Importer une photo").gameObject;
        texteEffacer = Txt(p, "TexteEffacer", "Effacer la photo").gameObject;
        // The "Effacer" text starts inactive while the "Importer" text stays active.
        texteEffacer.SetActive(false);
        GameObject sliders = Go("PanneauSliders", p);
        panneauSliders = sliders.AddComponent<EMOpenCloseMotion>();
        sliderHauteur = Go("SliderHauteur", sliders).AddComponent<Slider>();
        sliderHauteur.minValue = -10;
        sliderHauteur.maxValue = 10;
        sliderHauteur.onValueChanged.AddListener(v => imp.changeHauteurCamera(v));
        sliderFocale = Go("SliderFocale", sliders).AddComponent<Slider>();
        sliderFocale.minValue = 10;
        sliderFocale.maxValue = 90;
        // Only the height slider has a listener. The focal range is set before its value of 45.
        sliderFocale.value = 45;
        Tog(p, "ToggleBloquerCamera", false).onValueChanged.AddListener(b => imp.bloquerCamera(b));

        // The photo choice canvas starts hidden; its three buttons pass "ville", "village" or
        // "campagne".
        GameObject choix = CanvasGo("CanvasPhotosChoix");
        photosChoix = Groupe(choix, 0);
        Btn(choix, "BoutonPhotoVille", () => imp.afficherBGImage("ville"));
        Btn(choix, "BoutonPhotoVillage", () => imp.afficherBGImage("village"));
        Btn(choix, "BoutonPhotoCampagne", () => imp.afficherBGImage("campagne"));

        GameObject fond = CanvasGo("CanvasFond");
        imageFond = Go("ImageFond", fond).AddComponent<Image>();
        // A 1 x 1 sprite named pixelBleu backs the background image and is also handed to imp in
        // Cablage.
        pixelBleu = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGB24, false), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100);
        pixelBleu.name = "pixelBleu";
        imageFond.sprite = pixelBleu;
    }

    static void PanneauDivers(GameObject p)
    {
        Btn(p, "BoutonEffacerObjet", () => g.switchEffacerObjet());
        Tog(p, "TogglePanneauOuvert", false).onValueChanged.AddListener(b => g.switchPanneauOuvert(b));
        Tog(p, "ToggleForcerMajLigne", false).onValueChanged.AddListener(b => g.forcerMajLigneUI(b));
        Btn(p, "BoutonMajCouleurs", () => coul.majCouleurs());
    }

    static GameObject alerteSave, alerteSaveEtQuit, alerteScreen, alerteScreenWeb, alerteGrilleEditable, alertePoteauEditable, alerteGrilleTropGrande,
        alerteAdmin, alerteLargeurFronton, panelMailOK, panelMailERROR, paneauMerci;
    static InputField inputEmail;
    static CanvasGroup groupeAlertes, conteneurAlerte;
    static GameObject panneauWait;
    static Scrollbar scrollWait;

    /// <summary>
    /// Creates 22 inactive alerts as children of PanelAlertes, in index order. The first ten take
    /// their names from noms, index 21 is AlertePoteauJuxtapose, and 10 to 20 are "Alerte10" to
    /// "Alerte20". Every alert gets a Texte child.
    /// </summary>
    static void Alertes()
    {
        GameObject canvas = CanvasGo("CanvasAlertes");
        suppr = canvas.AddComponent<supprimeAccessoire>();
        panelAlertes = Go("PanelAlertes", canvas);
        groupeAlertes = Groupe(panelAlertes, 0);
        string[] noms = { "AlerteSave", "AlerteSaveEtQuit", "AlerteScreen", "AlerteScreenWebPlayer", "AlerteGrilleEditable", "AlertePoteauEditable",
            "AlerteSuppressionAccessoire", "AlerteGrilleTropGrande", "AlerteAdmin", "AlerteLargeurFronton" };
        for (int i = 0; i < 22; i++)
        {
            GameObject alerte = Go(i < noms.Length ? noms[i] : i == 21 ? "AlertePoteauJuxtapose" : "Alerte" + i, panelAlertes, false);
            Txt(alerte, "Texte", "");
            // Index 6, AlerteSuppressionAccessoire, gets confirm and cancel buttons below instead
            // of a close button.
            if (i != 6)
            {
                // Each pass declares a new alerte, so each close button hides its own alert and
                // then hides the shared alerts group.
                Btn(alerte, "BoutonFermer", () =>
                {
                    alerte.SetActive(false);
                    groupeAlertes.alpha = 0;
                    groupeAlertes.interactable = false;
                    groupeAlertes.blocksRaycasts = false;
                });
            }
        }
        // Looks alerts up by child index, which equals creation order, so the order of noms is
        // what ties each field to its alert.
        GameObject Alerte(int i) => panelAlertes.transform.GetChild(i).gameObject;
        alerteSave = Alerte(0);
        alerteSaveEtQuit = Alerte(1);
        Btn(alerteSaveEtQuit, "BoutonQuitter", () => g.QuitterAppli());
        alerteScreen = Alerte(2);
        alerteScreenWeb = Alerte(3);
        inputEmail = Inp(alerteScreenWeb, "InputScreenEmail", "");
        inputEmail.onEndEdit.AddListener(s => php.majEmail(s));
        Btn(alerteScreenWeb, "BoutonEnvoyerEmail", () => php.sendEmail());
        Btn(alerteScreenWeb, "BoutonVoirImage", () => ts.popUpImage());
        panelMailOK = Go("PanelMailOK", alerteScreenWeb, false);
        panelMailERROR = Go("PanelMailERROR", alerteScreenWeb, false);
        paneauMerci = Go("PaneauMercidePatienter", alerteScreenWeb, false);
        alerteGrilleEditable = Alerte(4);
        alertePoteauEditable = Alerte(5);
        GameObject suppression = Alerte(6);
        Btn(suppression, "BoutonConfirmerSuppression", () => suppr.confirmerSuppression());
        Btn(suppression, "BoutonAnnulerSuppression", () => suppr.annulerSuppression());
        alerteGrilleTropGrande = Alerte(7);
        alerteAdmin = Alerte(8);
        alerteLargeurFronton = Alerte(9);

        GameObject wait = CanvasGo("CanvasWait");
        conteneurAlerte = Groupe(wait, 0);
        panneauWait = Go("PanneauWait", wait, false);
        scrollWait = Go("ScrollWait", panneauWait).AddComponent<Scrollbar>();
    }

    /// <summary>
    /// The link text is given a fixed screen rectangle for TMPLinkOpener. For each footer step, a
    /// texture 536 or 526 wide and 226 high is cut into two 113-pixel strips. Example: step 2
    /// registers "UI/footer/footer-etape2-all-536x226" with sprites ..._0 at y 0 and ..._1 at y
    /// 113.
    /// </summary>
    static void Divers()
    {
        GameObject rotate = Go("Rotate");
        rotate.AddComponent<Rotate>();
        Mesh(Go("logo", rotate), m.lignes);
        Go("PlayerController").AddComponent<PlayerController>().speed = 5;
        Go("toto").AddComponent<toto>();
        Go("test").AddComponent<test>();
        GameObject reporter = Go("ReporterGUI");
        reporter.AddComponent<Reporter>();
        reporter.AddComponent<ReporterGUI>();
        GameObject tmpCanvas = CanvasGo("CanvasMentions");
        GameObject lien = Go("TMPLinkOpener", tmpCanvas);
        TextMeshProUGUI texte = lien.AddComponent<TextMeshProUGUI>();
        texte.text = "Voir nos <link=\"https://www.example.com/mentions-legales\">mentions légales</link>";
        texte.screenRect = new Rect(0, 0, 300, 40);
        lien.AddComponent<TMPLinkOpener>().textMeshPro = texte;
        foreach (string etape in new[] { "2", "3" })
        {
            Texture2D tex = new Texture2D(etape == "2" ? 536 : 526, 226, TextureFormat.RGB24, false);
            string chemin = "footer-etape" + etape + "-all-" + tex.width + "x226";
            Sprite[] sprites = new Sprite[2];
            for (int i = 0; i < 2; i++)
            {
                sprites[i] = Sprite.Create(tex, new Rect(0, i * 113, tex.width, 113), new Vector2(0.5f, 0.5f), 100);
                sprites[i].name = chemin + "_" + i;
            }
            Resources.Register("UI/footer/" + chemin, sprites);
        }
    }

    /// <summary>
    /// Runs after every builder and copies the kept objects and components into the scripts' public
    /// fields. Several scripts get the same shared parts, such as the alerts group, the four line
    /// scripts and g.
    /// </summary>
    static void Cablage()
    {
        g.palissadeHaut = palHaut;
        g.palissadeBas = palBas;
        g.frontonGauche = frG;
        g.frontonDroite = frD;
        g.scriptPHP = php;
        g.scriptUICouleur = coul;
        g.dropVariantes = dropVariantes;
        g.btnSauvegarder = btnSauvegarder;
        g.canvaFooter = footerGroupe;
        g.canvaPanneaux = panneauxGroupe;
        g.cameraUI = cameraMain;
        g.cameraMain = cameraMain.GetComponent<Camera>();
        g.matEntretoises = m.entretoises;
        g.matEntretoisesCacheVis = m.entretoisesCacheVis;
        // Eight 4 x 4 textures named map0 to map7.
        g.map0 = Carte(0); g.map1 = Carte(1); g.map2 = Carte(2); g.map3 = Carte(3);
        g.map4 = Carte(4); g.map5 = Carte(5); g.map6 = Carte(6); g.map7 = Carte(7);
        g.alerteGrilleEditable = alerteGrilleEditable;
        g.alertePoteauEditable = alertePoteauEditable;
        g.alerteGrilleTropGrande = alerteGrilleTropGrande;
        g.dragPortail3mDroite = dragPortail3mDroite;
        g.toggleCouleurTerrain = toggleObjetTerrain;
        g.toggleCouleurPoteaux = toggleObjetPoteaux;
        // Found through this class's Find, among the direct children of ToggleMasquages only.
        g.ToggleAfficherPalissadesSeules = Find(toggleMasquages, "ToggleAfficherPalissadesSeules").GetComponent<Toggle>();
        g.ToggleAfficherFrontonsSeuls = Find(toggleMasquages, "ToggleAfficherFrontonsSeuls").GetComponent<Toggle>();
        // bbGauche0 holds both sides: [0] is the left "none" toggle and [1] the right one.
        g.ToggleButBrGauche0 = bbGauche0[0];
        g.ToggleButBrDroite0 = bbGauche0[1];
        g.canvasGroupAfficherDim = groupeDim;
        g.canvasGroupAfficherMasquage = toggleMasquages.GetComponent<CanvasGroup>();
        g.bNouveauPasEnregistre = true;

        acc.cadenasMasqueFonction = cadenas;
        acc.texteRetour = texteVersion;
        acc.panneauAccueil = panneauAccueil;
        acc.panneauInfos = panneauInfos;
        acc.panneauSMS = panneauSMS;
        acc.panneauOuvrir = panneauOuvrir;
        acc.panneauRappel = panneauRappel;
        acc.scriptpayload = pay;
        acc.boutonValiderInfos = boutonValiderInfos;
        acc.boutonsHeader = boutonsHeader;
        acc.infosHeader = infosHeader;
        acc.toggleDimensions = toggleDimensions;
        acc.toggleMasquages = toggleMasquages;
        acc.deroulantsHeader = deroulantsHeader;
        acc.scriptPiste = pst;
        acc.palissadeHaut = palHaut;
        acc.palissadeBas = palBas;
        acc.frontonGauche = frG;
        acc.frontonDroite = frD;
        acc.scriptSave = php;
        acc.imputRappelTelInternational = rappelTelInter;
        acc.imputRappelTel = rappelTel;
        acc.imputRappelCP = rappelCP;
        acc.inputTelephoneInternational = inputTelInter;
        acc.nomUtilisateur = inputNom;
        acc.inputTelephone = inputTel;
        acc.inputCP = inputCP;
        acc.inputVille = inputVille;
        acc.inputCodeSecret = inputCodeSecret;
        acc.conteneurAlerte = conteneurAlerte;
        acc.panneauWait = panneauWait;
        acc.scrollWait = scrollWait;
        acc.version = "1.0";
        acc.texteVersion = texteVersion;

        php.masqueVideoAide = masqueVideoAide;
        php.inputPlatines = togglePlatine;
        php.bloqueInputPlatines = bloqueInputPlatines;
        php.piste = pst;
        php.palissadeHaut = palHaut;
        php.palissadeBas = palBas;
        php.frontonGauche = frG;
        php.frontonDroite = frD;
        php.scriptAccueil = acc;
        php.scriptCouleurs = coul;
        php.PanneauAlertes = groupeAlertes;
        php.AlerteSave = alerteSave;
        php.AlerteSaveEtQuit = alerteSaveEtQuit;
        php.toggleBNouveau = toggleBNouveau;
        php.panelMailERROR = panelMailERROR;
        php.panelMailOK = panelMailOK;
        php.inputScreenEmail = inputEmail;
        php.paneauMercidePatienter = paneauMerci;
        php.scrollWait = scrollWait;
        php.btnRenvoiCode = btnRenvoiCode;
        php.texteVersion = texteVersion;
        php.scriptGlobal = g;
        php.dropVariantes = dropVariantes;
        php.btnSauvegarder = btnSauvegarder;

        // Both palissades receive the same references, including palissadeBas, which also points
        // at palBas itself. conteneurCapteurs is the parent of the 1 m container,
        // ConteneurCapteurs.
        foreach (palissade pal in new[] { palHaut, palBas })
        {
            pal.scriptGlobal = g;
            pal.scriptPiste = pst;
            pal.frontonRef = frD;
            pal.frontonRefGauche = frG;
            pal.palissadeBas = palBas;
            pal.matGrille = m.grilles;
            pal.matGrilleHautBut = m.grillesHautBut;
            pal.matInox = m.inox;
            pal.scriptCouleur = coul;
            pal.conteneurCapteurs = capteurs1m.transform.parent.gameObject;
            pal.ConteneurCapteurs1m = capteurs1m;
            pal.ConteneurCapteurs2m = capteurs2m;
            pal.ConteneurCapteurs3m = capteurs3m;
            pal.ConteneurCapteursAssisDebout = capteursAssis;
            pal.ConteneurCapteursPoubelle = capteursPoubelle;
            pal.ConteneurCapteursCoffre = capteursCoffre;
            pal.toggleHauteurPanierBasketButBrGauche0 = basket0[0];
            pal.toggleHauteurPanierBasketButBrDroite0 = basket0[1];
            // basket1 holds the "2 m" toggles and basket2 the "3 m" ones, with index 0 for left
            // and 1 for right.
            pal.toggleHauteurPanierBasketGauche2m = basket1[0];
            pal.toggleHauteurPanierBasketGauche3m = basket2[0];
            pal.toggleHauteurPanierBasketDroite2m = basket1[1];
            pal.toggleHauteurPanierBasketDroite3m = basket2[1];
            pal.toggleButBrGauche0 = bbGauche0[0];
            pal.toggleButBrDroite0 = bbGauche0[1];
        }

        for (int i = 0; i < 2; i++)
        {
            // The left fronton (i = 0) gets sensor slots 0 to 2 and the right one gets 3 to 5.
            // Both share alert child 21.
            fronton f = i == 0 ? frG : frD;
            f.scriptGlobal = g;
            f.palissadeRef = palHaut.gameObject;
            f.palissadeRefBas = palBas.gameObject;
            f.frontonGauche = frG.gameObject;
            f.frontonDroite = frD.gameObject;
            f.cercleCentreTerrain = cercle;
            f.Terrain0 = terrain0;
            f.FiletVolley = filetVolley;
            f.scriptCouleurs = coul;
            f.ConteneurCapteursPoubelle = capteursFronton[i * 3];
            f.ConteneurCapteursVelo = capteursFronton[i * 3 + 1];
            f.ConteneurCapteursCoffrePalissade = capteursFronton[i * 3 + 2];
            f.PanneauAlertes = groupeAlertes;
            f.AlertePoteauJuxtapose = panelAlertes.transform.GetChild(21).gameObject;
        }

        coul.panneauToggleCouleurs = panneauToggleCouleurs;
        coul.objetSelec = 1;
        coul.matPoteaux = m.poteaux;
        coul.matEntretoises = m.entretoises;
        coul.matGrilles = m.grilles;
        coul.matGrillesHautBut = m.grillesHautBut;
        coul.materiauPiste = m.piste;
        coul.materiauTerrain = m.terrain;
        coul.materiauRaquette = m.raquette;
        coul.materiauPF = m.pf;
        coul.materiauBois = m.bois;
        coul.materiauPlastique = m.plastique;
        coul.imageRappelCouleur = imageRappel;
        coul.frontonGauche = frG;
        coul.UITextCouleurchoisie = texteCouleur;
        coul.scriptGlobal = g;

        // imp.cameraMain gets the UltimateOrbitCamera component, not the Camera, and
        // imp.canvaCartouche gets the Canvas while scr.canvaCartouche below gets the CanvasGroup.
        imp.monImageFond = imageFond;
        imp.pixelBleu = pixelBleu;
        imp.texteImporter = texteImporter;
        imp.texteEffacer = texteEffacer;
        imp.cameraMain = cameraMain.GetComponent<UltimateOrbitCamera>();
        imp.cibleCamera = cibleCamera;
        imp.sliderHauteur = sliderHauteur;
        imp.sliderFocale = sliderFocale;
        imp.panneauSliders = panneauSliders;
        imp.scriptglobal = g;
        imp.canvaAlertes = groupeAlertes;
        imp.panneauAlerte = alerteAdmin;
        imp.canvasPhotosChoix = photosChoix;
        imp.camVillage = camVillage;
        imp.camCampagne = camCampagne;
        imp.camVille = camVille;
        imp.canvasFooter = footerGroupe;
        imp.canvasPanels = panneauxGroupe;
        imp.canvaCartouche = canvasCartouche;

        scr.canvaHeader = canvaHeader;
        scr.canvaFooter = canvaFooter;
        scr.canvaPanneaux = canvaPanneaux;
        scr.canvaCartouche = cartouche;
        scr.PanneauAlertes = groupeAlertes;
        scr.AlerteScreen = alerteScreen;
        scr.AlerteScreenWebPlayer = alerteScreenWeb;
        scr.inputEmail = inputEmail;
        scr.boutonFull = boutonFull;
        scr.boutonScreen = boutonScreen;
        scr.scriptGlobal = g;

        // ts gets the disabled screenshot camera and the main Camera.
        ts.scriptScreenshot = scr;
        ts.conteneurAlerte = conteneurAlerte;
        ts.panneauWait = panneauWait;
        ts.cameraScreenshot = camScreenshot;
        ts.cameraMain = cameraMain.GetComponent<Camera>();

        pst.scriptAccueil = acc;
        pst.palissadeHaut = palHaut;
        pst.palissadeBas = palBas;
        pst.inputNbCouloirs = inputNbCouloirs;
        pst.plateforme = plateforme;
        pst.pisteAthle = pisteAthle;
        pst.remplissagePiste = remplissagePiste;
        pst.PanneauAlertes = groupeAlertes;
        pst.alerteLargeurFronton = alerteLargeurFronton;

        pay.scriptSave = php;

        ab.textePF = textePF;
        ab.texteLongueurPF = texteLongueurPF;
        ab.texteLargeurPF = texteLargeurPF;
        ab.texteLongueurPFm = texteLongueurPFm;
        ab.texteLargeurPFm = texteLargeurPFm;
        ab.inputLongueurPF = inputLongueurPF;
        ab.inputLargeurPF = inputLargeurPF;
        ab.texteQuartOuDemi = texteQuartOuDemi;
        ab.ToggleQuartOuDemiDemi = toggleDemi;
        ab.ToggleQuartOuDemiQuart = toggleQuart;
    }

    static Texture Carte(int i)
    {
        Texture2D t = new Texture2D(4, 4, TextureFormat.RGB24, false);
        t.name = "map" + i;
        return t;
    }

    /// <summary>
    /// Creates a named object, parents it when a parent is given, then deactivates it if asked.
    /// Prefabs uses it through using static.
    /// </summary>
    public static GameObject Go(string nom, GameObject parent = null, bool actif = true)
    {
        GameObject go = new GameObject(nom);
        if (parent != null) go.transform.parent = parent.transform;
        if (!actif) go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Adds only a MeshRenderer with a shared material, with no mesh data.
    /// </summary>
    public static MeshRenderer Mesh(GameObject go, Material mat)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterial = mat;
        return r;
    }

    static Material Mat(string nom)
    {
        return new Material(nom);
    }

    /// <summary>
    /// Searches direct children only and returns the first exact name match, or null. Unlike
    /// Commands.Find, it does not search at any depth.
    /// </summary>
    static GameObject Find(GameObject parent, string nom)
    {
        foreach (Transform t in parent.transform)
        {
            if (t.name == nom) return t.gameObject;
        }
        return null;
    }

    static GameObject CanvasGo(string nom)
    {
        GameObject go = Go(nom);
        go.AddComponent<Canvas>();
        return go;
    }

    /// <summary>
    /// alpha alone decides the other two flags. 0 makes the group hidden and unclickable, and 1
    /// makes it fully usable.
    /// </summary>
    static CanvasGroup Groupe(GameObject go, float alpha)
    {
        CanvasGroup cg = go.AddComponent<CanvasGroup>();
        cg.alpha = alpha;
        cg.interactable = alpha > 0;
        cg.blocksRaycasts = alpha > 0;
        return cg;
    }

    static Text Txt(GameObject parent, string nom, string texte, Color? couleur = null)
    {
        Text t = Go(nom, parent).AddComponent<Text>();
        t.text = texte;
        if (couleur.HasValue) t.color = couleur.Value;
        return t;
    }

    /// <summary>
    /// Each button has an Image, the action on onClick, and a child Text whose text is the button's
    /// own name.
    /// </summary>
    static Button Btn(GameObject parent, string nom, UnityAction action)
    {
        GameObject go = Go(nom, parent);
        go.AddComponent<Image>();
        Button b = go.AddComponent<Button>();
        b.onClick.AddListener(action);
        Txt(go, "Text", nom);
        return b;
    }

    static ToggleGroup Grp(GameObject parent, string nom)
    {
        return Go(nom, parent).AddComponent<ToggleGroup>();
    }

    /// <summary>
    /// The label defaults to the object's name.
    /// </summary>
    static Toggle Tog(GameObject parent, string nom, bool isOn, ToggleGroup groupe = null, string label = null)
    {
        return FaireToggle(Go(nom, parent), label ?? nom, isOn, groupe);
    }

    static Toggle FaireToggle(GameObject go, string label, bool isOn, ToggleGroup groupe = null)
    {
        Go("Background", go).AddComponent<Image>();
        Txt(go, "Label", label);
        Toggle t = go.AddComponent<Toggle>();
        t.group = groupe;
        // The start state is set without raising onValueChanged, and callers add their listeners
        // only afterwards.
        t.SetIsOnWithoutNotify(isOn);
        return t;
    }

    static InputField Inp(GameObject parent, string nom, string texte, string nomTexte = "Text")
    {
        GameObject go = Go(nom, parent);
        go.AddComponent<Image>();
        // The display Text gets the start text from Txt. The listener added below then keeps it
        // equal to the field's text on every change.
        Text affichage = Txt(go, nomTexte, texte);
        InputField f = go.AddComponent<InputField>();
        f.text = texte;
        f.onValueChanged.AddListener(s => affichage.text = s);
        return f;
    }
}
