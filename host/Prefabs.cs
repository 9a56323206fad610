// Stands in for the Unity player's assets: the prefabs under Resources, built as blank placeholders.
using UnityEngine;
using UnityEngine.UI;
using static SceneBuilder;

/// <summary>
/// Builds each prefab as a GameObject tree of named children, renderers, colliders and script
/// components. Each one is registered with Resources under "objets/" plus its name, except one
/// container box that goes under a utils path.
/// </summary>
public static class Prefabs
{
    /// <summary>
    /// Copied from the scene's materials by Register and read by every builder below, so Register
    /// must set them before building anything.
    /// </summary>
    static Material matPoteaux, matEntretoises, matGrilles, matInox, matDore, matVert, matOrange, matRouge;

    public static void Register(MateriauxScene m)
    {
        matPoteaux = m.poteaux; matEntretoises = m.entretoises; matGrilles = m.grilles; matInox = m.inox;
        matDore = m.dore; matVert = m.vert; matOrange = m.orange; matRouge = m.rouge;

        // The two flags choose the volley variant (heights from 2) and the goal variant, which
        // only sets bBut.
        Enregistrer(Poteau("poteau1", false, false));
        Enregistrer(Poteau("poteauVolley", true, false));
        Enregistrer(Poteau("poteauBut", false, true));
        Enregistrer(PoteauBasket());
        Enregistrer(Grille("grille1m", 0, false, false));
        Enregistrer(Grille("grille1m55", 1, false, false));
        Enregistrer(Grille("grille2m", 2, false, false));
        Enregistrer(Grille("grilleAngleDroit", 0, true, false));
        Enregistrer(Grille("grilleAngleRond", 0, true, true));
        Enregistrer(Grille("grilleAngleRondBas", 0, true, true));
        // All five share one builder. Only the name changes the result, through largeurBut and
        // through whether extra posts are added.
        foreach (string nom in new[] { "butBresilien1m", "butBresilien2m", "butBresilien1m1", "butBresilien1m20", "butBresilien1m21" })
        {
            Enregistrer(ButBresilien(nom));
        }
        Enregistrer(But());
        foreach (string nom in new[] { "accessoirePortail1m", "accessoirePortail2m", "accessoirePortail3m", "accessoirePortailDroite1m", "accessoirePortailDroite2m" })
        {
            Enregistrer(Portail(nom));
        }
        Enregistrer(PMR("accessoirePMR2m"));
        Enregistrer(PMR("accessoirePMR22m"));
        foreach (string nom in new[] { "accessoireBanc", "accessoireBanc2017", "accessoireAppuiVelo", "accessoirePoubelle", "accessoireRackVelo",
            "accessoireCoffre", "accessoirePoubelle2026", "accessoirePoubelle2026Jaune", "accessoirePoubelle2026Verte" })
        {
            Enregistrer(AccessoireSol(nom));
        }
        Enregistrer(BlocCapteur());
        // Registered directly rather than through Enregistrer, so its key is
        // "objets/utils/conteneurBoiteRouge", not "objets/conteneurBoiteRouge".
        GameObject boite = Go("conteneurBoiteRouge");
        Mesh(boite, matRouge);
        Resources.Register("objets/utils/conteneurBoiteRouge", boite);
    }

    /// <summary>
    /// The key is built from prefab.name, so the name given to Go is the lookup name.
    /// </summary>
    static void Enregistrer(GameObject prefab)
    {
        Resources.Register("objets/" + prefab.name, prefab);
    }

    /// <summary>
    /// Builds one child "poteau0h" for each height h from the first height to 6, with only the
    /// first one active. Example: poteauVolley gets poteau02 to poteau06, with poteau02 active and
    /// taille 2.
    /// </summary>
    static GameObject Poteau(string nom, bool bVolley, bool bBut)
    {
        GameObject root = Go(nom);
        poteau p = root.AddComponent<poteau>();
        Collider(root, new Vector3(0.5f, 0.5f, 1.1f), new Vector3(0, 0, 0.55f));
        // hauteurs is indexed by height so that slot h matches child "poteau0h". Slot 0 is always
        // null, and slot 1 is null for volley posts, which have no poteau01.
        int premiere = bVolley ? 2 : 1;
        GameObject[] hauteurs = new GameObject[7];
        for (int h = premiere; h <= 6; h++)
        {
            GameObject enfant = Go("poteau0" + h, root, h == premiere);
            Mesh(enfant, matPoteaux);
            // The height-1 child gets only an empty, inactive cadreDore with no renderer. Taller
            // children get inactive double, cadreDore and rallonge parts, each with a renderer.
            if (h == 1)
            {
                Go("cadreDore", enfant, false);
            }
            else
            {
                Mesh(Go("double", enfant, false), matPoteaux);
                Mesh(Go("cadreDore", enfant, false), matDore);
                GameObject rallonge = Go("rallonge", enfant, false);
                Mesh(Go("rallonge0", rallonge, false), matGrilles);
                Mesh(Go("rallonge1", rallonge, false), matGrilles);
            }
            // The entretoise is active under each height child, while the variant parts above
            // start inactive.
            Mesh(Go("entretoise", enfant), matEntretoises);
            hauteurs[h] = enfant;
        }
        p.poteau2 = hauteurs[2];
        p.poteau3 = hauteurs[3];
        p.poteau4 = hauteurs[4];
        p.poteau5 = hauteurs[5];
        p.poteau6 = hauteurs[6];
        p.bVolley = bVolley;
        p.bBut = bBut;
        // taille matches the one active height child.
        p.taille = premiere;
        Attaches(root);
        Platine(root);
        return root;
    }

    /// <summary>
    /// Has no height children, so the poteau fields stay unset. The box is 3.1 high, centred at
    /// 1.55.
    /// </summary>
    static GameObject PoteauBasket()
    {
        GameObject root = Go("poteauBasket");
        root.AddComponent<poteau>();
        root.AddComponent<poteaBasket>();
        Collider(root, new Vector3(0.5f, 0.5f, 3.1f), new Vector3(0, 0, 1.55f));
        Mesh(Go("panier0", root, false), matPoteaux);
        Mesh(Go("panier1", root, false), matPoteaux);
        Mesh(Go("fut", root), matPoteaux);
        Attaches(root);
        Platine(root);
        return root;
    }

    /// <summary>
    /// Five inactive children named attache2m to attache6m, from i + 2, each with a renderer.
    /// </summary>
    static void Attaches(GameObject parent)
    {
        GameObject attaches = Go("attaches", parent);
        attaches.AddComponent<poteauAttaches>();
        for (int i = 0; i < 5; i++)
        {
            Mesh(Go("attache" + (i + 2) + "m", attaches, false), matPoteaux);
        }
    }

    static void Platine(GameObject parent)
    {
        GameObject pl = Go("platine", parent);
        pl.AddComponent<platine>();
        Mesh(Go("plaque", pl), matPoteaux);
    }

    /// <summary>
    /// Width index and angle flags come from the caller. Angle grilles also get an active "montant"
    /// next to the panel.
    /// </summary>
    static GameObject Grille(string nom, int largeur, bool bAngle, bool bAngleRond)
    {
        GameObject root = Go(nom);
        Panneau(root, largeur, bAngle, bAngleRond, false);
        if (bAngle)
        {
            Mesh(Go("montant", root), matPoteaux);
        }
        return root;
    }

    /// <summary>
    /// Creates a "grille" child holding the level-1 grille component, with its "maille" placed
    /// beside it on the holder. It also creates inactive niveau2 and niveau3 children, each with
    /// its own grille component, collider, cadreDore and maille. Returns the level-1 component with
    /// grille2m and grille3m pointing at those two children.
    /// </summary>
    static grille Panneau(GameObject holder, int largeur, bool bAngle, bool bAngleRond, bool bPortail)
    {
        GameObject go = Go("grille", holder);
        Mesh(Go("maille", holder), matGrilles);
        grille g = NiveauGrille(go, 1, largeur, bAngle, bAngleRond, bPortail);
        Mesh(Go("cadreDore", go, false), matDore);
        GameObject n2 = Go("niveau2", go, false);
        GameObject n3 = Go("niveau3", go, false);
        foreach (GameObject n in new[] { n2, n3 })
        {
            // The reference test gives level 2 to the first child and level 3 to the second.
            NiveauGrille(n, n == n2 ? 2 : 3, largeur, bAngle, bAngleRond, bPortail);
            Mesh(Go("cadreDore", n, false), matDore);
            Mesh(Go("maille", n), matGrilles);
        }
        g.grille2m = n2;
        g.grille3m = n3;
        // The pare-filets hang under the level-1 "grille" object, not under the holder.
        PareFilets(go);
        return g;
    }

    /// <summary>
    /// Copies the shape flags and both materials into the component, and adds a 1 x 0.05 x 1 box
    /// raised by half its height.
    /// </summary>
    static grille NiveauGrille(GameObject go, int niveau, int largeur, bool bAngle, bool bAngleRond, bool bPortail)
    {
        grille g = go.AddComponent<grille>();
        g.niveau = niveau;
        g.largeurGrille = largeur;
        g.bAngle = bAngle;
        g.bAngleRond = bAngleRond;
        g.bPortail = bPortail;
        g.matGrille = matGrilles;
        g.matInox = matInox;
        Collider(go, new Vector3(1, 0.05f, 1), new Vector3(0, 0, 0.5f));
        return g;
    }

    /// <summary>
    /// Only names starting with "butBresilien1m2", that is 1m20 and 1m21, get two full poteau1
    /// posts under "poteaux". Each of those posts has its own attaches and platine. Names such as
    /// butBresilien1m1 leave "poteaux" empty.
    /// </summary>
    static GameObject ButBresilien(string nom)
    {
        GameObject root = Go(nom);
        GameObject modele = Go("modele", root);
        Mesh(Go("panier0", modele, false), matPoteaux);
        Mesh(Go("panier1", modele, false), matPoteaux);
        Mesh(Go("cage", modele), matPoteaux);
        GameObject pel = Go("pelouse", root);
        pel.AddComponent<pelouse>();
        Mesh(pel, matGrilles);
        Mesh(Go("filet", root), matGrilles);
        GameObject poteaux = Go("poteaux", root);
        if (nom.StartsWith("butBresilien1m2"))
        {
            // These posts are built fresh, reparented and never registered on their own.
            Poteau("poteau1", false, false).transform.parent = poteaux.transform;
            Poteau("poteau1", false, false).transform.parent = poteaux.transform;
        }
        Panneau(Go("grilleBut", root), largeurBut(nom), false, false, false);
        return root;
    }

    /// <summary>
    /// Only "butBresilien2m" gets width 2. Every other name, 1m20 included, gets 0.
    /// </summary>
    static int largeurBut(string nom)
    {
        return nom == "butBresilien2m" ? 2 : 0;
    }

    /// <summary>
    /// The goal has eight model pieces, then inactive variants: five fillers for each side, top and
    /// bottom, four basket hoops and five pare-filets. It also gets an inactive persos group with
    /// left and right persoBut, and an inactive camera whose UltimateOrbitCamera is stored in
    /// cameraBut.
    /// </summary>
    static GameObject But()
    {
        GameObject root = Go("but");
        but b = root.AddComponent<but>();
        Collider(root, new Vector3(3.1f, 1, 3), new Vector3(0, 0, 1.5f));
        GameObject modele = Go("modele", root);
        for (int i = 0; i < 8; i++) Mesh(Go("piece" + i, modele), matPoteaux);
        GameObject lignes = Go("lignes", modele);
        Mesh(Go("lignes0", lignes, false), matGrilles);
        Mesh(Go("lignes1", lignes, false), matGrilles);
        b.remplissagesCoteGauche = Variantes(root, "remplissagesCoteGauche", 5);
        b.remplissagesCoteDroite = Variantes(root, "remplissagesCoteDroite", 5);
        b.remplissagesHaut = Variantes(root, "remplissagesHaut", 5);
        b.remplissagesBas = Variantes(root, "remplissagesBas", 5);
        b.paniersBasket = Variantes(root, "paniersBasket", 4);
        b.panierBasketPrincipal = Go("panierBasketPrincipal", root);
        Mesh(b.panierBasketPrincipal, matPoteaux);
        b.grillesHautes = Go("grillesHautes", root);
        Mesh(b.grillesHautes, matGrilles);
        b.pareFilets = Variantes(root, "pareFilets", 5);
        b.persos = Go("persos", root, false);
        // Only the left figure sets bCoteGauche; the right one keeps the component's default.
        Go("persoGauche", b.persos).AddComponent<persoBut>().bCoteGauche = true;
        Go("persoDroite", b.persos).AddComponent<persoBut>();
        GameObject cam = Go("cameraBut", root, false);
        cam.AddComponent<Camera>();
        b.cameraBut = cam.AddComponent<UltimateOrbitCamera>();
        return root;
    }

    /// <summary>
    /// An active container named nom holds n inactive children nom0 to nom(n-1), returned in index
    /// order. Example: ("paniersBasket", 4) gives paniersBasket0 to paniersBasket3.
    /// </summary>
    static GameObject[] Variantes(GameObject parent, string nom, int n)
    {
        GameObject conteneur = Go(nom, parent);
        GameObject[] tab = new GameObject[n];
        for (int i = 0; i < n; i++)
        {
            tab[i] = Go(nom + i, conteneur, false);
            Mesh(tab[i], matGrilles);
        }
        return tab;
    }

    /// <summary>
    /// Has three frame children with only cadre1m active. cadre3m also holds a full portal panel,
    /// so its frame renderer sits on a "cadre" child, while the 1 m and 2 m frames render on the
    /// child itself.
    /// </summary>
    static GameObject Portail(string nom)
    {
        GameObject root = Go(nom);
        accessoires acc = root.AddComponent<accessoires>();
        acc.nomAccessoire = nom;
        Collider(root, new Vector3(1, 0.2f, 2), new Vector3(0, 0, 1));
        GameObject c1 = Go("cadre1m", root);
        GameObject c2 = Go("cadre2m", root, false);
        GameObject c3 = Go("cadre3m", root, false);
        Panneau(c3, 0, false, false, true);
        acc.rPortail1m = Cadre(c1);
        acc.rPortail2m = Cadre(c2);
        acc.rPortail3m = Cadre(Go("cadre", c3));
        AccessoireLigne(root);
        return root;
    }

    static GameObject PMR(string nom)
    {
        GameObject root = Go(nom);
        root.AddComponent<accessoires>().nomAccessoire = nom;
        Collider(root, new Vector3(2, 0.2f, 2), new Vector3(0, 0, 1));
        Mesh(Go("modele", root), matPoteaux);
        Mesh(Go("rampe", root), matPoteaux);
        Panneau(Go("grillePMR", root), 2, false, false, false);
        AccessoireLigne(root);
        return root;
    }

    /// <summary>
    /// Two materials in this order: grilles first, poteaux second.
    /// </summary>
    static MeshRenderer Cadre(GameObject go)
    {
        MeshRenderer r = go.AddComponent<MeshRenderer>();
        r.sharedMaterials = new[] { matGrilles, matPoteaux };
        return r;
    }

    /// <summary>
    /// Attaches and pare-filets go directly on the accessory root.
    /// </summary>
    static void AccessoireLigne(GameObject root)
    {
        Attaches(root);
        PareFilets(root);
    }

    // Filets pare-ballon de 45 cm (2 à 6 m) et de 140 cm (4 à 6 m), hauteurs masquées.
    static void PareFilets(GameObject parent)
    {
        GameObject pf45 = Go("pareFilet45", parent);
        pf45.AddComponent<grilleparefilet45>();
        for (int i = 0; i < 5; i++) Mesh(Go("pareFilet" + (i + 2) + "m", pf45, false), matGrilles);
        GameObject pf140 = Go("pareFilet140", parent);
        pf140.AddComponent<grilleparefilet140>();
        // The names pareFilet4m to pareFilet6m therefore exist under both containers.
        for (int i = 0; i < 3; i++) Mesh(Go("pareFilet" + (i + 4) + "m", pf140, false), matGrilles);
    }

    static GameObject AccessoireSol(string nom)
    {
        GameObject root = Go(nom);
        root.AddComponent<accessoires>().nomAccessoire = nom;
        Collider(root, new Vector3(1, 0.5f, 1), new Vector3(0, 0, 0.5f));
        Mesh(Go("modele", root), matPoteaux);
        return root;
    }

    /// <summary>
    /// The capteurAccessoire gets all three state materials, and its renderer starts with the green
    /// one. Unlike the other boxes, this collider is centred on the origin.
    /// </summary>
    static GameObject BlocCapteur()
    {
        GameObject root = Go("blocCapteur");
        GameObject capteur = Go("capteur", root);
        capteurAccessoire c = capteur.AddComponent<capteurAccessoire>();
        c.matVert = matVert;
        c.matOrange = matOrange;
        c.matRouge = matRouge;
        Mesh(capteur, matVert);
        Collider(capteur, new Vector3(0.5f, 0.1f, 0.5f), Vector3.zero);
        return root;
    }

    /// <summary>
    /// Most callers pass a centre z of half the size z, so the box rests on z = 0.
    /// </summary>
    static void Collider(GameObject go, Vector3 size, Vector3 center)
    {
        BoxCollider bc = go.AddComponent<BoxCollider>();
        bc.size = size;
        bc.center = center;
    }
}
