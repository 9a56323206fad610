/*
 * Exercises the project life cycle against the bench's Store. It covers creating a project from
 * contact details, confirming a known contact's code by SMS, recalling a forgotten code, saving a
 * project and its variants, and reopening by code or variant. It also opens a project through an
 * encrypted deep link in a separate process. Helpers chain: Demarrer starts a bench, RemplirInfos
 * fills the form, NouveauProjet validates it, Configurer builds a known layout and Ouvrir reopens
 * by code. Code() reads the project code back out of the cartouche.
 */
using System.Diagnostics;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J02-J06, J19, J29 : créer un projet, confirmer son code, le sauvegarder, le rouvrir.
public class ProjetTests
{
    static Banc Demarrer()
    {
        var banc = new Banc();
        banc.Attendre();
        return banc;
    }

    static void RemplirInfos(Banc banc, string tel, string cp)
    {
        banc.Run("call accueil nouveauProjet", "type InputNom Martin", "type InputTelephoneInternational 33",
            "type InputTelephone " + tel, "type InputCP " + cp, "type InputVille Lyon");
    }

    /// <summary>
    /// Returns after the validation request completes, showing either the open application or, for
    /// a known contact, the SMS panel.
    /// </summary>
    static Banc NouveauProjet(string tel, string cp)
    {
        var banc = Demarrer();
        RemplirInfos(banc, tel, cp);
        banc.Run("click BoutonValiderInfos");
        banc.Attendre();
        return banc;
    }

    /// <summary>
    /// The cartouche reads "- Code XYZ du dd/MM/yyyy". Splitting on spaces gives "-", "Code",
    /// "XYZ", and so on, so index 2 is the code.
    /// </summary>
    static string Code() => Banc.Texte("CartoucheCodeProjet").Split(' ')[2];

    static bool Actif(string nom) => Banc.Objet(nom).activeSelf;

    // Terrain 40 x 20, sans volley, but brésilien 2 m, cadres 2 m, une grille et un poteau personnalisés,
    // poteaux couleur 5, une poubelle.
    static void Configurer(Banc banc)
    {
        // Attendre between the two batches lets the terrain changes settle before objects under
        // PalissadeHaut are clicked.
        banc.Run("type inputlLongueurTerrain 40", "type inputlLargeurTerrain 20", "toggle ToggleVolley off",
            "toggle TogglebbGauche2 on", "toggle ToggleHauteurGrilles01 on");
        banc.Attendre();
        // Each edit mode is switched on only around its edit: grid PalissadeHaut/2/0 takes type 2
        // and post PalissadeHaut/3 is doubled. Then the posts take colour 5 and a bin is dragged
        // onto a capteur clone.
        banc.Run("toggle ToggleGrillesEditables on", "click PalissadeHaut/2/0", "toggle ToggleTypeGrille2 on",
            "toggle ToggleGrillesEditables off", "toggle TogglePoteauxEditables on", "click PalissadeHaut/3",
            "toggle TogglePoteauDouble on", "toggle TogglePoteauxEditables off",
            "toggle ToggleObjetPoteaux on", "toggle ToggleCouleur5 on",
            "drag DragInsertAccessoirePoubelle blocCapteur(Clone)/0");
        banc.Attendre();
    }

    static Banc Ouvrir(string code)
    {
        var banc = Demarrer();
        banc.Run("call accueil ouvrirProjet", "type InputCodeSecret " + code, "click BoutonOuvrir");
        banc.Attendre();
        return banc;
    }

    [Fact]
    public void NouveauProjetNeSeValideQueChampsCorrectsPuisOuvreLAppli()
    {
        var banc = Demarrer();
        // An 8-digit French number and a 4-digit postcode are refused, both fields stay empty and
        // validation stays disabled.
        RemplirInfos(banc, "12345678", "7500");
        Assert.Equal("", Banc.Comp<InputField>("InputTelephone").text);
        Assert.Equal("", Banc.Comp<InputField>("InputCP").text);
        Assert.False(Banc.Comp<Button>("BoutonValiderInfos").interactable);
        // A valid phone alone is not enough; the postcode is needed too.
        banc.Run("type InputTelephone 0710100001");
        Assert.False(Banc.Comp<Button>("BoutonValiderInfos").interactable);
        banc.Run("type InputCP 38100");
        Assert.True(Banc.Comp<Button>("BoutonValiderInfos").interactable);
        // The leading 0 has been dropped, so 0710100001 shows as 710100001. Later invalid input,
        // such as 1234 or a 10-digit number starting with 6, is refused without an error and
        // leaves the field unchanged.
        banc.Run("type InputTelephone 1234");
        Assert.Equal("710100001", Banc.Comp<InputField>("InputTelephone").text);
        Assert.DoesNotContain("error", banc.Run("type InputTelephone 6123456789"));
        Assert.Equal("710100001", Banc.Comp<InputField>("InputTelephone").text);

        banc.Run("click BoutonValiderInfos");
        banc.Attendre();
        var projet = Banc.Store.LireProjet(accueil.id_projet);
        // The stored phone is +, the international prefix and the field: +33 then 710100001.
        Assert.Equal("+33710100001", (string)projet["telephone"]);
        // The cartouche shows the new code and today's date, while the header shows the numeric
        // project id.
        Assert.Equal("- Code " + Code() + " du " + DateTime.Now.ToString("dd/MM/yyyy"), Banc.Texte("CartoucheCodeProjet"));
        Assert.Equal(accueil.id_projet.ToString(), Banc.Texte("CartoucheCodeProjetHeader"));
        Assert.Equal("- Martin - Lyon - 38100", Banc.Texte("CartoucheVilleCP"));
        Assert.Equal("Martin - Lyon - 38100", Banc.Texte("HeaderCPVille"));
        Assert.False(Actif("CanvasAccueil"));
        Assert.True(Actif("BoutonsHeader"));
        banc.Dispose();

        // Belgique : 8 chiffres et code postal de 4 chiffres complété d'un 0.
        banc = Demarrer();
        banc.Run("call accueil nouveauProjet", "type InputNom Durand", "type InputTelephoneInternational 32",
            "type InputTelephone 41010001", "type InputCP 1000", "type InputVille Bruxelles");
        Assert.True(Banc.Comp<Button>("BoutonValiderInfos").interactable);
        // Prefix 32 accepts an 8-digit phone and pads a 4-digit postcode to 5 digits, so 1000
        // becomes 01000.
        Assert.Equal("01000", accueil.CodePostal);
        banc.Dispose();
    }

    [Fact]
    public void UnContactConnuConfirmeLeCodeRecuParSMS()
    {
        // The first creation registers the contact. The second, with the same phone and postcode,
        // is treated as known and asks for the SMS code.
        NouveauProjet("710200001", "38200").Dispose();
        var banc = NouveauProjet("710200001", "38200");
        Assert.True(Actif("PanneauSMS"));
        string sms = banc.Outbox().Last();
        Assert.Equal("SMS +33710200001: code " + Code(), sms);

        banc.Run("click BoutonRenvoiCode");
        banc.Attendre();
        // Resending repeats the identical SMS line and hides the resend button.
        Assert.Equal(sms, banc.Outbox().Last());
        Assert.False(Actif("BoutonRenvoiCode"));

        int id = accueil.id_projet;
        // Entering the code taken from the cartouche confirms it, and the project id does not
        // change.
        banc.Run("type InputCodeSMS " + Code(), "click BoutonValiderCode");
        banc.Attendre();
        Assert.Equal(id.ToString(), Banc.Texte("CartoucheCodeProjetHeader"));
        Assert.False(Actif("CanvasAccueil"));
        Assert.True(Actif("BoutonsHeader"));
        banc.Dispose();
    }

    [Fact]
    public void UnCodeOublieEstRenvoyeParSMS()
    {
        var banc = NouveauProjet("710300001", "38300");
        string code = Code();
        banc.Dispose();
        banc = Demarrer();
        // The reminder is matched by international prefix, phone and postcode, and the code is
        // sent again by SMS.
        banc.Run("call accueil ouvrirProjet", "call accueil oubliCode", "type InputRappelTelephoneInternational 33",
            "type InputRappelTel 710300001", "type InputRappelCP 38300", "click BoutonEnvoyerRappel");
        banc.Attendre();
        Assert.Equal("SMS +33710300001: code " + code, banc.Outbox().Last());
        banc.Dispose();
    }

    [Fact]
    public void LaPremiereSauvegardeEcritLeProjetLaSuivanteUneVariante()
    {
        var banc = NouveauProjet("710400001", "38400");
        int id = accueil.id_projet;
        Configurer(banc);
        banc.Run("click BoutonSauvegarder");
        banc.Attendre();
        Assert.True(Actif("AlerteSave"));
        // The first save writes each section of the project. The 40 typed for length is stored as
        // 4000, and the 2 m brazilian goal as 200.
        Assert.Equal(4000, (int)Banc.Store.Section(id, "track")["longueurTerrain"]);
        var globales = Banc.Store.Section(id, "globals");
        Assert.False((bool)globales["bVolley"]);
        Assert.Equal(200, (int)globales["largeurButBresilienGauche"]);
        Assert.Equal(2, (int)globales["hauteurCadresDefaut0"]);
        Assert.Equal(5, (int)Banc.Store.Section(id, "colors")["poteaux"]);
        Assert.Equal(2, (int)Banc.Store.Section(id, "grids")[0]["perso"]);
        Assert.Contains(Banc.Store.Section(id, "posts").AsArray(), p => (int)p["palissadeFronton"] == 0 && (int)p["indice"] == 11);
        Assert.Equal("accessoirePoubelle", (string)Banc.Store.Section(id, "accessories")[0]["name"]);

        // Saving again creates a variant: a new project whose id_projet_parent is the first id,
        // with its own globals, captioned Variante 1 and labelled v.1.
        banc.Run("click BoutonSauvegarderQuitter");
        banc.Attendre();
        Assert.True(Actif("AlerteSaveEtQuit"));
        Assert.Equal(id, (int)Banc.Store.LireProjet(accueil.id_projet)["id_projet_parent"]);
        Assert.NotNull(Banc.Store.Section(accueil.id_projet, "globals"));
        Assert.Equal("Variante 1 créée à l'instant", Banc.Comp<Dropdown>("DropVariantes").captionText.text);
        Assert.EndsWith(" v.1", Banc.Texte("CartoucheCodeProjet"));
        banc.Dispose();
    }

    [Fact]
    public void OuvrirParCodeRestaureLaConfiguration()
    {
        var banc = NouveauProjet("710500001", "38500");
        Configurer(banc);
        banc.Run("click BoutonSauvegarder");
        banc.Attendre();
        string code = Code();
        banc.Dispose();

        // A fresh bench opened by code restores every Configurer setting, down to the cloned bin
        // under palissadeBas.
        banc = Ouvrir(code);
        Assert.False(Actif("PanneauWait"));
        Assert.Equal(code, Banc.Texte("CartoucheCodeProjetHeader"));
        Assert.Equal("40", Banc.Comp<InputField>("inputlLongueurTerrain").text);
        Assert.False(Banc.Comp<Toggle>("ToggleVolley").isOn);
        Assert.True(Banc.Comp<Toggle>("TogglebbGauche2").isOn);
        Assert.True(Banc.Comp<Toggle>("ToggleHauteurGrilles01").isOn);
        Assert.Equal(2, Banc.Comp<grille>("PalissadeHaut/2/0").perso);
        Assert.True(Banc.Comp<poteau>("PalissadeHaut/3").bDouble);
        Assert.Equal(5, Banc.Comp<majUIcouleurs>("majUIcouleurs").indiceCouleurPoteaux);
        Assert.NotNull(Banc.Objet("palissadeBas/accessoirePoubelle(Clone)"));
        banc.Dispose();

        // An unknown code leaves the open panel up and reports a network error in TexteVersion.
        banc = Ouvrir("CODEFAUX");
        Assert.True(Actif("PanneauOuvrir"));
        Assert.Equal("Une erreur réseau est survenue. Veuillez reessayer plus tard.", Banc.Texte("TexteVersion"));
        banc.Dispose();
    }

    [Fact]
    public void ChoisirVersionDeBaseRechargeLaBase()
    {
        var banc = NouveauProjet("710600001", "38600");
        // The two saves give a base version with volley off and variant 1 with volley on.
        banc.Run("toggle ToggleVolley off", "click BoutonSauvegarder");
        banc.Attendre();
        banc.Run("toggle ToggleVolley on", "click BoutonSauvegarder");
        banc.Attendre();
        string code = Code();
        banc.Dispose();

        banc = Ouvrir(code);
        var variantes = Banc.Comp<Dropdown>("DropVariantes");
        Assert.Equal(new[] { "Version de Base", "Variante 1 du " + DateTime.Now.ToString("dd/MM/yyyy") },
            variantes.options.Select(o => o.text));
        // Opening by code selects variant 1, so volley is on. Choosing entry 0 then reloads the
        // base with volley off and the v.0 label.
        Assert.Equal(1, variantes.value);
        Assert.True(Banc.Comp<Toggle>("ToggleVolley").isOn);
        banc.Run("choose DropVariantes 0");
        banc.Attendre();
        Assert.False(Banc.Comp<Toggle>("ToggleVolley").isOn);
        Assert.EndsWith(" v.0", Banc.Texte("CartoucheCodeProjet"));
        Assert.False(Actif("PanneauWait"));
        banc.Dispose();
    }

    // Le schéma du lien profond, lu dans le code d'accueil.Start.
    static string Schema()
    {
        // Scans the IL bytes of every method in accueil's non-public nested types. At each
        // position it checks a one-byte marker followed by a four-byte token, resolves the token
        // as a string through the module and returns the first string ending in "://". The loop
        // bound keeps i + 4 inside the array, and a method with no body yields an empty array. It
        // throws if nothing matches.
        foreach (Type t in typeof(accueil).GetNestedTypes(BindingFlags.NonPublic))
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
            {
                byte[] il = m.GetMethodBody()?.GetILAsByteArray() ?? new byte[0];
                for (int i = 0; i + 4 < il.Length; i++)
                    if (il[i] == 0x72 && il[i + 4] == 0x70 && m.Module.ResolveString(BitConverter.ToInt32(il, i + 1)) is string s && s.EndsWith("://"))
                        return s;
            }
        throw new InvalidOperationException("schéma introuvable");
    }

    static string Chiffrer(string texte, string cle)
    {
        using Aes aes = Aes.Create();
        // The key is the UTF-8 bytes of the text, so a 32-character hex string gives a 32-byte
        // AES-256 key. The IV is 16 zero bytes and is passed again to EncryptCbc, which pads with
        // PKCS7 by default.
        aes.Key = Encoding.UTF8.GetBytes(cle);
        aes.IV = new byte[16];
        return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(texte), aes.IV));
    }

    [Fact]
    public async Task UnLienProfondChiffreOuvreLeProjet()
    {
        var banc = NouveauProjet("710700001", "38700");
        banc.Run("toggle ToggleVolley off", "click BoutonSauvegarder");
        banc.Attendre();
        string code = Code();
        int id = accueil.id_projet;
        banc.Dispose();

        // 16 random bytes become 32 hex characters, and that text is the key on both sides.
        string cle = Convert.ToHexString(RandomNumberGenerator.GetBytes(16));
        string payload = Chiffrer("{\"id_projet\":" + id + ",\"id_parent\":" + id + ",\"code\":\"" + code + "\"}", cle);
        // The application runs as its own process, started on the deep link. DOTNET_HOST_PATH
        // names the dotnet host when it is set; otherwise dotnet is looked up on the PATH.
        var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        psi.ArgumentList.Add(typeof(SceneBuilder).Assembly.Location);
        psi.ArgumentList.Add(Schema() + "open?payload=" + Uri.EscapeDataString(payload));
        // The child gets the bench's API and upload addresses, plus the same key, through its
        // environment.
        psi.Environment["API_URL"] = Banc.Adresse + "/api/";
        psi.Environment["UPLOAD_URL"] = Banc.Adresse + "/upload";
        psi.Environment["DEEPLINK_KEY"] = cle;
        using var hote = Process.Start(psi);
        // Standard error is read concurrently so a full error pipe cannot stall the child while
        // standard output is being read.
        var journal = hote.StandardError.ReadToEndAsync();
        // Commands go to standard input; closing it ends the list, and the output then holds one
        // line per show.
        hote.StandardInput.WriteLine("wait 10");
        hote.StandardInput.WriteLine("show CartoucheCodeProjetHeader");
        hote.StandardInput.WriteLine("show ToggleVolley");
        hote.StandardInput.WriteLine("show PanneauWait");
        hote.StandardInput.Close();
        string sortie = await hote.StandardOutput.ReadToEndAsync();
        await hote.WaitForExitAsync();
        await journal;

        // The header code, volley off and no wait panel show that the project was opened from the
        // payload's id and code.
        Assert.Contains("CartoucheCodeProjetHeader active pos=(0, 0, 0) text=\"" + code + "\"", sortie);
        Assert.Contains("ToggleVolley active pos=(0, 0, 0) isOn=false", sortie);
        Assert.Contains("PanneauWait inactive", sortie);
    }
}
