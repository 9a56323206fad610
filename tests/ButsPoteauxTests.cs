/*
 * Checks goals, gable options, posts and ball-stop nets on an open field. Each test applies
 * toggles and clicks through TerrainTests.Jouer, then reads Global flags and the post, grid and
 * goal components under each line object. PoteauxDe and Objets look only at direct children of a
 * line. Poteau is also used by AccessoiresTests to look up one post by its block index. Every test
 * disposes its bench at the end.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TerrainTests;

// J09-J12, J15-J17, J22 : buts, options des frontons, poteaux et pare-ballons sur un terrain ouvert.
public class ButsPoteauxTests
{
    static poteau[] PoteauxDe(string ligne)
    {
        return Banc.Objet(ligne).GetComponentsInChildren<poteau>().Where(p => p.transform.parent.name == ligne).ToArray();
    }

    /// <summary>
    /// Single throws when no post has that index or when several do, so each lookup also checks
    /// that the index is unique.
    /// </summary>
    public static poteau Poteau(string ligne, int indice) => PoteauxDe(ligne).Single(p => p.indice == indice);

    static string[] Objets(string ligne)
    {
        // Removes "(Clone)" from each direct child's name so it can be compared with prefab names.
        // For example, "butBresilien1m(Clone)" becomes "butBresilien1m".
        return Banc.Objet(ligne).transform.Cast<Transform>().Select(t => t.name.Replace("(Clone)", "")).ToArray();
    }

    [Fact]
    public void LeVolleyPlaceSesPoteauxAuMilieuDesPalissades()
    {
        var banc = Ouvrir();
        // With volley off, no volley post may be left on the top line and the net must be hidden.
        Jouer(banc, "toggle ToggleVolley off");
        Assert.DoesNotContain("poteauVolley", Objets("PalissadeHaut"));
        Assert.False(Banc.Objet("FiletVolley").activeSelf);
        Jouer(banc, "toggle ToggleVolley on");
        foreach (string ligne in new[] { "PalissadeHaut", "palissadeBas" })
        {
            // Each side line must have exactly one volley post. It must be at block 57, at world x
            // 0 to 2 decimals, and at least 2 high.
            poteau v = PoteauxDe(ligne).Single(p => p.bVolley);
            Assert.Equal(57, v.indice);
            Assert.Equal(0f, v.transform.position.x, 2);
            Assert.True(v.taille >= 2);
        }
        Assert.True(Banc.Objet("FiletVolley").activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void UnButBresilienDe2mPrendLaPlaceDesGrillesDeSesCases()
    {
        var banc = Ouvrir();
        Jouer(banc, "toggle TogglebbGauche2 on");
        Assert.True(Global.bButBresilienGauche);
        // Choosing the 2 m goal on the left sets the width to 200.
        Assert.Equal(200, Global.largeurButBresilienGauche);
        foreach (string ligne in new[] { "PalissadeHaut", "palissadeBas" })
        {
            Transform but = Banc.Objet(ligne).transform.Cast<Transform>().Single(t => t.name.StartsWith("butBresilien2m"));
            // The first grid block of the goal is read from its child 4 / child 0. No level-1 grid
            // of the line may lie strictly inside the next 8 blocks; for example, index 10 rules
            // out grids 11 to 17.
            int indice = but.GetChild(4).GetChild(0).GetComponent<grille>().indice;
            Assert.DoesNotContain(Banc.Objet(ligne).GetComponentsInChildren<grille>(), g => g.niveau == 1 && g.indice > indice && g.indice < indice + 8);
        }
        // Choosing the right-hand goal places a 1 m goal on the bottom line. Choosing 0 on the
        // left removes the 2 m goal from the top line.
        Jouer(banc, "toggle TogglebbDroite1 on");
        Assert.Contains("butBresilien1m", Objets("palissadeBas"));
        Jouer(banc, "toggle TogglebbGauche0 on");
        Assert.DoesNotContain("butBresilien2m", Objets("PalissadeHaut"));

        // Combiné but + panier de 3 m : largeur 102, sans choix de but simple.
        Jouer(banc, "toggle ToggleBasketGaucheComb1 on");
        // The combined option also forces the plain left goal choice back to 0 and places the 1m21
        // variant on the top line.
        Assert.Equal(102, Global.largeurButBresilienGauche);
        Assert.True(Banc.Comp<Toggle>("TogglebbGauche0").isOn);
        Assert.Contains("butBresilien1m21", Objets("PalissadeHaut"));
        banc.Dispose();
    }

    [Fact]
    public void UnButDe2mA50cmDUnPoteauVideLaLigneSansErreur()
    {
        var banc = Ouvrir();
        // 12 m à angles droits, sans volley : le but de 2 m finit à 50 cm du poteau de la grille centrée.
        Jouer(banc, "type inputlLongueurTerrain 12", "toggle ToggleDroit on", "toggle ToggleVolley off", "toggle TogglebbGauche2 on");
        Assert.Empty(Objets("PalissadeHaut"));
        // Switching to the 1 m goal must fill the line again.
        Jouer(banc, "toggle TogglebbGauche1 on");
        Assert.Contains("butBresilien1m", Objets("PalissadeHaut"));
        banc.Dispose();
    }

    [Fact]
    public void UnPanierLateralAjouteSonPoteauALaHauteurChoisie()
    {
        var banc = Ouvrir();
        Jouer(banc, "toggle ToggleBasketGauche2 on");
        Assert.True(Global.bPanierBasketLateralGauche);
        // Height 1 must show the basket post's child 1 and hide child 0.
        Assert.Equal(1, Global.hauteurPanierBasketLateralGauche);
        poteau basket = PoteauxDe("PalissadeHaut").Single(p => p.bBasket);
        Assert.True(basket.transform.GetChild(1).gameObject.activeSelf);
        Assert.False(basket.transform.GetChild(0).gameObject.activeSelf);
        // Choice 0 must remove the basket post again.
        Jouer(banc, "toggle ToggleBasketGauche0 on");
        Assert.DoesNotContain(PoteauxDe("PalissadeHaut"), p => p.bBasket);
        banc.Dispose();
    }

    [Fact]
    public void LesRemplissagesEtPaniersChangentLeButChoisi()
    {
        var banc = Ouvrir();
        // The goal components are taken before any toggle, so the same instances are checked after
        // the changes.
        but butGauche = Banc.Objet("FrontonGauche").GetComponentInChildren<but>();
        but butDroit = Banc.Objet("FrontonDroite").GetComponentInChildren<but>();
        // These toggles and the 3D people button change only the left goal's fillings and baskets.
        // The right goal must show its people but not basket 2.
        Jouer(banc, "toggle ToggleRemplissageCoteBut2 on", "toggle ToggleRemplissageHautBut1 on", "toggle ToggleRemplissageBasBut3 on",
            "toggle ToggleBasketBut2 on", "toggle TogglePanierBasketPrincipal on", "toggle ToggleGrillesHautesPrincipal on", "click BoutonPersos3D");
        Assert.True(butGauche.remplissagesCoteGauche[2].activeSelf);
        Assert.True(butGauche.remplissagesHaut[1].activeSelf);
        Assert.True(butGauche.remplissagesBas[3].activeSelf);
        Assert.True(butGauche.paniersBasket[2].activeSelf);
        Assert.True(Global.bPanierBasketGauche);
        Assert.True(butGauche.panierBasketPrincipal.activeSelf);
        Assert.True(butGauche.grillesHautes.activeSelf);
        Assert.False(butDroit.paniersBasket[2].activeSelf);
        Assert.True(butDroit.persos.activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void UnPoteauCliqueSeDoubleEtSeRehausse()
    {
        var banc = Ouvrir();
        // A default ball-stop height is applied, and then the mode is turned off, before a post is
        // picked for editing.
        Jouer(banc, "toggle ToggleModePareBallon on", "toggle ToggleHauteurPB02 on", "toggle ToggleModePareBallon off");
        // Picks the first plain post: not raised, not double, with iDernierPremier 0 and not the
        // volley one. First throws if there is none.
        poteau p = PoteauxDe("PalissadeHaut").First(x => !x.bPareBallon && !x.bDouble && x.iDernierPremier == 0 && !x.bVolley);
        Assert.Equal(1, p.taille);
        // With posts editable, clicking the post must make it Global.poteauSelec.
        Jouer(banc, "toggle TogglePoteauxEditables on", "click " + Chemin(p));
        Assert.Same(p, Global.poteauSelec);
        // With raising on, a second click followed by the double toggle must make the post double,
        // raised, customised and 4 high.
        Jouer(banc, "toggle TogglePoteauRehausse on", "click " + Chemin(p), "toggle TogglePoteauDouble on");
        Assert.True(p.bDouble);
        Assert.True(p.bPareBallon);
        Assert.True(p.bPersonnalise);
        Assert.Equal(4, p.taille);
        Assert.True(p.transform.GetChild(3).GetChild(0).gameObject.activeSelf);
        banc.Dispose();
    }

    [Fact]
    public void LesPoteauxDeBasketLaterauxAncrentLesEcartsDuPareBallon()
    {
        var banc = Ouvrir();
        // The expected indices follow 4 × metres + 1, matching the distances in the comment: 1 m
        // gives 5, 10 m gives 41, 14 m gives 57 and 27 m gives 109. Basket posts themselves are
        // excluded.
        Jouer(banc, "toggle ToggleBasketGauche1 on", "toggle ToggleBasketDroite2 on", "toggle ToggleModePareBallon on",
            "toggle ToggleHauteurPB02 on");
        // Paniers à 7 et 21 m : 1, 10, 14, 18 et 27 m suffisent pour des écarts de 6,2 m au plus.
        Assert.Equal(new[] { 5, 41, 57, 73, 109 }, PoteauxDe("PalissadeHaut").Where(p => p.bPareBallon && !p.bBasket).Select(p => p.indice));
        banc.Dispose();
    }

    [Fact]
    public void UnPareBallonDe5mRehausseEtDoubleLesPoteauxChoisis()
    {
        var banc = Ouvrir();
        Jouer(banc, "toggle ToggleModePareBallon on", "toggle ToggleHauteurPB03 on");
        // This height toggle must set the side-line default to 5.
        Assert.Equal(5, Global.hauteurPareBallonDefaut0);
        int[] releves = PoteauxDe("PalissadeHaut").Where(p => p.bPareBallon).Select(p => p.indice).ToArray();
        // The expected set is recomputed from the same posts by RehausseurPoteaux in
        // MaximumSymetrie mode. The raised posts must match both this result and the fixed list.
        int[] attendus = new FenceSystem.RehausseurPoteaux().ComputeRaisedPosts(PoteauxDe("PalissadeHaut").ToList(),
            FenceSystem.RehausseurPoteaux.Mode.MaximumSymetrie).Select(p => p.indice).ToArray();
        // Jonctions 5 et 109, écarts de 3 à 6 m, symétrie autour du poteau de volley 57.
        Assert.Equal(new[] { 5, 17, 33, 57, 81, 97, 109 }, releves);
        // The fixed list is symmetric around 57: 5 and 109 are 52 away, 17 and 97 are 40 away, and
        // 33 and 81 are 24 away.
        Assert.Equal(attendus, releves);
        Assert.All(PoteauxDe("PalissadeHaut").Where(p => p.bPareBallon), p => Assert.Equal(5, p.taille));
        // Exactly the raised posts must be doubled.
        Assert.Equal(releves, PoteauxDe("PalissadeHaut").Where(p => p.bDouble).Select(p => p.indice));
        // On the bottom line, the only raised post allowed is the volley one.
        Assert.DoesNotContain(PoteauxDe("palissadeBas"), p => p.bPareBallon && !p.bVolley);

        // This toggle must set the second default height to 6. A 6 high raised post must then
        // appear on the left gable and none on the right.
        Jouer(banc, "toggle ToggleHauteurPB24 on");
        Assert.Equal(6, Global.hauteurPareBallonDefaut2);
        Assert.Contains(PoteauxDe("FrontonGauche"), p => p.bPareBallon && p.taille == 6);
        Assert.DoesNotContain(PoteauxDe("FrontonDroite"), p => p.taille == 6);

        Jouer(banc, "toggle ToggleFiletToit33 on");
        Assert.True(Global.bFiletToit);
        // The roof net flag is checked together with Terrain0's child 3 becoming active.
        Assert.True(Banc.Objet("Terrain0").transform.GetChild(3).gameObject.activeSelf);
        // The reset button must clear the roof net, and the two default heights must add up to 0.
        Jouer(banc, "click BoutonRazHauteurPB");
        Assert.False(Global.bFiletToit);
        Assert.Equal(0, Global.hauteurPareBallonDefaut0 + Global.hauteurPareBallonDefaut2);
        banc.Dispose();
    }

    [Fact]
    public void LesPlatinesEntretoisesEtPoteauxGalvaSeReglent()
    {
        var banc = Ouvrir();
        // Turning plates on must show child 0 of every plate on the top line.
        Jouer(banc, "toggle TogglePlatine on");
        Assert.True(Global.bPlatine);
        Assert.All(Banc.Objet("PalissadeHaut").GetComponentsInChildren<platine>(), pl => Assert.True(pl.transform.GetChild(0).gameObject.activeSelf));
        Jouer(banc, "toggle ToggleScellement on");
        Assert.False(Global.bPlatine);
        // NotEmpty guards the following Assert.All, which would pass on an empty set. With sealing
        // chosen, every plate on the right gable must hide child 0.
        Assert.NotEmpty(Banc.Objet("FrontonDroite").GetComponentsInChildren<platine>());
        Assert.All(Banc.Objet("FrontonDroite").GetComponentsInChildren<platine>(), pl => Assert.False(pl.transform.GetChild(0).gameObject.activeSelf));
        Jouer(banc, "toggle ToggleEntretoises on");
        Assert.True(Global.bEntretoiseVisible);
        Jouer(banc, "toggle TogglePoteauxGalva on");
        Assert.True(Global.bPoteauxGalva);
        // Galvanised posts must switch the post colour index to 9.
        Assert.Equal(9, Banc.Comp<majUIcouleurs>("majUIcouleurs").indiceCouleurPoteaux);
        banc.Dispose();
    }
}
