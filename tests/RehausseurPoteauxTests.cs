/*
 * Pins the post rules with hand-built post lines. RehausseurPoteaux.ComputeRaisedPosts picks
 * raised posts for each Mode, DoubleurPoteaux.ComputeDoubledPosts picks doubled posts, and
 * DoubleurPoteauxFronton.ComputeFrontonPosts handles the fronton corners. Each test clears Engine
 * and sets the Global heights, angle settings and bPlatine that the rules read before computing.
 * Results therefore depend on the Global values set earlier in the same test.
 */
using System.Collections.Generic;
using System.Linq;
using FenceSystem;
using UnityEngine;
using Xunit;
using Mode = FenceSystem.RehausseurPoteaux.Mode;

// Règles de RehausseurPoteaux : poteaux de jonction, écart maximal, symétrie (J22).
public class RehausseurPoteauxTests
{
    /// <summary>
    /// Builds posts at premier, premier + pas and so on up to dernier, so Ligne(1, 113, 8) gives 15
    /// posts: 1, 9, ..., 113. With bBouts the first is marked -1, the last 1 and the others 0;
    /// without it, iDernierPremier is not set.
    /// </summary>
    static List<poteau> Ligne(int premier, int dernier, int pas, bool bBouts = true)
    {
        var poteaux = new List<poteau>();
        for (int i = premier; i <= dernier; i += pas)
        {
            poteau p = new GameObject().AddComponent<poteau>();
            p.indice = i;
            if (bBouts) p.iDernierPremier = i == premier ? -1 : i == dernier ? 1 : 0;
            poteaux.Add(p);
        }
        return poteaux;
    }

    static int[] Releves(List<poteau> poteaux, Mode mode)
    {
        return new RehausseurPoteaux().ComputeRaisedPosts(poteaux, mode).Select(p => p.indice).ToArray();
    }

    static void Reglages(int angleType, bool bDansPalissade, int pb0, int pb2, int pb3, int cadre0)
    {
        Global.angleType = angleType;
        Global.bAnglesDansPalissade = bDansPalissade;
        Global.hauteurPareBallonDefaut0 = pb0;
        Global.hauteurPareBallonDefaut1 = 0;
        Global.hauteurPareBallonDefaut2 = pb2;
        Global.hauteurPareBallonDefaut3 = pb3;
        Global.hauteurCadresDefaut0 = cadre0;
    }

    [Fact]
    public void LEcartEntrePoteauxRelevesResteSousLaLimite()
    {
        Engine.Clear();
        Reglages(0, true, 4, 0, 0, 2);
        // The expected gaps are 16 or 24 indices, which is 4 or 6 m at the 4 indices per metre
        // that Poteaux uses.
        var ligne = Ligne(1, 113, 8);
        int[] attendu = { 1, 17, 33, 57, 81, 97, 113 };
        Assert.Equal(attendu, Releves(ligne, Mode.MaximumSymetrie));
        Assert.Equal(attendu, Releves(ligne, Mode.MinimumDoublages));
        poteau detruit = new GameObject().AddComponent<poteau>();
        UnityEngine.Object.DestroyImmediate(detruit);
        poteau sansIndice = new GameObject().AddComponent<poteau>();
        // Nulls, a duplicate, a destroyed post and a post with no index must all leave the result
        // unchanged.
        var sale = new List<poteau>(ligne) { null, ligne[3], detruit, sansIndice, null };
        Assert.Equal(attendu, Releves(sale, Mode.MaximumSymetrie));

        // Un accessoire au milieu et un poteau de basket à la case 29.
        ligne[7].bNearAccessoire = true;
        // A single unmarked post at 29, flagged basket and near an accessory, plus the accessory
        // at ligne[7] (index 57), moves the raised posts and makes the two modes differ.
        poteau basket = Ligne(29, 29, 1, false)[0];
        basket.bBasket = basket.bNearAccessoire = true;
        ligne.Add(basket);
        Assert.Equal(new[] { 1, 25, 49, 65, 89, 113 }, Releves(ligne, Mode.MaximumSymetrie));
        Assert.Equal(new[] { 1, 17, 49, 73, 89, 113 }, Releves(ligne, Mode.MinimumDoublages));

        // 6 m avec poteau de volley au centre : ancre de la symétrie seulement.
        Reglages(0, true, 3, 0, 0, 2);
        var volley = Ligne(1, 25, 4);
        // volley[3] is index 13, the middle of 1..25. MaximumSymetrie raises it as the symmetry
        // centre; MinimumDoublages does not.
        volley[3].bVolley = true;
        Assert.Equal(new[] { 1, 13, 25 }, Releves(volley, Mode.MaximumSymetrie));
        Assert.Equal(new[] { 1, 25 }, Releves(volley, Mode.MinimumDoublages));
    }

    [Fact]
    public void LesPoteauxDeJonctionSontRelevesSelonLeFrontonVoisin()
    {
        Engine.Clear();
        Reglages(1, false, 0, 3, 0, 2);
        // With no end marks, angles outside the fence and hauteurPareBallonDefaut2 at 3, only the
        // line's first post, 5, is raised. Counting angles inside the fence removes it.
        Assert.Equal(new[] { 5 }, Releves(Ligne(5, 109, 8, false), Mode.MaximumSymetrie));
        Global.bAnglesDansPalissade = true;
        Assert.Empty(Releves(Ligne(5, 109, 8, false), Mode.MaximumSymetrie));
        Reglages(0, true, 0, 0, 2, 2);
        // With only hauteurPareBallonDefaut3 set, the raised post is the last one, 113.
        Assert.Equal(new[] { 113 }, Releves(Ligne(1, 113, 8), Mode.MaximumSymetrie));
    }

    // DoubleurPoteaux et DoubleurPoteauxFronton : écart maximal entre doublés, coins du fronton.
    static List<poteau> Poteaux(int taille, params float[] metres)
    {
        var poteaux = new List<poteau>();
        foreach (float m in metres)
        {
            poteau p = new GameObject().AddComponent<poteau>();
            // Metres map to indices as 1 + 4 per metre, so 2.5 m gives 11 and 20 m gives 81.
            p.indice = 1 + (int)(m * 4);
            p.taille = taille;
            poteaux.Add(p);
        }
        return poteaux;
    }

    static float[] Doubles(List<poteau> poteaux, DoubleurPoteaux.Mode mode)
    {
        // Returns the doubled posts as positions in metres, so they compare directly with the
        // input lists.
        return new DoubleurPoteaux().ComputeDoubledPosts(poteaux, null, false, mode).Select(p => p.GetPositionInMeters()).ToArray();
    }

    [Fact]
    public void LesDoublesRespectentLEcartMaximalDeLaPlatine()
    {
        Engine.Clear();
        Global.bPlatine = true;
        // 20 m, un poteau par mètre, 4 m au plus en 2 m de haut : un doublé tous les 4 m suffit.
        var ligne = Poteaux(2, Enumerable.Range(0, 21).Select(m => (float)m).ToArray());
        Assert.Equal(new float[] { 0, 4, 8, 12, 16, 20 }, Doubles(ligne, DoubleurPoteaux.Mode.MinimumDoublages));
        // Un poteau de 2 m parmi des 3 m : la limite de 2 m des 3 m l'emporte.
        var mixte = Poteaux(3, 0, 1, 2, 3, 4, 5, 6);
        mixte[1].taille = 2;
        Assert.Equal(new float[] { 0, 2, 4, 6 }, Doubles(mixte, DoubleurPoteaux.Mode.MaximumSymetrie));
        // Le miroir de 5 m (11 m) laisserait 6 m entre les doublés centraux : 9 m reste doublé.
        Assert.Equal(new float[] { 0, 3, 5, 9, 13, 16 }, Doubles(Poteaux(2, 0, 3, 5, 9, 11, 13, 16), DoubleurPoteaux.Mode.MaximumSymetrie));
    }

    [Fact]
    public void LeCoinGaucheDuFrontonSuitLePareBallonDeLaPalissadeGauche()
    {
        Engine.Clear();
        Global.bPlatine = false;
        Global.hauteurPareBallonDefaut0 = 4;
        Global.hauteurPareBallonDefaut1 = 0;
        var coins = Poteaux(2, 0, 2);
        coins[0].iDernierPremier = -1;
        coins[1].iDernierPremier = 1;
        // Two corners at 0 and 2 m are marked first and last. With the left pare-ballon at 4 and
        // the other at 0, only the first corner, index 1, is both raised and doubled.
        var (doubles, rehausses) = new DoubleurPoteauxFronton().ComputeFrontonPosts(coins, new List<grille>(), 0);
        Assert.Equal(new[] { 1 }, rehausses.Select(p => p.indice));
        Assert.Equal(new[] { 1 }, doubles.Select(p => p.indice));
    }
}
