/*
 * Checks view modes, the full-screen switch, help video, quitting, restart, panel animations and
 * small scene behaviours. Most Facts open a project through TerrainTests.Ouvrir, then read camera
 * culling masks, canvas groups, statics and the bench's Sortie log. Unlike Jouer, banc.Run here
 * neither checks for "error" nor waits for frames unless a line asks. One Fact starts Host.dll as
 * a separate process and quits it through its standard input.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J26, J27, J28, J31, J32 : modes de vue, fenêtre, redémarrage, animations des panneaux et petits comportements.
public class VuesTests
{
    /// <summary>
    /// The shift binds tighter than &amp;, so this tests the layer's single bit. A layer numbered
    /// 8, for example, is bit 256 of the mask.
    /// </summary>
    static bool Voit(Camera camera, string layer) => (camera.cullingMask & 1 << LayerMask.NameToLayer(layer)) != 0;

    [Fact]
    public void LesModesDeVueRetirentEtRendentLesCouches()
    {
        var banc = TerrainTests.Ouvrir();
        Camera principale = Banc.Comp<Camera>("MainCamera");
        // The camera under the left fronton's butFronton, found even if inactive.
        Camera but = Banc.Comp<fronton>("FrontonGauche").butFronton.GetComponentsInChildren<Camera>(true)[0];

        banc.Run("toggle ToggleAfficherPalissadesSeules on");
        Assert.False(Voit(principale, "Palissades"));
        // The palissade-only mode removes the Palissades layer from the fronton camera too, not
        // just the main one.
        Assert.False(Voit(but, "Palissades"));
        Assert.True(Voit(principale, "Frontons"));
        banc.Run("toggle ToggleAfficherPalissadesSeules off");
        Assert.True(Voit(principale, "Palissades"));

        banc.Run("toggle ToggleAfficherFrontonsSeuls on");
        // Turning the frontons-only mode on also switches the palissade toggle on, which hides
        // both layers.
        Assert.True(Banc.Comp<Toggle>("ToggleAfficherPalissadesSeules").isOn);
        Assert.False(Voit(principale, "Frontons"));
        Assert.False(Voit(principale, "Palissades"));
        banc.Run("toggle ToggleAfficherFrontonsSeuls off");
        Assert.True(Voit(principale, "Frontons"));
        // With both modes off again, the mask is -1, meaning every layer bit is set.
        Assert.Contains("cullingMask=-1", banc.Run("toggle ToggleAfficherPalissadesSeules off", "show MainCamera"));

        banc.Run("toggle ToggleDimensions on");
        Assert.Equal(1f, Banc.Comp<CanvasGroup>("PanneauDimensions").alpha);
        // The dimensions panel shows and the masking toggle is hidden and made non-interactive.
        Assert.Equal(0f, Banc.Comp<CanvasGroup>("ToggleMasquages").alpha);
        Assert.False(Banc.Comp<CanvasGroup>("ToggleMasquages").interactable);
        banc.Dispose();
    }

    [Fact]
    public void LePleinEcranBasculeEtLaVideoDAideSOuvre()
    {
        // Set before opening so the help button reads it. It is cleared at the end so later Facts
        // see the empty value.
        Banc.Configurer("VIDEO_AIDE", "https://aide.example/video");
        var banc = TerrainTests.Ouvrir();
        banc.Run("click BoutonPleinEcran");
        Assert.False(Screen.fullScreen);
        // The first click leaves full screen for a 960 × 600 window, and the second click restores
        // full screen.
        Assert.Equal((960, 600), (Screen.width, Screen.height));
        banc.Run("click BoutonPleinEcran");
        Assert.True(Screen.fullScreen);
        banc.Run("click BoutonAideVideo");
        Assert.Contains("OpenURL https://aide.example/video", banc.Sortie.ToString());
        banc.Dispose();
        Banc.Configurer("VIDEO_AIDE", "");
    }

    [Fact]
    public void QuitterArreteLeProgramme()
    {
        // The host is started from the test output directory with every stream redirected.
        var info = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true
        };
        info.Environment["API_URL"] = "http://127.0.0.1:9/api/";
        using var hote = Process.Start(info);
        hote.BeginOutputReadLine();
        // Asynchronous reading keeps the output pipes drained, so the child does not block on a
        // full buffer.
        hote.BeginErrorReadLine();
        // The host must still be running after 1 s, which shows it does not exit by itself.
        Assert.False(hote.WaitForExit(1000));
        hote.StandardInput.WriteLine("call Global QuitterAppli");
        hote.StandardInput.Flush();
        // Waits up to 20 s. A hung host is killed before the assertion so it is not left running.
        bool fini = hote.WaitForExit(20000);
        if (!fini) hote.Kill();
        Assert.True(fini);
    }

    [Fact]
    public void LeRedemarrageRemetLesStatiquesEtRebatitLaScene()
    {
        var banc = TerrainTests.Ouvrir();
        GameObject ancienne = Banc.Objet("PalissadeHaut");
        Assert.True(ancienne.transform.childCount > 0);
        Assert.NotEqual(0, accueil.telephone);
        accueil.tabIdVariantes.Add(5);
        Global.bPlatine = false;
        Assert.DoesNotContain("error", banc.Run("type inputlLongueurTerrain 26", "type inputlLargeurTerrain 13"));
        // The inputs are in metres and the statics in centimetres: 26 gives 2600.
        Assert.Equal((2600, 1300), (piste.longueurTerrain, piste.largeurTerrain));

        banc.Run("call Global restartGame");
        banc.Attendre();
        // After restartGame, the static fields of accueil and Global go back to their defaults
        // whatever was set before.
        Assert.Equal(0, accueil.telephone);
        Assert.Equal("0", accueil.CodePostal);
        Assert.Equal(0, accueil.id_projet);
        Assert.Empty(accueil.tabIdVariantes);
        Assert.True(Global.bPlatine);
        Assert.Equal((3000, 1500), (piste.longueurTerrain, piste.largeurTerrain));
        // The scene is rebuilt as new objects: PalissadeHaut is a different instance with no
        // children yet, and the welcome panel is shown.
        Assert.NotSame(ancienne, Banc.Objet("PalissadeHaut"));
        Assert.Equal(0, Banc.Objet("PalissadeHaut").transform.childCount);
        Assert.True(Banc.Objet("PanneauAccueil").activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void LesPanneauxEtMenusJouentLeursAnimations()
    {
        var banc = TerrainTests.Ouvrir();
        banc.Run("toggle ToggleReglages on", "toggle ToggleReglages off", "toggle ToggleReglagesAutres on",
            "toggle ToggleMasquerEtape2 on", "toggle ToggleOuvrirPanneau33 on");
        // Every Motion line of the sequence is looked for in the cumulative log, so their relative
        // order is not checked.
        string sortie = banc.Sortie.ToString();
        Assert.Contains("Motion PanelReglages Play Motion1-off", sortie);
        Assert.Contains("Motion PanelReglages Rewind Motion1-off", sortie);
        Assert.Contains("Motion PanelReglages Rewind Motion2-on", sortie);
        Assert.Contains("Motion PanelReglages Play Motion2-masquer", sortie);
        Assert.Contains("Motion PanelE33 Play MotionP3-3", sortie);

        banc.Run("toggle ToggleMenuFichier on");
        Assert.Contains("Animation MenuDeroulantFichier Play AnimMenusDeroulants", banc.Sortie.ToString());
        // Opening the menu plays its animation and lets it take raycasts. Closing plays the
        // reverse and stops them.
        Assert.True(Banc.Comp<CanvasGroup>("MenuDeroulantFichier").blocksRaycasts);
        banc.Run("toggle ToggleMenuFichier off");
        Assert.Contains("Play AnimMenusDeroulantsReverse", banc.Sortie.ToString());
        Assert.False(Banc.Comp<CanvasGroup>("MenuDeroulantFichier").blocksRaycasts);

        // Opening a footer menu switches its sprite to the _1 variant, and closing switches it
        // back to _0.
        Assert.Contains("sprite=footer-etape2-all-536x226_1", banc.Run("call BoutonMenuEtape2 ouvrirMenu", "show BoutonMenuEtape2"));
        Assert.Contains("sprite=footer-etape2-all-536x226_0", banc.Run("call BoutonMenuEtape2 fermerMenu", "show BoutonMenuEtape2"));
        Assert.Contains("sprite=footer-etape3-all-526x226_1", banc.Run("call BoutonMenuEtape3 ouvrirMenu", "show BoutonMenuEtape3"));

        banc.Run("call activeBoutons switchActivePF true");
        // With true, the PF label is dimmed to alpha 0.5 and the PF inputs are locked, while the
        // quarter-circle toggle stays usable. False reverses this, and Toggle12cercle is then
        // disabled.
        Assert.Equal(0.5f, Banc.Comp<Text>("TextePF").color.a);
        Assert.Equal(Color.white, Banc.Comp<Text>("TexteQuartOuDemi").color);
        Assert.False(Banc.Comp<InputField>("inputlLongueurPF").interactable);
        Assert.True(Banc.Comp<Toggle>("Toggle14cercle").interactable);
        banc.Run("call activeBoutons switchActivePF false");
        Assert.Equal(Color.white, Banc.Comp<Text>("TextePF").color);
        Assert.True(Banc.Comp<InputField>("inputlLargeurPF").interactable);
        Assert.False(Banc.Comp<Toggle>("Toggle12cercle").interactable);
        banc.Dispose();
    }

    [Fact]
    public void LesPetitsComportementsSuiventLesImagesEtLesEntrees()
    {
        var banc = new Banc();
        var journal = new StringWriter();
        // The engine log is redirected before frames run, so messages written by scene scripts
        // land in journal.
        Engine.Log = journal;
        banc.Attendre();
        banc.Run("click TMPLinkOpener 500 500");
        Assert.DoesNotContain("OpenURL", banc.Sortie.ToString());
        // Only the click near the corner opens the link.
        banc.Run("click TMPLinkOpener 10 10");
        Assert.Contains("OpenURL https://www.example.com/mentions-legales", banc.Sortie.ToString());

        Vector3 depart = Banc.Objet("PlayerController").transform.position;
        float angle = Banc.Objet("Rotate").transform.eulerAngles.y;
        int dessins = Banc.Comp<Reporter>("ReporterGUI").drawCount;
        // The axis is held for half a second of frames.
        banc.Run("axis Horizontal 1", "wait 0.5", "axis Horizontal 0");
        Assert.InRange(Banc.Objet("PlayerController").transform.position.x - depart.x, 2.4f, 3f);
        Assert.Equal(depart.z, Banc.Objet("PlayerController").transform.position.z, 3);
        // Repeat maps the yaw difference into 0 to 360, so wrapping past 360 still counts. For
        // example, 10 minus 350 gives 20.
        Assert.InRange(Mathf.Repeat(Banc.Objet("Rotate").transform.eulerAngles.y - angle, 360f), 48f, 60f);
        // At least 25 more GUI draws must have occurred during the half second.
        Assert.True(Banc.Comp<Reporter>("ReporterGUI").drawCount >= dessins + 25);

        banc.Run("call test toto");
        Assert.Contains("toto", journal.ToString());
        banc.Dispose();
    }

    [Fact]
    public void UnClicDesactiveLeColliderVisePuisLesCapteursChangentDeCouleur()
    {
        var banc = TerrainTests.Ouvrir();
        var journal = new StringWriter();
        Engine.Log = journal;
        BoxCollider poteau = Banc.Objet("PalissadeHaut").GetComponentsInChildren<poteau>()[3].GetComponentInChildren<BoxCollider>();
        // The world centre of the fourth post's box collider is projected to screen coordinates.
        Vector3 ecran = Camera.main.WorldToScreenPoint(poteau.transform.TransformPoint(poteau.center));
        // The raycast records whichever collider is actually under that point, which is the one
        // expected to be disabled.
        Assert.True(Physics.Raycast(Camera.main.ScreenPointToRay(ecran), out RaycastHit vise));
        // Invariant formatting writes the coordinates with a period whatever the machine's
        // culture.
        banc.Run(FormattableString.Invariant($"mouse {ecran.x} {ecran.y}"), "wait 0.1");
        Assert.False(vise.collider.enabled);
        Assert.Contains(vise.collider.name, journal.ToString());

        capteurAccessoire capteur = Banc.Objet("ConteneurCapteurs1m").GetComponentsInChildren<capteurAccessoire>(true)[0];
        capteur.setMaterial(1);
        // Both 1 and 7 leave the renderer on the shared orange material.
        Assert.Same(capteur.matOrange, capteur.GetComponent<Renderer>().sharedMaterial);
        capteur.setMaterial(7);
        Assert.Same(capteur.matOrange, capteur.GetComponent<Renderer>().sharedMaterial);

        // At least one persoBut under the left fronton, including inactive ones, must be marked as
        // left side.
        Assert.Contains(Banc.Objet("FrontonGauche").GetComponentsInChildren<persoBut>(true), p => p.bCoteGauche);
        banc.Dispose();
    }
}
