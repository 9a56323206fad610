/*
 * Drives the entry panels and the loading sequence. Start shows cadenasMasqueFonction only for
 * non-admins, and only once per process passes a deep-link command-line argument to ProcessURL,
 * which hands its payload query parameter to scriptpayload. Input callbacks check the phone
 * number, country code, postal code, town and name and store them in static fields; each ends in
 * testerTousChamps, which enables boutonValiderInfos only when all are set and the number length
 * suits the active pattern. ouvrirAppli hides the entry panels, shows the header and a wait
 * overlay, and calls scriptPiste.InitPiste. The rafficher methods then place the loaded grilles,
 * poteaux and accessories on the four sides by side index, and rafficherPoteauxPerso closes the
 * overlay and calls construirePiste.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Text.RegularExpressions;
using SimpleFileBrowser;
using System.Linq;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;
using System.Web;

public class accueil : MonoBehaviour
{
    public GameObject cadenasMasqueFonction;
    public Text texteRetour;
    public GameObject panneauAccueil;
    public GameObject panneauInfos;
    public GameObject panneauSMS;
    public GameObject panneauOuvrir;
    public GameObject panneauRappel;
    public SecurePayload scriptpayload;

    // Regex pour validation des numéros de téléphone
    string phoneNumberRegex9 = @"^0?([1-7][0-9]{8})$";
    /// <summary>
    /// Accepts 8 or 9 digits after an optional leading 0, whereas the 9-digit pattern accepts
    /// exactly 9; e.g. "012345678" matches here but not there.
    /// </summary>
    string phoneNumberRegex8 = @"^0?([1-7][0-9]{7,8})$";
    /// <summary>
    /// Both postal-code patterns are unanchored, so a run of digits anywhere in the text matches;
    /// any string that matches CPRegex5 also matches CPRegex4.
    /// </summary>
    string CPRegex5 = @"([0-9]{5})";
    string CPRegex4 = @"([0-9]{4})";
    /// <summary>
    /// Holds one of the two phone patterns; testerTousChamps compares it by string equality to tell
    /// which length rule applies.
    /// </summary>
    private string phoneNumberRegex;

    // Variables pour stocker les données de l'utilisateur
    public static string international = "33";
    /// <summary>
    /// Zero means no accepted number yet. The number is stored as an int, so its leading 0 is
    /// dropped, e.g. "0612345678" becomes 612345678 (9 digits).
    /// </summary>
    public static int telephone = 0;
    /// <summary>
    /// The string "0" marks "not set" for testerCP, testerTousChamps and validerInfos.
    /// </summary>
    public static string CodePostal = "0";
    public static int id_projet = 0;
    public static int id_parent = 0;
    public static int nb_variantes = 0;
    public static string ville = "";
    public static string nomU = "";
    /// <summary>
    /// Starts at 1; toggleSociete overwrites it.
    /// </summary>
    public static int bSociete = 1;

    // Listes pour stocker les varianes de projet
    public static List<int> tabIdVariantes;
    /// <summary>
    /// Both lists are static but are recreated empty in every Start.
    /// </summary>
    public static List<string> tabDatesVariantes;

    // InputFields pour la knitié UI
    public GameObject boutonValiderInfos;
    public GameObject boutonsHeader;
    public GameObject infosHeader;
    public GameObject toggleDimensions;
    public GameObject toggleMasquages;
    public GameObject deroulantsHeader;
    public piste scriptPiste;
    public palissade palissadeHaut;
    public palissade palissadeBas;
    public fronton frontonGauche;
    public fronton frontonDroite;
    public savePHP scriptSave;
    public InputField imputRappelTelInternational;
    public InputField imputRappelTel;
    public InputField imputRappelCP;
    public InputField inputTelephoneInternational;
    public InputField nomUtilisateur;
    public InputField inputTelephone;
    public InputField inputCP;
    public InputField inputVille;
    public InputField inputCodeSecret;
    public CanvasGroup conteneurAlerte;
    public GameObject panneauWait;
    public Scrollbar scrollWait;

    // Pour les arrays de matériaux au chargement
    public ArrayList grillesPerso = new ArrayList();
    /// <summary>
    /// Entries are int[] with the side index at [2], as read by rafficherPoteauxPerso.
    /// </summary>
    public ArrayList poteauxPerso = new ArrayList();
    /// <summary>
    /// Entries are string[]: [0] is passed to ajoutAccessoire unchanged, [1] is parsed as an int,
    /// and [2] is the side "0" to "3"; entries that get placed are removed.
    /// </summary>
    public ArrayList accessoiresCharges = new ArrayList();
    public string version;
    public Text texteVersion;
    /// <summary>
    /// Static, so it survives a new accueil instance within the same process and keeps the
    /// command-line link from being handled twice.
    /// </summary>
    private static bool _urlAlreadyProcessed = false;

    // Start is called before the first frame update
    void Start()
    {
        cadenasMasqueFonction.SetActive(!Global.bAdmin);
        // The 9-digit pattern goes with the default international code "33".
        phoneNumberRegex = phoneNumberRegex9;
        tabIdVariantes = new List<int>();
        tabDatesVariantes = new List<string>();

        // Traiter les arguments de la ligne de commande une seule fois au démarrage
        if (!_urlAlreadyProcessed)
        {
            // FirstOrDefault returns null when no argument has the scheme prefix, and the next
            // check then skips processing.
            string deepLinkArg = System.Environment.GetCommandLineArgs().FirstOrDefault(a => a.StartsWith("welvalia://"));
            if (!string.IsNullOrEmpty(deepLinkArg))
            {
                ProcessURL(deepLinkArg);
            }
        }
    }

    /// <summary>
    /// Sets the flag first, so a link that fails to parse is not retried. ParseQueryString
    /// URL-decodes the query, and Get returns the value of "payload". A malformed URI
    /// (UriFormatException) or an exception thrown by DecryptPayload is caught and only logged.
    /// </summary>
    private void ProcessURL(string payloadArg)
    {
        _urlAlreadyProcessed = true; // Marquer cet URL comme traitée

        // Si l'URL est vide ou null, on considère que l'économiseur est arrivé directement
        if (string.IsNullOrEmpty(payloadArg))
        {
            // Gestion de l'arrivée directe sur l'économiseur
            nouveauProjet();
            return;
        }
        // Progress markers and the raw link are appended to the version label, so they appear on
        // screen.
        texteVersion.text += "On process";
        try
        {
            texteVersion.text += " " + payloadArg;

            // Analyser et récupérer le paramètre 'payload'
            string encryptedPayload = HttpUtility.ParseQueryString(new Uri(payloadArg).Query).Get("payload");
            Debug.Log("Payload reçu: " + encryptedPayload);
            texteVersion.text += " payload reçu "+encryptedPayload;
            scriptpayload.DecryptPayload(encryptedPayload);
        }
        catch (Exception ex)
        {
            Debug.LogError("Erreur lors du traitement de l'URL: " + ex.Message);
        }
    }

    private void OnDestroy()
    {
    }

    //déchiffre le payload
    public static string DecryptAES(string encryptedText, string key)
    {
        // AES accepts only keys of 16, 24 or 32 bytes, so the UTF-8 encoding of key must have one
        // of those lengths or the Key setter throws; e.g. a 32-character ASCII key gives AES-256.
        byte[] keyBytes = Encoding.UTF8.GetBytes(key);
        byte[] ivBytes = new byte[16];

        // Throws FormatException if the text is not valid Base64.
        byte[] cipherBytes = Convert.FromBase64String(encryptedText);

        // Aes.Create defaults to CBC with PKCS7 padding, so a wrong key or corrupted data usually
        // shows up as a CryptographicException while reading.
        using (Aes aes = Aes.Create())
        {
            aes.Key = keyBytes;
            aes.IV = ivBytes;

            using (ICryptoTransform decryptor = aes.CreateDecryptor())
            using (MemoryStream ms = new MemoryStream(cipherBytes))
            using (CryptoStream cs = new CryptoStream(ms, decryptor, CryptoStreamMode.Read))
            using (StreamReader reader = new StreamReader(cs))
            {
                // Reads the decrypted bytes as text; StreamReader uses UTF-8 by default.
                return reader.ReadToEnd();
            }
        }
    }


    // Update is called once per frame
    void Update()
    {
        
    }

    //BSociete vaut 1 si c'est une société, 0 si c'est un particulier
    public void toggleSociete(bool bSociete)
    {
        // Convert.ToInt32 turns true into 1 and false into 0.
        accueil.bSociete = Convert.ToInt32(bSociete);
    }

    public void nouveauProjet()
    {
        // ouvrirProjet sets Global.bBloquerNouveau to true; this method and the end of
        // rafficherPoteauxPerso clear it.
        Global.bBloquerNouveau = false;
        panneauAccueil.SetActive(false);
        panneauInfos.SetActive(true);
        nomUtilisateur.Select();
    }

    //Ouvre un projet déjà existant
    public void ouvrirProjet()
    {
        Global.bBloquerNouveau = true;
        panneauAccueil.SetActive(false);
        panneauOuvrir.SetActive(true);
        inputCodeSecret.Select();
    }
    /// <summary>
    /// The rappel fields follow the main form, since testerPhone, testerInternational and testerCP
    /// write the shared statics back into both forms.
    /// </summary>
    public void oubliCode()
    {
        panneauOuvrir.SetActive(false);
        panneauRappel.SetActive(true);
        imputRappelTel.Select();
    }

    public void tester1ercaracRappel(string tel)
    {
        tester1erCaracterePhone(tel, true);
    }
    public void tester1ercaracInit(string tel)
    {
        tester1erCaracterePhone(tel, false);
    }
    private void tester1erCaracterePhone(string tel, bool bRappel)
    {
        InputField champTel = inputTelephone;
        if (bRappel)
        {
            champTel = imputRappelTel;
        }
        // Acts only when the field holds exactly one character: "0" empties it so the number
        // cannot start with 0, and "6" is kept. A single non-digit character makes int.Parse
        // throw.
        if(tel.Length < 2 && tel.Length > 0)
        {
            if (int.Parse(tel) == 0)
            {
                champTel.text = "";
            }
        }
    }

    public void testerPhone(string tel)
    {
        // The pattern is anchored, so the whole text must match; e.g. with the 9-digit pattern
        // "612345678" is stored as 612345678. If "61234" fails, the last accepted number, or empty
        // text if there is none, replaces what was typed in both phone fields.
        Match matchPhone = Regex.Match(tel, phoneNumberRegex);
        if (matchPhone.Success)
        {
            telephone = int.Parse(tel);
        }
        else
        {
            //On écrit ce qu'il y a déjà en mémoire en le rajoutant à ce que l'utilisateur à écrit
            if (telephone != 0)
            {
                inputTelephone.text = telephone.ToString();
                imputRappelTel.text = telephone.ToString();
            }
            else
            {
                inputTelephone.text = "";
                imputRappelTel.text = "";
            }
        }
        testerTousChamps();
        // After the form is checked, focus moves to whichever postal-code field is active.
        if (inputCP.gameObject.activeInHierarchy)
        {
            inputCP.Select();
        }
        else if (imputRappelCP.gameObject.activeInHierarchy)
        {
            imputRappelCP.Select();
        }
    }

    public void testerInternationalTel(string numInternational)
    {
        testerInternational(numInternational, "info");
        inputTelephone.Select();
    }
    public void testerInternationalRappel(string numInternational)
    {
        testerInternational(numInternational, "rappel");
    }
    void testerInternational(string numInternational, string from)
    {
        // Only "33", "41", "32" and "" change anything. 33 and 41 pick the 9-digit pattern, 32 the
        // 8-or-9 pattern, and empty resets to 33. The accepted code is copied into the other
        // form's field. Any other input leaves international and the pattern unchanged and the
        // typed text in place.
        if (numInternational == "33" || numInternational == "41")
        {
            international = numInternational;
            phoneNumberRegex = phoneNumberRegex9;
            if (from == "info")
            {
                imputRappelTelInternational.text = international;
            }
            else
            {
                inputTelephoneInternational.text = international;
            }
        }
        else if (numInternational == "32")
        {
            international = numInternational;
            phoneNumberRegex = phoneNumberRegex8;
            if (from == "info")
            {
                imputRappelTelInternational.text = international;
            }
            else
            {
                inputTelephoneInternational.text = international;
            }
        }
        else if (numInternational == "")
        {
            phoneNumberRegex = phoneNumberRegex9;
            international = "33";
            inputTelephoneInternational.text = "33";
            imputRappelTelInternational.text = "33";
        }
        // Focus goes to the phone field of the form that made the call.
        if(from == "info")
        {
            inputTelephone.Select();
        }
        else
        {
            imputRappelTel.Select();
        }   
        testerTousChamps();
    }

    public void testerCP(string cp)
    {
        // With code "33" a 5-digit run is required. With any other code a 5-digit run passes, or
        // failing that a 4-digit run, which gets a 0 prefix, e.g. "1000" becomes "01000". The
        // whole input is stored, not just the matched digits.
        Match matchCP5 = Regex.Match(cp, CPRegex5);
        Match matchCP4 = Regex.Match(cp, CPRegex4);
        bool expressionvalide = false;
        if(international == "33")
        {
            //si c'est la France, il faut 5 chiffres
            if(matchCP5.Success)
            {
                expressionvalide = true;
            }
        }
        else
        {
            //si c'est la belgique ou suisse, il faut 4 chiffres
            if (matchCP5.Success)
            {
                expressionvalide = true;
            }
            else if(matchCP4.Success)
            {
                expressionvalide = true;
                cp = "0" + cp;
            }
        }
        if(expressionvalide)
        {
            CodePostal = cp;
        }
        else
        {
            // Si l'expression est pas valide, on effetue le même comportement que pour le téléphone
            if (CodePostal != "0")
            {
                inputCP.text = CodePostal;
                imputRappelCP.text = CodePostal;
            }
            else
            {
                inputCP.text = "";
                imputRappelCP.text = "";
            }
        }

        testerTousChamps();

        if (inputVille.gameObject.activeInHierarchy)
        {
            inputVille.Select();
        }
    }

    public void entrerVille(string vil)
    {
        // An empty entry is refused: the stored ville is written back into the object named
        // "InputVille", which is looked up by name on every call.
        if (vil != "")
        {
            ville = vil;
        }
        else
        {
            GameObject.Find("InputVille").GetComponent<InputField>().text = ville;
        }
        testerTousChamps();
    }

    public void entrerNom(string nm)
    {
        // Same rule as entrerVille, applied to the object named "InputNom".
        if (nm != "")
        {
            nomU = nm;
        }
        else
        {
            GameObject.Find("InputNom").GetComponent<InputField>().text = nomU;
        }
        testerTousChamps();
    }

    public void testerTousChamps()
    {
        // The button is enabled only when all four statics are set and the digit count of
        // telephone (leading 0 already dropped) fits the pattern. With code 32, 12345678 (8
        // digits) or 123456789 (9) qualifies; with 33 or 41 only 9 digits do, so 12345678 keeps
        // the button disabled.
        if (ville != "" && CodePostal != "0" && telephone != 0 && nomU != "")
        {
            //Un numéro belge est fait de 9 caractères
            if(phoneNumberRegex == phoneNumberRegex8 && (telephone.ToString().Length == 9) && international == "32")
            {
                boutonValiderInfos.GetComponent<Button>().interactable = true;
            }
            //un numéro français ou suisse est de 9 caractères
            else if(phoneNumberRegex == phoneNumberRegex9 && telephone.ToString().Length == 9)
            {
                    boutonValiderInfos.GetComponent<Button>().interactable = true;
            }
            //un numéro belge peut aussi être de 8 caractères
            else if(phoneNumberRegex == phoneNumberRegex8 && telephone.ToString().Length == 8)
            {
                boutonValiderInfos.GetComponent<Button>().interactable = true;
            }
            else
            {
                boutonValiderInfos.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            boutonValiderInfos.GetComponent<Button>().interactable = false;
        }
    }

    //Permet de sauvergardder les informations de l'utilisateur entrées dans les champs ou annuler envoyer les infos
    //L'utilisateur est pret à concevoir sa piste
    public void validerInfos(bool bValider)
    {
        if(bValider)
        {
            // The header line is set only when name, town and postal code are filled; the phone
            // number is not checked here.
            if (nomU !="" && ville != "" && CodePostal != "0")
            {
                GameObject.Find("HeaderCPVille").GetComponent<Text>().text = nomU + " - " + ville + " - " + CodePostal;
                scriptSave.majUI(1);
            }
            // Confirming goes on to panneauSMS, while cancelling sets Global.bNouveauProjet and
            // opens the app directly.
            panneauRappel.SetActive(false);
            panneauInfos.SetActive(false);
            panneauSMS.SetActive(true);
        }
        else
        {
            if (nomU != "" && ville != "" && CodePostal != "0")
            {
                GameObject.Find("HeaderCPVille").GetComponent<Text>().text = nomU + " - " + ville + " - " + CodePostal;
                scriptSave.majUI(1);
            }
            Global.bNouveauProjet = true;
            ouvrirAppli();
        }
    }

    //Lorsque tout est chargé ou content, on ouvre l'appli
    public void ouvrirAppli()
    {
        Global.bRechargeUI = false;
        // The panels are reset to show only panneauAccueil before their parent is hidden, so that
        // panel is the active one if the parent is shown again.
        panneauAccueil.SetActive(true);
        panneauInfos.SetActive(false);
        panneauSMS.SetActive(false);
        panneauOuvrir.SetActive(false);
        panneauRappel.SetActive(false);
        panneauAccueil.transform.parent.gameObject.SetActive(false);
        boutonsHeader.SetActive(true);
        infosHeader.SetActive(true);
        deroulantsHeader.SetActive(true);
        toggleDimensions.SetActive(true);
        toggleMasquages.SetActive(true);
        // The progress bar starts at 0.20; lanceSuiteOpenAccessories raises it to 0.50, and
        // rafficherPoteauxPerso resets it to 0 when hiding the overlay.
        scrollWait.size = 0.20f;
        // The alert container is made visible and blocks clicks behind it until
        // rafficherPoteauxPerso turns all three settings back off.
        conteneurAlerte.alpha = 1;
        conteneurAlerte.interactable = true;
        conteneurAlerte.blocksRaycasts = true;
        panneauWait.SetActive(true);
        palissadeHaut.majLigne(true);
        palissadeBas.majLigne(true);
        scriptPiste.InitPiste(true);
    }

    /// <summary>
    /// Coroutine: after one second it sets progress to 0.5 and requests grilles, poteaux and
    /// accessories, the same as lanceSuiteOpenAccessories without openCouleurs2025.
    /// </summary>
    IEnumerator waitForAccessories()
    {
        yield return new WaitForSeconds(1.0f);
        scrollWait.size = 0.5f;
        scriptSave.openGrilles2025();
        scriptSave.openPoteaux2025();
        scriptSave.openAccessoires2025();
    }
    public void lanceSuiteOpenAccessories()
    {
        scrollWait.size = 0.50f;
        scriptSave.openCouleurs2025();
        scriptSave.openGrilles2025();
        scriptSave.openPoteaux2025();
        scriptSave.openAccessoires2025();
    }

    public void rafficherGrillesPerso()
    {
        foreach (int[] grillePerso in grillesPerso)
        {
            // Side index 0 goes to palissadeHaut, 1 to palissadeBas, 2 to frontonGauche and 3 to
            // frontonDroite; other values are skipped, and the entries stay in the list.
            switch (grillePerso[1])
            {
                case 0:
                    palissadeHaut.rafficheGrillePerso(grillePerso);
                    break;
                case 1:
                    palissadeBas.rafficheGrillePerso(grillePerso);
                    break;
                case 2:
                    frontonGauche.rafficheGrillePerso(grillePerso);
                    break;
                case 3:
                    frontonDroite.rafficheGrillePerso(grillePerso);
                    break;
            }
        }
    }
    public void rafficherPoteauxPerso()
    {
        foreach (int[] poteauPerso in poteauxPerso)
        {
            // Same routing as the grilles, but the side index is at [2].
            switch (poteauPerso[2])
            {
                case 0:
                    palissadeHaut.raffichePoteauPerso(poteauPerso);
                    break;
                case 1:
                    palissadeBas.raffichePoteauPerso(poteauPerso);
                    break;
                case 2:
                    frontonGauche.raffichePoteauPerso(poteauPerso);
                    break;
                case 3:
                    frontonDroite.raffichePoteauPerso(poteauPerso);
                    break;
            }
        }
        // Once the poteaux are placed, this ends the loading sequence that ouvrirAppli started:
        // the overlay is closed, construirePiste is called and new projects are unblocked.
        conteneurAlerte.alpha = 0;
        conteneurAlerte.interactable = false;
        conteneurAlerte.blocksRaycasts = false;
        panneauWait.SetActive(false);
        scrollWait.size = 0.0f;
        scriptPiste.construirePiste();
        Global.bBloquerNouveau = false;
    }
    public void rafficherAccessoiresPalissade()
    {
        // Two passes place palissade accessories (sides "0" and "1") before fronton ones ("2" and
        // "3"); e.g. {"x","3","1"} becomes palissadeBas.ajoutAccessoire("x", 3).
        ArrayList aSupprimer = new ArrayList();
        foreach (string[] unaccessoire in accessoiresCharges)
        {
            switch (unaccessoire[2])
            {
                case "0":
                    palissadeHaut.ajoutAccessoire(unaccessoire[0], int.Parse(unaccessoire[1]));
                    aSupprimer.Add(unaccessoire);
                    break;
                case "1":
                    palissadeBas.ajoutAccessoire(unaccessoire[0], int.Parse(unaccessoire[1]));
                    aSupprimer.Add(unaccessoire);
                    break;
            }
        }

        foreach (string[] unaccessoire in accessoiresCharges)
        {
            switch (unaccessoire[2])
            {
                case "2":
                    frontonGauche.ajoutAccessoire(unaccessoire[0], int.Parse(unaccessoire[1]));
                    aSupprimer.Add(unaccessoire);
                    break;
                case "3":
                    frontonDroite.ajoutAccessoire(unaccessoire[0], int.Parse(unaccessoire[1]));
                    aSupprimer.Add(unaccessoire);
                    break;
            }
        }
        // Placed entries are removed only after both loops, because removing from an ArrayList
        // while a foreach is iterating it throws InvalidOperationException. Entries with any other
        // side value remain.
        foreach (string[] unaccessoire in aSupprimer)
        {
            accessoiresCharges.Remove(unaccessoire);
        }
    }
}
