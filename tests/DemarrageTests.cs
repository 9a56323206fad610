/*
 * Checks the startup version request. Each scenario sets the server's VERSION, ACTIF, VIDEO_AIDE
 * and PLATINES values before the bench starts, then reads the TexteVersion message and the options
 * it turns on or off.
 */
using Xunit;

// J01 : au démarrage, savePHP.Start demande la version au serveur.
public class DemarrageTests
{
    static string Demarrer(string version, string actif, string videoAide, string platines, out Banc banc)
    {
        // Set before new Banc, because the request is sent as the bench starts.
        Banc.Configurer("VERSION", version);
        Banc.Configurer("ACTIF", actif);
        Banc.Configurer("VIDEO_AIDE", videoAide);
        Banc.Configurer("PLATINES", platines);
        banc = new Banc();
        banc.Attendre();
        return Banc.Texte("TexteVersion");
    }

    [Fact]
    public void LaVersionDuServeurDonneLeMessageEtLesOptions()
    {
        Banc banc;
        Assert.Equal("Vous disposez de la dernière version de l'application : 1.0", Demarrer("1.0", "true", "", "true", out banc));
        // An empty help video URL keeps the video mask shown, and PLATINES true leaves the platine
        // toggle usable.
        Assert.True(Banc.Objet("MasqueVideoAide").activeSelf);
        Assert.True(Banc.Comp<UnityEngine.UI.Toggle>("TogglePlatine").interactable);
        banc.Dispose();

        // The application is at 1.0, so a server at 2.0 reports it out of date and TexteVersion
        // ends with the server's version.
        Assert.Contains("n'est pas à jour (1.0)", Demarrer("2.0", "true", "https://aide.example/video", "false", out banc));
        Assert.EndsWith(": 2.0", Banc.Texte("TexteVersion"));
        Assert.False(Banc.Objet("MasqueVideoAide").activeSelf);
        Assert.False(Banc.Comp<UnityEngine.UI.Toggle>("TogglePlatine").interactable);
        Assert.True(Banc.Objet("BloqueInputPlatines").activeSelf);
        // Un contrôle désactivé ou caché refuse l'événement, comme au clic d'un utilisateur.
        Assert.StartsWith("error: toggle TogglePlatine on", banc.Run("toggle TogglePlatine on"));
        Assert.False(Global.bPlatine);
        Assert.StartsWith("error: click BoutonSauvegarder", banc.Run("click BoutonSauvegarder"));
        banc.Run("call Global lancerAideVideo");
        Assert.Contains("OpenURL https://aide.example/video", banc.Sortie.ToString());
        banc.Dispose();

        // ACTIF false blocks the application even when the version matches.
        Assert.Equal("L'application est bloquée. Veuillez contacter nos services.", Demarrer("1.0", "false", "", "true", out banc));
        banc.Dispose();
        // Starts once more with the first scenario's values, so the configuration is no longer the
        // blocked one when the test ends.
        Demarrer("1.0", "true", "", "true", out banc);
        banc.Dispose();
    }

    [Fact]
    public void SansServeurLeTexteDitLErreurReseau()
    {
        // The bench points at a loopback API address where the request fails, so the connection
        // error text is shown.
        var banc = new Banc("http://127.0.0.1:9/api/");
        banc.Attendre();
        Assert.Equal("Une erreur de connexion est survenue. Veuillez reessayer plus tard.", Banc.Texte("TexteVersion"));
        banc.Dispose();
    }
}
