/*
 * Checks that registering a new project builds the terrain scene and that the terrain options then
 * reshape it. Ouvrir drives a fresh Banc through the new-project form. Jouer runs event lines,
 * fails on any "error" in their output, then lets frames run. Poteaux, Grilles and Chemin read the
 * built hierarchy back, so each Fact can compare post indices, grille sizes, layers and labels
 * with expected values. Each Fact opens its own bench and disposes of it at its end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J07, J08, J13, J14, J30 : le terrain bâti à l'ouverture d'un nouveau projet, puis ses options.
public class TerrainTests
{
    /// <summary>
    /// Shared by every Ouvrir call in the run. It starts at a random offset from 0 to 999999 and is
    /// post-incremented on each opening, so successive openings submit different numbers.
    /// </summary>
    static int telephone = 610000000 + new System.Random().Next(1000000);

    // Un nouveau projet enregistré (réponse OK du serveur) ouvre l'appli et bâtit le terrain.
    public static Banc Ouvrir()
    {
        var banc = new Banc();
        // Runs frames before the form is driven, as Jouer does after each batch of lines.
        banc.Attendre();
        // The post-increment passes the current number and then advances the counter. The last
        // line validates the form, and Jouer waits for the terrain to be built.
        Jouer(banc, "call accueil nouveauProjet", "type InputNom Dupont", "type InputTelephone " + (telephone++),
            "type InputCP 75001", "type InputVille Paris", "click BoutonValiderInfos");
        return banc;
    }

    // Lance des lignes d'événements, sans erreur, puis laisse tourner les images.
    public static void Jouer(Banc banc, params string[] lignes)
    {
        // A substring check on the whole Run output, so any line containing "error" fails the
        // test.
        Assert.DoesNotContain("error", banc.Run(lignes));
        banc.Attendre();
    }

    // Indices des poteaux d'une ligne, dans l'ordre des enfants.
    public static int[] Poteaux(string ligne)
    {
        // GetComponentsInChildren also returns posts nested deeper. The parent-name filter keeps
        // only direct children of the named line, in hierarchy order.
        return Banc.Objet(ligne).GetComponentsInChildren<poteau>().Where(p => p.transform.parent.name == ligne).Select(p => p.indice).ToArray();
    }

    static grille[] Grilles(string ligne)
    {
        // Only grilles with niveau 1 are kept, and their order is the hierarchy order that the [1]
        // and [2] indexing in the tests relies on.
        return Banc.Objet(ligne).GetComponentsInChildren<grille>().Where(g => g.niveau == 1).ToArray();
    }

    [Fact]
    public void LOuvertureBatitLeTerrainSelonSesDimensions()
    {
        var banc = Ouvrir();
        // Alpha 0 together with the inactive panel means the waiting overlay has been dismissed
        // once the terrain is built.
        Assert.Equal(0f, Banc.Comp<CanvasGroup>("CanvasWait").alpha);
        Assert.False(Banc.Objet("PanneauWait").activeSelf);
        // 30 m : 2800 cm utiles, 113 cases de 25 cm, angles coupés aux cases 1 et 110.
        int[] poteaux30 = { 5, 11, 17, 25, 33, 41, 49, 57, 65, 73, 81, 89, 97, 103, 109 };
        Assert.Equal(poteaux30, Poteaux("PalissadeHaut"));
        Assert.Equal(poteaux30, Poteaux("palissadeBas"));
        // The IEnumerable overload compares element by element in order, so both the angle cases
        // and their order are checked.
        Assert.Equal(new[] { 1, 110 }, Grilles("PalissadeHaut").Where(g => g.bAngle).Select(g => g.indice));
        Assert.Equal("30.8 m", Banc.Texte("ValueLongueur"));
        // 15 m : 57 cases, les cases d'angle restent aux palissades.
        int[] fronton15 = { 5, 9, 15, 23, 35, 43, 49, 53 };
        Assert.Equal(fronton15, Poteaux("FrontonGauche"));
        Assert.Equal(fronton15, Poteaux("FrontonDroite"));
        Assert.NotNull(Banc.Objet("FrontonGauche").GetComponentInChildren<but>());
        Assert.Equal("14.4 m", Banc.Texte("ValueLargeur"));

        // 20 m : 1800 cm utiles, 73 cases.
        Jouer(banc, "type inputlLongueurTerrain 20");
        // Typing 20 in the length field rebuilds the line: 9 posts from case 5 to 69, 8 cases
        // apart.
        Assert.Equal(new[] { 5, 13, 21, 29, 37, 45, 53, 61, 69 }, Poteaux("PalissadeHaut"));
        Assert.Equal(new[] { 1, 70 }, Grilles("palissadeBas").Where(g => g.bAngle).Select(g => g.indice));
        Assert.Equal("20.6 m", Banc.Texte("ValueLongueur"));
        // The cartouche shows the same length as the value label, prefixed with "- ".
        Assert.Equal("- 20.6 m", Banc.Texte("CartoucheLongueurTerrain"));
        Jouer(banc, "type inputlLargeurTerrain 12");
        // Only FrontonDroite is checked after the width becomes 12.
        Assert.Equal(new[] { 5, 9, 17, 29, 37, 41 }, Poteaux("FrontonDroite"));
        Assert.Equal("11.3 m", Banc.Texte("ValueLargeur"));
        banc.Dispose();
    }

    [Fact]
    public void LesAnglesSuiventLeTypeEtRefusentUnTerrainTropCourt()
    {
        var banc = Ouvrir();
        // With straight angles, angleType is 0, no level-1 grille is an angle, and the first post
        // moves to case 1, against 5 on the default terrain.
        Jouer(banc, "toggle ToggleDroit on");
        Assert.Equal(0, Global.angleType);
        Assert.DoesNotContain(Grilles("PalissadeHaut"), g => g.bAngle);
        Assert.Equal(1, Poteaux("PalissadeHaut").First());

        Jouer(banc, "toggle ToggleArrondi on");
        Assert.Equal(1, Global.angleType);
        // Every angle grille must be marked round once the rounded type is chosen.
        Assert.All(Grilles("PalissadeHaut").Where(g => g.bAngle), g => Assert.True(g.bAngleRond));
        Assert.Equal(LayerMask.NameToLayer("Palissades"), Grilles("PalissadeHaut")[0].gameObject.layer);
        // Moving the angles to the fronton clears bAnglesDansPalissade and switches the first
        // level-1 grille of PalissadeHaut from the Palissades layer to the Frontons layer.
        Jouer(banc, "toggle ToggleAngleFronton on");
        Assert.False(Global.bAnglesDansPalissade);
        Assert.Equal(LayerMask.NameToLayer("Frontons"), Grilles("PalissadeHaut")[0].gameObject.layer);

        // Trop court pour des angles arrondis : le type en cours revient.
        Jouer(banc, "toggle ToggleDroit on", "type inputlLongueurTerrain 13");
        // The refusal is not reported as an error, since Jouer passes. Instead angleType stays 0
        // and both toggles revert.
        Jouer(banc, "toggle ToggleArrondi on");
        Assert.Equal(0, Global.angleType);
        Assert.True(Banc.Comp<Toggle>("ToggleDroit").isOn);
        Assert.False(Banc.Comp<Toggle>("ToggleArrondi").isOn);
        banc.Dispose();
    }

    [Fact]
    public void LaHauteurEtLeTypeDesGrillesChangentParLigne()
    {
        var banc = Ouvrir();
        Jouer(banc, "toggle ToggleHauteurGrilles02 on");
        // This toggle sets the static default and resizes only PalissadeHaut. palissadeBas keeps
        // size 1.
        Assert.Equal(3, Global.hauteurCadresDefaut0);
        Assert.All(Grilles("PalissadeHaut"), g => Assert.Equal(3, g.taille));
        // At size 3 the third grille shows its grille3m child.
        Assert.True(Grilles("PalissadeHaut")[2].grille3m.activeSelf);
        Assert.All(Grilles("palissadeBas"), g => Assert.Equal(1, g.taille));

        Jouer(banc, "toggle ToggleHauteurGrilles21 on");
        Assert.All(Grilles("FrontonGauche"), g => Assert.Equal(2, g.taille));
        Jouer(banc, "toggle ToggleHauteurGrilles20 on");
        Assert.All(Grilles("FrontonGauche"), g => Assert.Equal(1, g.taille));
        // After the 20 toggle only FrontonGauche drops to 1, while FrontonDroite keeps 2.
        Assert.All(Grilles("FrontonDroite"), g => Assert.Equal(2, g.taille));

        Jouer(banc, "toggle ToggleRemplissageDefautBois on");
        Assert.Equal(1, Global.typeGrille);
        // The wood default sets typeGrille to 1 and perso to 1 on palissadeBas and FrontonDroite.
        Assert.All(Grilles("palissadeBas").Concat(Grilles("FrontonDroite")), g => Assert.Equal(1, g.perso));
        banc.Dispose();
    }

    [Fact]
    public void UneGrilleEditeeGardeSaHauteurEtSonType()
    {
        var banc = Ouvrir();
        // Taken before editing, so the same instance can be checked after the line-wide changes.
        grille g = Grilles("FrontonGauche")[1];
        Jouer(banc, "toggle ToggleGrillesEditables on");
        Assert.True(Banc.Objet("AlerteGrilleEditable").activeSelf);
        // The click targets the grille by its positional path from Chemin.
        Jouer(banc, "click " + Chemin(g));
        Assert.Same(g, Global.grilleSelec);
        // Selection activates the grille's first child.
        Assert.True(g.transform.GetChild(0).gameObject.activeSelf);
        Jouer(banc, "toggle ToggleHauteurGrille3 on", "toggle ToggleTypeGrille2 on", "toggle ToggleAffichageGrille off");
        Assert.Equal(3, g.taille);
        Assert.Equal(2, g.perso);
        Assert.True(g.bPersonnalisee);
        // Hiding the grille turns off the second child of its parent.
        Assert.False(g.transform.parent.GetChild(1).gameObject.activeSelf);

        // Les changements de toute la ligne épargnent la grille personnalisée.
        Jouer(banc, "toggle ToggleHauteurGrilles20 on", "toggle ToggleRemplissageDefautBois on");
        Assert.Equal(3, g.taille);
        Assert.Equal(2, g.perso);
        // The neighbouring grille, which was never personalised, does take the line-wide height
        // and type.
        Assert.Equal(1, Grilles("FrontonGauche")[2].taille);
        Assert.Equal(1, Grilles("FrontonGauche")[2].perso);

        // Une autre grille : les toggles la reprennent, et le même choix s'y applique.
        grille autre = Grilles("FrontonGauche")[2];
        Jouer(banc, "click " + Chemin(autre));
        // Selecting another grille reloads the per-grille toggles from it: its height 1 turns
        // ToggleHauteurGrille1 on.
        Assert.True(Banc.Comp<Toggle>("ToggleHauteurGrille1").isOn);
        Jouer(banc, "toggle ToggleHauteurGrille3 on");
        Assert.Equal(3, autre.taille);
        // The first child of the previous grille is off again, so only one grille shows as
        // selected.
        Assert.False(g.transform.GetChild(0).gameObject.activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void LaPisteEtLaPlateformeSuiventLeTerrainOuLesSaisies()
    {
        var banc = Ouvrir();
        piste pst = Banc.Comp<piste>("piste");
        // Plateforme libre : terrain + 1 m de sécurité de chaque côté.
        Assert.Equal(3280, pst.longueurPF);
        Assert.Equal(32.8f, Banc.Objet("Plateforme").transform.localScale.x, 3);
        Jouer(banc, "toggle TogglePisteAthlé on");
        Assert.Equal(4, pst.nbCouloirs);
        Assert.True(Banc.Objet("PisteAthle").activeSelf);
        // Turning the track on adds 1000 cm with the default 4 lanes.
        Assert.Equal(3280 + 1000, pst.longueurPF);
        Jouer(banc, "toggle Toggle14cercle on", "toggle Toggle80cm on", "type inputSecuriteInt 2", "type inputNbCouloirs 6");
        Assert.True(pst.QuartOuDemi);
        Assert.Equal(80, pst.largeurCouloirs);
        Assert.Equal(6, pst.nbCouloirs);
        // 30,8 m + 2 × 1 m + 2 × 6 × 0,8 m + 2 × 2 m.
        Assert.Equal(3280 + 960 + 400, pst.longueurPF);
        Jouer(banc, "toggle ToggleRemplissagePiste on");
        Assert.True(Banc.Objet("RemplissagePiste").activeSelf);

        // Plateforme figée : les saisies font la taille.
        Jouer(banc, "toggle TogglePFFigee off");
        // The toggle is turned off, and the PF inputs become editable.
        Assert.True(Banc.Comp<InputField>("inputlLongueurPF").interactable);
        Jouer(banc, "type inputlLongueurPF 50", "type inputlLargeurPF 30", "type inputSecuriteExt 3");
        // The typed 50 m becomes 5000 cm as is, so the margins no longer add to it. Both typed
        // sizes become the platform scale in metres.
        Assert.Equal(5000, pst.longueurPF);
        Assert.Equal(new Vector3(50, 1, 30), Banc.Objet("Plateforme").transform.localScale);
        Assert.Equal("50 m", Banc.Texte("ValueLongueurPF"));
        banc.Dispose();
    }

    /// <summary>
    /// Builds the root name followed by each sibling index down to c, joined by "/". For example,
    /// child 2 of child 0 of root X gives "X/0/2". Because it depends on sibling order, it is
    /// computed just before the click that uses it.
    /// </summary>
    public static string Chemin(Component c)
    {
        var noms = new System.Collections.Generic.List<string>();
        Transform t = c.transform;
        while (t.parent != null)
        {
            noms.Insert(0, t.GetSiblingIndex().ToString());
            t = t.parent;
        }
        noms.Insert(0, t.name);
        return string.Join("/", noms);
    }
}
