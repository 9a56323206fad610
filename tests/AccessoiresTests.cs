/*
 * Exercises accessory placement and removal by driving the scene through Banc commands, then
 * reading the accessory, post and sensor components back out of the hierarchy. Each test opens a
 * field with TerrainTests.Ouvrir, chains drag, toggle and click commands, and disposes the bench
 * at the end. Poser is the shared entry point for placement: it reads the target sensor's block
 * index, drops the icon on that sensor's child 0, checks that the command printed nothing, and
 * runs the engine until idle. The tests then expect an accessory named with that same index.
 * Accessoires and Poteaux look only at direct children of a line, so objects nested deeper are
 * ignored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// J20, J21 : accessoires glissés sur les capteurs des palissades et des frontons, puis supprimés.
public class AccessoiresTests
{
    // "nom@position" des accessoires posés sur une ligne.
    static string[] Accessoires(string ligne)
    {
        // Keeps only components whose parent is named exactly as the line. The result follows
        // GetComponentsInChildren order, and some tests compare it with Assert.Equal, so they rely
        // on hierarchy order.
        return Banc.Objet(ligne).GetComponentsInChildren<accessoires>().Where(a => a.transform.parent.name == ligne)
            .Select(a => a.nomAccessoire + "@" + a.indicePos).ToArray();
    }

    static int[] Poteaux(string ligne)
    {
        // Sorted ascending by indice, so the range checks do not depend on hierarchy order.
        return Banc.Objet(ligne).GetComponentsInChildren<poteau>().Where(p => p.transform.parent.name == ligne)
            .Select(p => p.indice).OrderBy(i => i).ToArray();
    }

    /// <summary>
    /// Reads the block index from child 0 of the sensor path, which is the same child that Poser
    /// drops onto.
    /// </summary>
    static int Capteur(string chemin) => Banc.Comp<capteurAccessoire>(chemin + "/0").indiceBloc;

    // Glisse l'icône sur le capteur et rend la position du capteur.
    static int Poser(Banc banc, string icone, string capteur)
    {
        // The index is read before the drop, and the tests then expect the placed accessory's
        // indicePos to equal it.
        int i = Capteur(capteur);
        // Run returns only what the commands printed, so any message from the drag fails the test
        // here.
        Assert.Equal("", banc.Run("drag " + icone + " " + capteur + "/0"));
        // Runs the engine until it is idle (30 s limit by default), so that placement has finished
        // before anything is inspected.
        banc.Attendre();
        return i;
    }

    [Fact]
    public void ChaqueAccessoireGlisseSurUnCapteurLibreEstPose()
    {
        var banc = TerrainTests.Ouvrir();
        int portail = Poser(banc, "DragInsertAccessoirePortail", "Capteurs2mHaut/3");
        Assert.Contains("accessoirePortail2m@" + portail, Accessoires("PalissadeHaut"));
        int[] poteaux = Poteaux("PalissadeHaut");
        // For a 2 m gate at block p, the posts must be at p-4 and p+4 with none strictly between.
        // For example, p = 20 needs posts 16 and 24 and nothing in 17..23.
        Assert.Contains(portail - 4, poteaux);
        Assert.Contains(portail + 4, poteaux);
        Assert.DoesNotContain(poteaux, i => i > portail - 4 && i < portail + 4);
        // Once the drop is done, no sensor may still be held as the receiving one, and no cloned
        // red box container may be left behind.
        Assert.Null(Global.CapteurReceptionAccessoire);
        Assert.Null(GameObject.Find("conteneurBoiteRouge(Clone)"));

        int pmr = Poser(banc, "DragInsertAccessoirePMR", "Capteurs2mBas/2");
        // The 1 m size toggle must be on before dropping onto a 1 m sensor.
        banc.Run("toggle ToggleTailleAccessoire1 on");
        int portailDroite = Poser(banc, "DragInsertAccessoirePortailDroite", "Capteurs1mBas/14");
        // The order matters: the PMR must come before the right-hand gate in hierarchy order.
        Assert.Equal(new[] { "accessoirePMR2m@" + pmr, "accessoirePortailDroite1m@" + portailDroite }, Accessoires("palissadeBas"));

        int poubelle = Poser(banc, "DragInsertAccessoirePoubelle", "CapteursPoubelleHaut/0");
        int banc2 = Poser(banc, "DragInsertAccessoireBanc", "CapteursAssisDeboutHaut/0");
        int velo = Poser(banc, "DragInsertAccessoireAppuiVelo", "CapteursPoubelleBas/1");
        int coffre = Poser(banc, "DragInsertAccessoireCoffre", "CapteursCoffreBas/1");
        Assert.Contains("accessoirePoubelle@" + poubelle, Accessoires("PalissadeHaut"));
        Assert.Contains("accessoireBanc@" + banc2, Accessoires("PalissadeHaut"));
        Assert.Contains("accessoireAppuiVelo@" + velo, Accessoires("palissadeBas"));
        Assert.Contains("accessoireCoffre@" + coffre, Accessoires("palissadeBas"));
        // The bin's local z must be 0.8, to 3 decimal places.
        Assert.Equal(0.8f, Banc.Objet("accessoirePoubelle(Clone)").transform.localPosition.z, 3);

        // Drops on the gable sensor containers land under FrontonGauche or FrontonDroite, not
        // under the side lines.
        int poubelleG = Poser(banc, "DragInsertAccessoirePoubelle2026", "ConteneurCapteursPoubelleGauche/0");
        int veloD = Poser(banc, "DragInsertAccessoireRackVelo", "ConteneurCapteursVeloDroite/1");
        int coffreD = Poser(banc, "DragInsertAccessoireCoffre", "ConteneurCapteursCoffrePalissadeDroite/0");
        Assert.Equal(new[] { "accessoirePoubelle2026@" + poubelleG }, Accessoires("FrontonGauche"));
        Assert.Equal(new[] { "accessoireRackVelo@" + veloD, "accessoireCoffre@" + coffreD }, Accessoires("FrontonDroite"));
        banc.Dispose();
    }

    [Fact]
    public void ChaqueGrille1m55DuFrontonAUnCapteurCoffreEnSonMilieu()
    {
        // The expected sensor indices are the midpoints of the two 1.55 m grid spans given below:
        // (10+14)/2 = 12 and (44+48)/2 = 46, in hierarchy order.
        var banc = TerrainTests.Ouvrir();
        // 15 m : grilles de 1m55 aux cases 10-14 et 44-48.
        Assert.Equal(new[] { 12, 46 }, Banc.Objet("ConteneurCapteursCoffrePalissadeGauche")
            .GetComponentsInChildren<capteurAccessoire>().Select(c => c.indiceBloc));
        banc.Dispose();
    }

    [Fact]
    public void AvecLesInsertsA3mLePortailPrend3m()
    {
        var banc = TerrainTests.Ouvrir();
        // With 3 m inserts, the right-hand gate icon is deactivated and the PMR icon is faded to
        // alpha 0.
        banc.Run("toggle ToggleTailleAccessoire3 on");
        Assert.False(Banc.Objet("DragInsertAccessoirePortailDroite").activeSelf);
        Assert.Equal(0, Banc.Comp<CanvasGroup>("DragInsertAccessoirePMR").alpha);
        Poser(banc, "DragInsertAccessoirePortail", "Capteurs3mHaut/2");
        Assert.StartsWith("accessoirePortail3m@", Assert.Single(Accessoires("PalissadeHaut")));
        // The 3 m gate must sit between a post at its own x and one at x+3, within 0.01, with no
        // post strictly inside the span.
        float x = Banc.Objet("accessoirePortail3m(Clone)").transform.localPosition.x;
        var poteaux = Banc.Objet("PalissadeHaut").GetComponentsInChildren<poteau>().Select(p => p.transform.localPosition.x).ToArray();
        Assert.Contains(poteaux, p => Mathf.Abs(p - x) < 0.01f);
        Assert.Contains(poteaux, p => Mathf.Abs(p - x - 3) < 0.01f);
        Assert.DoesNotContain(poteaux, p => p > x + 0.01f && p < x + 2.99f);
        Assert.NotNull(Banc.Objet("PalissadeHaut/grille1m(Clone)"));
        banc.Dispose();
    }

    // Le poteau qui suit un but brésilien, ou un accessoire quand la ligne est reconstruite, en prend la hauteur.
    [Fact]
    public void LePoteauQuiSuitUnButOuUnAccessoireEnPrendLaHauteur()
    {
        var banc = TerrainTests.Ouvrir();
        TerrainTests.Jouer(banc, "toggle TogglebbGauche2 on");
        // Finds the last construction cell that mentions Bresilien and checks the post at the next
        // index. Null cells are skipped. If no cell matches, FindLastIndex gives -1 and post 0 is
        // checked.
        string[] cases = Banc.Comp<palissade>("PalissadeHaut").tabConstruction;
        Assert.True(ButsPoteauxTests.Poteau("PalissadeHaut", System.Array.FindLastIndex(cases, c => c != null && c.Contains("Bresilien")) + 1).bPoteauCoteAccessoire1m);

        int portail = Poser(banc, "DragInsertAccessoirePortail", "Capteurs2mHaut/3");
        // The line is rebuilt through the call command so that the posts are recomputed with the
        // accessory already in place.
        TerrainTests.Jouer(banc, "call PalissadeHaut forcerMajLigne false");
        // p+4 is the post just after a 2 m gate, matching the span checked in the first test.
        Assert.True(ButsPoteauxTests.Poteau("PalissadeHaut", portail + 4).bPoteauCoteAccessoire1m);
        banc.Dispose();
    }

    // Un PMR de la ligne basse suit la hauteur des cadres de cette ligne, pas celle de la ligne haute.
    [Fact]
    public void LePMRDuBasSuitLaHauteurDesCadresDuBas()
    {
        var banc = TerrainTests.Ouvrir();
        // The grid height toggle is applied before the PMR is placed, so the rebuilt bottom line
        // carries that setting.
        TerrainTests.Jouer(banc, "toggle ToggleHauteurGrilles11 on");
        int pmr = Poser(banc, "DragInsertAccessoirePMR", "Capteurs2mBas/2");
        TerrainTests.Jouer(banc, "call palissadeBas forcerMajLigne false");
        // pmr-4 is the post just before the 2 m PMR. It must carry the 2 m side flag and not the 1
        // m one.
        poteau avant = ButsPoteauxTests.Poteau("palissadeBas", pmr - 4);
        Assert.True(avant.bPoteauCoteAccessoire2m);
        Assert.False(avant.bPoteauCoteAccessoire1m);
        banc.Dispose();
    }

    [Fact]
    public void SupprimerUnAccessoireDemandeConfirmation()
    {
        var banc = TerrainTests.Ouvrir();
        int portail = Poser(banc, "DragInsertAccessoirePortail", "Capteurs2mHaut/3");
        float x = Banc.Objet("accessoirePortail2m(Clone)").transform.localPosition.x;
        // While accessories are not erasable, a click on one must leave alert 6 hidden.
        banc.Run("click accessoirePortail2m(Clone)");
        Assert.False(Banc.Objet("PanelAlertes/6").activeSelf);

        banc.Run("toggle ToggleAccessoiresEffacables on", "click accessoirePortail2m(Clone)");
        Assert.True(Banc.Objet("PanelAlertes/6").activeSelf);
        // The alert panel is shown with alpha 1 here. After confirmation it is back to 0, as
        // checked further down.
        Assert.Equal(1, Banc.Comp<CanvasGroup>("PanelAlertes").alpha);
        // Cancelling hides the alert and must leave the gate at its block.
        banc.Run("click BoutonAnnulerSuppression");
        Assert.False(Banc.Objet("PanelAlertes/6").activeSelf);
        Assert.Contains("accessoirePortail2m@" + portail, Accessoires("PalissadeHaut"));

        banc.Run("click accessoirePortail2m(Clone)", "click BoutonConfirmerSuppression");
        banc.Attendre();
        Assert.Empty(Accessoires("PalissadeHaut"));
        // Deleting the gate puts a 2 m grid back at the gate's former x, within 0.01.
        Assert.Contains(Banc.Objet("PalissadeHaut").GetComponentsInChildren<Transform>(),
            t => t.name == "grille2m(Clone)" && Mathf.Abs(t.localPosition.x - x) < 0.01f);
        Assert.Equal(0, Banc.Comp<CanvasGroup>("PanelAlertes").alpha);

        int velo = Poser(banc, "DragInsertAccessoireAppuiVelo", "ConteneurCapteursVeloGauche/0");
        banc.Run("click accessoireAppuiVelo(Clone)", "click BoutonConfirmerSuppression");
        banc.Attendre();
        Assert.Empty(Accessoires("FrontonGauche"));
        // On a gable, deleting the bike stand brings back a sensor at the block it occupied.
        Assert.Contains(velo, Banc.Objet("ConteneurCapteursVeloGauche").GetComponentsInChildren<capteurAccessoire>().Select(c => c.indiceBloc));
        banc.Dispose();
    }

    [Fact]
    public void SupprimerUnAccessoireGardeLesAutresEnPlace()
    {
        var banc = TerrainTests.Ouvrir();
        int portail = Poser(banc, "DragInsertAccessoirePortail", "Capteurs2mHaut/3");
        float x = Banc.Objet("accessoirePortail2m(Clone)").transform.localPosition.x;
        int autre = Poser(banc, "DragInsertAccessoirePortail", "Capteurs2mHaut/6");
        int poubelle = Poser(banc, "DragInsertAccessoirePoubelle", "CapteursPoubelleHaut/0");
        // Snapshot of every accessory except the one about to be deleted, keyed "name@block" and
        // mapped to local x. ToDictionary throws if two accessories share a key.
        var avant = Banc.Objet("PalissadeHaut").GetComponentsInChildren<accessoires>().Where(a => a.indicePos != portail)
            .ToDictionary(a => a.nomAccessoire + "@" + a.indicePos, a => a.transform.localPosition.x);
        banc.Run("toggle ToggleAccessoiresEffacables on", "click PalissadeHaut/accessoirePortail2m(Clone)", "click BoutonConfirmerSuppression");
        banc.Attendre();
        var apres = Banc.Objet("PalissadeHaut").GetComponentsInChildren<accessoires>()
            .ToDictionary(a => a.nomAccessoire + "@" + a.indicePos, a => a.transform.localPosition.x);
        // Keys are sorted with the default string order. "accessoirePor…" comes before
        // "accessoirePou…" because r < u, so the gate is expected first.
        Assert.Equal(new[] { "accessoirePortail2m@" + autre, "accessoirePoubelle@" + poubelle }, apres.Keys.OrderBy(k => k));
        // Every surviving accessory must keep its x to 3 decimals, so deleting one accessory does
        // not shift the others.
        Assert.All(avant, a => Assert.Equal(a.Value, apres[a.Key], 3));
        // Only direct children are searched. A grid must refill the deleted gate's slot, while the
        // other gate's slot must stay without one.
        Transform[] grilles = Banc.Objet("PalissadeHaut").transform.Cast<Transform>().Where(t => t.name == "grille2m(Clone)").ToArray();
        Assert.Contains(grilles, t => Mathf.Abs(t.localPosition.x - x) < 0.01f);
        Assert.DoesNotContain(grilles, t => Mathf.Abs(t.localPosition.x - avant["accessoirePortail2m@" + autre]) < 0.01f);
        banc.Dispose();
    }

    [Fact]
    public void HorsDUnCapteurVisibleRienNEstPose()
    {
        var banc = TerrainTests.Ouvrir();
        // Neither a drop on "-" nor a drop on a plain child of the line that is not a sensor may
        // place anything.
        banc.Run("drag DragInsertAccessoireBanc -", "drag DragInsertAccessoirePortail PalissadeHaut/1");
        banc.Attendre();
        Assert.Empty(Accessoires("PalissadeHaut"));

        // Un poteau rehaussé masque les capteurs de 1 m à côté de lui.
        banc.Run("toggle ToggleModePareBallon on", "toggle ToggleHauteurPB02 on");
        banc.Attendre();
        // The true argument includes inactive sensors, and the first inactive one is taken; First
        // throws if every sensor is active. The drag path is built from its parent's sibling index
        // plus "/0".
        capteurAccessoire masque = Banc.Objet("Capteurs1mHaut").GetComponentsInChildren<capteurAccessoire>(true).First(c => !c.gameObject.activeSelf);
        banc.Run("toggle ToggleTailleAccessoire1 on", "drag DragInsertAccessoirePortail Capteurs1mHaut/" + masque.transform.parent.GetSiblingIndex() + "/0");
        banc.Attendre();
        Assert.Empty(Accessoires("PalissadeHaut"));

        // À droite, le côté du but rempli (4) retire le capteur du poteau voisin du but.
        int[] gauche = Banc.Objet("ConteneurCapteursPoubelleGauche").GetComponentsInChildren<capteurAccessoire>().Select(c => c.indiceBloc).ToArray();
        int[] droite = Banc.Objet("ConteneurCapteursPoubelleDroite").GetComponentsInChildren<capteurAccessoire>().Select(c => c.indiceBloc).ToArray();
        Assert.Single(gauche.Except(droite));
        banc.Dispose();
    }
}
