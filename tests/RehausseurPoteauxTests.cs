using System.Collections.Generic;
using System.Linq;
using FenceSystem;
using UnityEngine;
using Xunit;
using Mode = FenceSystem.RehausseurPoteaux.Mode;

// Règles de RehausseurPoteaux : poteaux de jonction, écart maximal, symétrie (J22).
public class RehausseurPoteauxTests
{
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
        var ligne = Ligne(1, 113, 8);
        int[] attendu = { 1, 17, 33, 57, 81, 97, 113 };
        Assert.Equal(attendu, Releves(ligne, Mode.MaximumSymetrie));
        Assert.Equal(attendu, Releves(ligne, Mode.MinimumDoublages));
        poteau detruit = new GameObject().AddComponent<poteau>();
        UnityEngine.Object.DestroyImmediate(detruit);
        poteau sansIndice = new GameObject().AddComponent<poteau>();
        var sale = new List<poteau>(ligne) { null, ligne[3], detruit, sansIndice, null };
        Assert.Equal(attendu, Releves(sale, Mode.MaximumSymetrie));

        // Un accessoire au milieu et un poteau de basket à la case 29.
        ligne[7].bNearAccessoire = true;
        poteau basket = Ligne(29, 29, 1, false)[0];
        basket.bBasket = basket.bNearAccessoire = true;
        ligne.Add(basket);
        Assert.Equal(new[] { 1, 25, 49, 65, 89, 113 }, Releves(ligne, Mode.MaximumSymetrie));
        Assert.Equal(new[] { 1, 17, 49, 73, 89, 113 }, Releves(ligne, Mode.MinimumDoublages));

        // 6 m avec poteau de volley au centre : ancre de la symétrie seulement.
        Reglages(0, true, 3, 0, 0, 2);
        var volley = Ligne(1, 25, 4);
        volley[3].bVolley = true;
        Assert.Equal(new[] { 1, 13, 25 }, Releves(volley, Mode.MaximumSymetrie));
        Assert.Equal(new[] { 1, 25 }, Releves(volley, Mode.MinimumDoublages));
    }

    [Fact]
    public void LesPoteauxDeJonctionSontRelevesSelonLeFrontonVoisin()
    {
        Engine.Clear();
        Reglages(1, false, 0, 3, 0, 2);
        Assert.Equal(new[] { 5 }, Releves(Ligne(5, 109, 8, false), Mode.MaximumSymetrie));
        Global.bAnglesDansPalissade = true;
        Assert.Empty(Releves(Ligne(5, 109, 8, false), Mode.MaximumSymetrie));
        Reglages(0, true, 0, 0, 2, 2);
        Assert.Equal(new[] { 113 }, Releves(Ligne(1, 113, 8), Mode.MaximumSymetrie));
    }
}
