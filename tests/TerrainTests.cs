using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Xunit.Abstractions;

// J07, J08, J13, J14, J30 : le terrain bâti à l'ouverture d'un nouveau projet, puis ses options.
public class TerrainTests
{
    static int telephone = 610000000 + new System.Random().Next(1000000);
    readonly ITestOutputHelper sortie;
    public TerrainTests(ITestOutputHelper s) { sortie = s; }

    public static Banc Ouvrir()
    {
        var banc = new Banc();
        banc.Attendre();
        banc.Run("call accueil nouveauProjet", "type InputNom Dupont", "type InputTelephone " + (telephone++),
            "type InputCP 75001", "type InputVille Paris", "click BoutonValiderInfos");
        banc.Attendre();
        return banc;
    }

    void Lister(Banc banc)
    {
        foreach (string l in new[] { "PalissadeHaut", "palissadeBas", "FrontonGauche", "FrontonDroite" })
        {
            var t = Banc.Objet(l).transform;
            var lignes = new System.Collections.Generic.List<string>();
            foreach (Transform e in t)
            {
                var p = e.GetComponent<poteau>();
                var g = e.GetComponentInChildren<grille>();
                if (p != null) lignes.Add(e.name.Replace("(Clone)", "") + "@" + p.indice + (p.bDouble ? "D" : "") + "t" + p.taille);
                else if (g != null) lignes.Add(e.name.Replace("(Clone)", "") + "@" + g.indice + "t" + g.taille);
                else lignes.Add(e.name);
            }
            sortie.WriteLine(l + " " + t.position + ": " + string.Join(" ", lignes));
        }
        sortie.WriteLine(Banc.Texte("ValueLongueur") + " " + Banc.Texte("ValueLargeur"));
    }

    [Fact]
    public void Explorer()
    {
        var banc = Ouvrir();
        Lister(banc);
        banc.Run("type inputlLongueurTerrain 20");
        banc.Attendre();
        Lister(banc);
        banc.Run("type inputlLargeurTerrain 12");
        banc.Attendre();
        Lister(banc);
        banc.Dispose();
    }
}
