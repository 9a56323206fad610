/*
 * Checks the colour panel of an open project. Selecting a part's ToggleObjet fills
 * PanneauToggleCouleurs with that part's palette. Selecting a ToggleCouleur applies the palette
 * entry to the part's material through majUIcouleurs, and also updates the reminder swatch and the
 * colour name. Expected values are read from the same Global tables the code uses.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// J18 : la palette de chaque partie, puis la couleur choisie appliquée à son matériau.
public class CouleursTests
{
    static majUIcouleurs Couleurs => Banc.Comp<majUIcouleurs>("majUIcouleurs");

    static int Pastilles()
    {
        // Only usable swatches count: interactable and fully opaque. Every toggle in the panel
        // must carry a CanvasGroup, or GetComponent returns null and the lambda throws.
        return Banc.Objet("PanneauToggleCouleurs").GetComponentsInChildren<Toggle>()
            .Count(t => t.interactable && t.GetComponent<CanvasGroup>().alpha == 1);
    }

    static Color Rappel() => Banc.Comp<Image>("ImageRappelCouleur/2").color;

    [Fact]
    public void ChaquePartieMontreSaPaletteEtPrendLaCouleurChoisie()
    {
        var banc = TerrainTests.Ouvrir();
        string[] parties = { "Terrain", "Lignes", "Poteaux", "Grilles", "Plastique", "Bois", "Piste" };
        int[] tailles = { 10, 8, 15, 15, 3, 1, 8 };
        // Going from Piste back to Terrain, each selection replaces the previous palette, for
        // example 15 swatches for Poteaux and 1 for Bois; Terrain is left selected.
        for (int i = parties.Length - 1; i >= 0; i--)
        {
            banc.Run("toggle ToggleObjet" + parties[i] + " on");
            Assert.Equal(tailles[i], Pastilles());
        }

        banc.Run("toggle ToggleObjetPoteaux on", "toggle ToggleCouleur4 on");
        Assert.Equal(Global.tabCouleur[4], Couleurs.matPoteaux.color);
        Color entretoises = Couleurs.matEntretoises.color;
        // The entretoises take the posts' colour with their own alpha, so only r, g and b are
        // compared.
        Assert.Equal(Global.tabCouleur[4], new Color(entretoises.r, entretoises.g, entretoises.b));
        Assert.Equal(Global.tabCouleur[4], Rappel());
        Assert.Equal("Bleu - RAL 5015", Banc.Texte("TexteCouleurChoisie"));
        // The chosen swatch's child image 1 shows the colour too.
        Assert.Equal(Global.tabCouleur[4], Banc.Comp<Image>("ToggleCouleur4/1").color);

        banc.Run("toggle ToggleObjetPiste on", "toggle ToggleCouleur2 on");
        Assert.Equal(Global.couleursPiste[2], Couleurs.materiauPiste.color);
        // The track also swaps its texture, the very instance held in Global.texturePiste.
        Assert.Same(Global.texturePiste[2], Couleurs.materiauPiste.mainTexture);
        Assert.Equal(Global.sCouleursPiste[2], Banc.Texte("TexteCouleurChoisie"));

        banc.Run("toggle ToggleObjetGrilles on", "toggle ToggleCouleur6 on");
        Assert.Equal(Global.tabCouleur[6], Couleurs.matGrilles.color);
        Assert.Equal(Global.tabCouleur[6], Couleurs.matGrillesHautBut.color);

        banc.Run("toggle ToggleObjetTerrain on", "toggle ToggleCouleur1 on");
        Assert.Equal(Global.couleursTerrain[1], Couleurs.materiauTerrain.color);
        banc.Dispose();
    }

    [Fact]
    public void PlastiqueAuDelaDe2BoisEtGalvaRetombentSurLeurCouleur()
    {
        var banc = TerrainTests.Ouvrir();
        // Index 5 is past the plastic palette, so it falls back to 0. The reminder then takes the
        // icon colour table, not the material one.
        banc.Run("toggle ToggleObjetPlastique on", "call majUIcouleurs changeCouleurAction 5");
        Assert.Equal(0, Couleurs.indiceCouleurPlastique);
        Assert.Equal(Global.couleursPlastique[0], Couleurs.materiauPlastique.color);
        Assert.Equal(Global.couleursPlastiqueIcones[0], Rappel());

        // Bois has a single colour, so index 3 also ends on entry 0.
        banc.Run("toggle ToggleObjetBois on", "call majUIcouleurs changeCouleurAction 3");
        Assert.Equal(Global.couleursBois[0], Couleurs.materiauBois.color);

        // Galvanised posts use couleurInox, named Inox. The posts part toggle is then hidden and
        // the selection moves to Terrain.
        banc.Run("toggle ToggleObjetPoteaux on", "toggle TogglePoteauxGalva on");
        Assert.Equal(Global.couleurInox, Couleurs.matPoteaux.color);
        Assert.Equal("Inox", Banc.Texte("TexteCouleurChoisie"));
        Assert.False(Banc.Objet("ToggleObjetPoteaux").activeSelf);
        Assert.True(Banc.Comp<Toggle>("ToggleObjetTerrain").isOn);
        banc.Dispose();
    }
}
