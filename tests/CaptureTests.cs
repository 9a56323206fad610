/*
 * Drives the screenshot, e-mail, project thumbnail, background photo and camera features through a
 * Banc test bench. Each test issues text commands with Run and lets pending work finish with
 * Attendre. It then asserts on scene objects, on static fields such as savePHP.lastScreenshotURL
 * and Global flags, and on the bench's Store, Outbox and Sortie. Global flags are assigned
 * directly, just before the commands that read them. Image sizes are taken from the raw PNG bytes
 * with Taille rather than by loading the image.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J23, J24, J25 : capture d'écran, envoi par e-mail, miniature du projet, photo de fond et caméra.
public class CaptureTests
{
    // Largeur et hauteur lues dans l'en-tête IHDR d'un PNG.
    static (int, int) Taille(byte[] png)
    {
        // PNG stores width and height as big-endian 32-bit integers after the 8-byte signature and
        // the IHDR chunk's length and type, hence offsets 16 and 20; bytes 00 00 02 80 read as
        // 640.
        int Lire(int i) => png[i] << 24 | png[i + 1] << 16 | png[i + 2] << 8 | png[i + 3];
        return (Lire(16), Lire(20));
    }

    static byte[] ImageServeur(string url)
    {
        // The image is looked up by the URL's last path segment: a URL ending in /images/a.png
        // looks up a.png, and a URL with no slash is used whole because LastIndexOf returns -1.
        return Banc.Store.Image(url.Substring(url.LastIndexOf('/') + 1)).Value.Octets;
    }

    /// <summary>
    /// Starts a bench, lets its startup finish, then triggers takeScreenshot without waiting, so
    /// callers can check the interface while the upload is still pending.
    /// </summary>
    static Banc Capture()
    {
        var banc = new Banc();
        banc.Attendre();
        banc.Run("call screenshot takeScreenshot");
        return banc;
    }

    [Fact]
    public void LaCaptureDUnUtilisateurEstEnvoyeeAuServeur()
    {
        var banc = Capture();
        // Checked before Attendre, so this is the state during the capture: header hidden,
        // cartouche fully opaque.
        Assert.False(Banc.Objet("CanvasHeader").activeSelf);
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("CanvasCartouche").alpha);
        banc.Attendre();
        Assert.StartsWith(Banc.Adresse + "/images/", savePHP.lastScreenshotURL);
        // The uploaded capture is twice the screen size in each dimension, so 1280 x 720 gives
        // 2560 x 1440.
        Assert.Equal((Screen.width * 2, Screen.height * 2), Taille(ImageServeur(savePHP.lastScreenshotURL)));
        // Once the upload is done, the header returns, the cartouche is hidden again and the
        // web-player screenshot alert shows with the wait panel gone.
        Assert.True(Banc.Objet("CanvasHeader").activeSelf);
        Assert.Equal(0f, Banc.Comp<CanvasGroup>("CanvasCartouche").alpha);
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("PanelAlertes").alpha);
        Assert.True(Banc.Objet("AlerteScreenWebPlayer").activeSelf);
        Assert.False(Banc.Objet("PanneauWait").activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void UnEnvoiRateRendLInterfaceSansAnnoncerDeCapture()
    {
        // Port 0 makes the system pick a free loopback port; the listener is stopped at once so
        // HttpListener can take that port for the page URL.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        port.Start();
        string page = "http://127.0.0.1:" + ((System.Net.IPEndPoint)port.LocalEndpoint).Port + "/";
        port.Stop();
        using var http = new System.Net.HttpListener();
        http.Prefixes.Add(page);
        http.Start();
        // Only one request is awaited and it is answered with HTML, which is not JSON; the using
        // declaration stops the listener when the test ends.
        http.GetContextAsync().ContinueWith(t => { t.Result.Response.OutputStream.Write("<html>OK</html>"u8); t.Result.Response.Close(); });
        // Refusée par le serveur, puis reçue avec une réponse qui n'est pas du JSON.
        foreach (string url in new[] { Banc.Adresse + "/inconnu", page })
        {
            var banc = new Banc();
            banc.Attendre();
            // Setting screenShotURL on the camera's takeScreenshot component is what sends the
            // upload to each failing endpoint.
            Banc.Comp<takeScreenshot>("MainCamera").screenShotURL = url;
            banc.Run("call screenshot takeScreenshot");
            banc.Attendre();
            // In both failure cases the header comes back, and neither the wait panel nor the
            // screenshot alert stays visible.
            Assert.True(Banc.Objet("CanvasHeader").activeSelf);
            Assert.False(Banc.Objet("PanneauWait").activeSelf);
            Assert.False(Banc.Objet("AlerteScreenWebPlayer").activeSelf);
            banc.Dispose();
        }
    }

    [Fact]
    public void LEmailPorteLAdresseDeLaCaptureEtExigeUnArobase()
    {
        var banc = Capture();
        banc.Attendre();
        // Read after Attendre so it holds the URL the upload produced, which the e-mail must
        // carry.
        string url = savePHP.lastScreenshotURL;
        banc.Run("type InputScreenEmail client@exemple.fr", "call savePHP sendEmail");
        banc.Attendre();
        Assert.Contains(banc.Outbox(), l => l.StartsWith("EMAIL to client@exemple.fr: " + url));
        Assert.True(Banc.Objet("PanelMailOK").activeSelf);

        // Counting the outbox before the address without @ proves that nothing is sent, not only
        // that the error panel appears.
        int envois = banc.Outbox().Length;
        banc.Run("type InputScreenEmail client.exemple.fr", "call savePHP sendEmail");
        banc.Attendre();
        Assert.True(Banc.Objet("PanelMailERROR").activeSelf);
        Assert.Equal(envois, banc.Outbox().Length);

        banc.Run("click BoutonVoirImage");
        // Opening a URL shows up in the bench output as OpenURL followed by the address, here the
        // capture's.
        Assert.Contains("OpenURL " + url, banc.Sortie.ToString());
        banc.Dispose();
    }

    [Fact]
    public void LaMiniatureDuProjetPorteLIdDeVariante()
    {
        // TerrainTests.Ouvrir gives a bench with a project open; its id_projet names the thumbnail
        // file.
        var banc = TerrainTests.Ouvrir();
        banc.Run("click BoutonMiniature");
        // The main camera is off while the thumbnail renders, before Attendre, and on again
        // afterwards.
        Assert.False(Banc.Comp<Camera>("MainCamera").enabled);
        banc.Attendre();
        // The thumbnail is half the screen size, so 1280 x 720 gives 640 x 360, and it is stored
        // as projet<id>.png.
        Assert.Equal((Screen.width / 2, Screen.height / 2), Taille(Banc.Store.Image("projet" + accueil.id_projet + ".png").Value.Octets));
        Assert.True(Banc.Comp<Camera>("MainCamera").enabled);
        Assert.False(Banc.Comp<Camera>("CameraScreenshot").enabled);
        Assert.False(Banc.Objet("AlerteScreenWebPlayer").activeSelf);
        // A thumbnail sets no screenshot URL; null and empty both pass.
        Assert.Equal("", savePHP.lastScreenshotURL ?? "");
        banc.Dispose();
    }

    [Fact]
    public void LaCaptureDUnAdminEstEcriteDansSesImages()
    {
        // The admin capture goes under the directory named by XDG_PICTURES_DIR. It is pointed at a
        // fresh temp directory, and the variable is restored in finally even if an assertion
        // fails.
        string dossier = Directory.CreateTempSubdirectory().FullName;
        string avant = Environment.GetEnvironmentVariable("XDG_PICTURES_DIR");
        Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", dossier);
        try
        {
            var banc = new Banc();
            banc.Attendre();
            Global.bAdmin = true;
            banc.Run("call screenshot takeScreenshot");
            banc.Attendre();
            // The capture lies inside exactly one subdirectory; Single throws if there are none or
            // several.
            string[] fichiers = Directory.GetFiles(Directory.GetDirectories(dossier).Single(), "*.png");
            Assert.Single(fichiers);
            Assert.Equal((Screen.width * 2, Screen.height * 2), Taille(File.ReadAllBytes(fichiers[0])));
            // Admins get the AlerteScreen alert, and the header is restored as it is for users.
            Assert.True(Banc.Objet("AlerteScreen").activeSelf);
            Assert.True(Banc.Objet("CanvasHeader").activeSelf);
            banc.Dispose();
        }
        finally
        {
            Environment.SetEnvironmentVariable("XDG_PICTURES_DIR", avant);
            Directory.Delete(dossier, true);
        }
    }

    [Fact]
    public void LaPhotoDeFondEstReserveeAuxAdmins()
    {
        var banc = new Banc();
        banc.Attendre();
        // Without Global.bAdmin, the import button only raises the admin alert on the visible
        // alerts panel.
        banc.Run("click BoutonImporterPhoto");
        Assert.True(Banc.Objet("AlerteAdmin").activeSelf);
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("PanelAlertes").alpha);
        // After clicking AlerteAdmin/1, the preset-photo button is refused the same way: no file
        // browser opens and the photo choice canvas stays hidden.
        banc.Run("click AlerteAdmin/1", "click BoutonPhoto");
        Assert.True(Banc.Objet("AlerteAdmin").activeSelf);
        Assert.DoesNotContain("FileBrowser open", banc.Sortie.ToString());
        Assert.Equal(0f, Banc.Comp<CanvasGroup>("CanvasPhotosChoix").alpha);
        banc.Dispose();
    }

    [Fact]
    public void UnAdminPoseEtEffaceUnePhotoEtRetrouveLaCameraApresUnAbandon()
    {
        string photo = Path.Combine(Path.GetTempPath(), "fond-" + Guid.NewGuid() + ".png");
        // A 64 x 32 texture is encoded to a temp PNG; its width of 64 identifies the imported
        // sprite later.
        File.WriteAllBytes(photo, new Texture2D(64, 32, TextureFormat.RGB24, false).EncodeToPNG());
        var banc = new Banc();
        banc.Attendre();
        Global.bAdmin = true;
        var orbite = Banc.Comp<UltimateOrbitCamera>("MainCamera");

        banc.Run("click BoutonImporterPhoto");
        // Opening the file browser disables orbit control; loading the chosen file turns it back
        // on.
        Assert.False(orbite.enabled);
        banc.Run("file " + photo);
        banc.Attendre();
        Image fond = Banc.Comp<Image>("ImageFond");
        Assert.True(fond.enabled);
        Assert.Equal(64, fond.sprite.texture.width);
        Assert.True(Banc.Objet("TexteEffacer").activeSelf);
        Assert.True(orbite.enabled);

        // With a photo set, the same button clears it, restoring the pixelBleu sprite and the
        // import label.
        banc.Run("click BoutonImporterPhoto");
        Assert.Equal("pixelBleu", fond.sprite.name);
        Assert.True(Banc.Objet("TexteImporter").activeSelf);

        Global.bAccessoiresEffacables = true;
        // A file command with no path abandons the browser. The flag survives, and the camera
        // comes back with a 45 degree field of view.
        banc.Run("click BoutonImporterPhoto", "file");
        Assert.True(Global.bAccessoiresEffacables);
        Assert.True(orbite.enabled);
        Assert.True(Banc.Comp<Camera>("MainCamera").enabled);
        Assert.Equal(45f, Banc.Comp<Camera>("MainCamera").fieldOfView);
        banc.Dispose();
        File.Delete(photo);
    }

    [Fact]
    public void UneScenePreregleeRemplaceLaVueEtLaHauteurSeCumule()
    {
        var banc = new Banc();
        banc.Attendre();
        // Both flags are set first so the preset can be seen clearing bAccessoiresEffacables and
        // the return can be seen restoring it.
        Global.bAdmin = true;
        Global.bAccessoiresEffacables = true;
        banc.Run("click BoutonPhoto");
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("CanvasPhotosChoix").alpha);
        // The village preset switches rendering to CamVillage: the main camera is off, the
        // cartouche canvas renders through CamVillage and the footer is hidden.
        banc.Run("click BoutonPhotoVillage");
        Assert.False(Global.bAccessoiresEffacables);
        Assert.True(Banc.Objet("CamVillage").activeSelf);
        Assert.False(Banc.Comp<Camera>("MainCamera").enabled);
        Assert.Same(Banc.Comp<Camera>("CamVillage"), Banc.Comp<Canvas>("CanvasCartouche").worldCamera);
        Assert.Equal(0f, Banc.Comp<CanvasGroup>("CanvasFooter").alpha);
        // A second click on BoutonPhoto reverts all of it, including the flag.
        banc.Run("click BoutonPhoto");
        Assert.False(Banc.Objet("CamVillage").activeSelf);
        Assert.True(Banc.Comp<Camera>("MainCamera").enabled);
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("CanvasFooter").alpha);
        Assert.True(Global.bAccessoiresEffacables);

        // The second call adds to the first instead of replacing it; positions are compared to
        // three decimals.
        banc.Run("call importTexture changeHauteurCamera 2", "call importTexture changeHauteurCamera 2");
        Assert.Equal(11f, Banc.Objet("MainCamera").transform.position.y, 3);
        Assert.Equal(2f, Banc.Objet("CibleCamera").transform.position.y, 3);
        banc.Run("toggle ToggleBloquerCamera on");
        Assert.True(Global.bBloquerCamera);
        banc.Dispose();
    }
}
