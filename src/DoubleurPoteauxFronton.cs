using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Algorithme pour placer les poteaux doublés sur un fronton.
/// - Règle 1: Poteaux avec grille de taille ≥2 en niveau 1 doivent être doublés
/// - Règle 2: TOUS les poteaux de but (bBut=true) sont réhaussés si pare-ballon (pas que les angles)
/// - Règle 3: Entretoise perpendiculaire visible UNIQUEMENT sur angles extrêmes
/// - Règle 4: Poteaux près des buts avec grille <2m sont SIMPLES ; grille 2m : simples si hauteur ≤2m en scellement, sinon DOUBLÉS
/// - Règle 5: Maximiser chevauchement, symétrie stricte, espacement max 4m (platine) / 6.2m (scellement)
/// </summary>
public class DoubleurPoteauxFronton
{
    // Tolérance pour la comparaison de positions flottantes (en mètres)
    private const float PositionTolerance = 0.01f;
    
    /// <summary>
    /// Calcule quels poteaux doublés et réhaussés selon les règles du fronton
    /// </summary>
    /// <param name="posts">Liste des poteaux du fronton</param>
    /// <param name="grilles">Liste des grilles du fronton (niveau 1)</param>
    /// <param name="hauteurPareBallon">Hauteur du pare-ballon</param>
    /// <param name="mode">Mode de calcul (MinimumDoublages ou MaximumSymetrie)</param>
    /// <param name="debug">Afficher les logs de debug</param>
    /// <returns>Tuple (doubledPosts, rehaussedPosts) - listes des poteaux à afficher en mode doublé et réhaussé</returns>
    public (List<poteau> doubled, List<poteau> rehaussed) ComputeFrontonPosts(
        List<poteau> posts,
        List<grille> grilles,
        int hauteurPareBallon,
        Mode mode = Mode.MaximumSymetrie,
        bool debug = false)
    {
        // With fewer than two posts there is no span to check, so both lists come back empty.
        if (posts == null || posts.Count < 2)
        {
            return (new List<poteau>(), new List<poteau>());
        }
        
        // Sets pour stocker les poteaux doublés et réhaussés
        var doubledPostsSet = new HashSet<poteau>();
        var rehaussedPostsSet = new HashSet<poteau>();
        
        // Trier les poteaux par position (de gauche à droite)
        var sortedPosts = posts.OrderBy(p => p.GetPositionInMeters()).ToList();
        
        // Obtenir les grilles triées par indice
        var sortedGrilles = grilles
            .Where(g => g.niveau == 1)
            .OrderBy(g => g.indice)
            .ToList();
        
        // A ball-stop height of 1 or less counts as no ball-stop, so none of the raising rules
        // apply.
        bool hasPareBallon = hauteurPareBallon > 1;
        
        if (debug)
        {
            Debug.Log($"=== DEBUG: DoubleurPoteauxFronton ===");
            Debug.Log($"Nombre de poteaux: {sortedPosts.Count}, Nombre de grilles: {sortedGrilles.Count}");
            Debug.Log($"Pare-ballon: {hasPareBallon} (hauteur: {hauteurPareBallon})");
            Debug.Log($"Global.bPlatine={Global.bPlatine}, Global.bEntretoiseVisible={Global.bEntretoiseVisible}");
        }
        
        // === PHASE 1: Réhausser les poteaux de but SI pare-ballon ===
        foreach (var post in sortedPosts)
        {
            // Every goal post is raised as soon as a ball-stop exists, whatever the grid height
            // beside it.
            if (post.bBut && hasPareBallon)
            {
                rehaussedPostsSet.Add(post);
                if (debug)
                {
                    Debug.Log($"  → Poteau de but à {post.GetPositionInMeters()}m : RÉHAUSSÉ (pare-ballon actif)");
                }
            }
        }
        
        // === PHASE 2: Traiter les poteaux près des buts (hors but) ===
        foreach (var post in sortedPosts)
        {
            // Goal posts themselves are left out; only their non-goal neighbours get a width-based
            // decision.
            if (post.bNearButs && !post.bBut)
            {
                // bNearButs=true : poteau à 1m d'un but ou près d'un accessoire
                post.iDoublable = -1;
                // RÈGLE 4: Déterminer si c'est un poteau titulaire ou "fausse porte"
                var grilleNearBut = post.grilleNearBut;
                if (grilleNearBut != null)
                {
                    int grilleWidth = grilleNearBut.largeurGrille; // 0=1m, 1=1.55m, 2=2m
                    
                    // Trouver la hauteur max de grille adjacente (pour PB check)
                    int adjacentMaxHeight = GetMaxAdjacentGridHeight(post, sortedGrilles, debug);
                    
                    if (debug)
                    {
                        Debug.Log($"  → Poteau près but à {post.GetPositionInMeters()}m : grille largeur={grilleWidth}, hauteur max adjacente={adjacentMaxHeight}m");
                    }
                    
                    // Widths 1m and 1.55m keep the post single; iDoublable -1 also keeps later
                    // phases and CanBeDoubled from doubling it.
                    if (grilleWidth < 2)  // < 2m = porte/accessoire (1m ou 1.55m) : SIMPLE
                    {
                        post.iDoublable = -1; // Interdit entretoise engagement
                        if (adjacentMaxHeight > 2)
                        {
                            if (debug)
                            {
                                Debug.Log($"    → Grille trop haute ({adjacentMaxHeight}m), devrait être max 2m");
                            }
                        }
                        if (debug)
                        {
                            Debug.Log($"    → Poteau SIMPLE (grille < 2m largeur)");
                        }
                    }
                    else if (adjacentMaxHeight <= 2 && !Global.bPlatine)  // 2m, hauteur ≤ 2m, scellement : SIMPLE autorisé
                    {
                        post.iDoublable = 1; // Explicitement doublable
                        if (debug)
                        {
                            Debug.Log($"    → Poteau SIMPLE (grille 2m largeur, hauteur max {adjacentMaxHeight}m)");
                        }
                    }
                    else  // 2m, hauteur > 2m ou platine : DOUBLÉ, reset iDoublable (seed explicitement doublable)
                    {
                        post.iDoublable = 1; // Explicitement doublable
                        doubledPostsSet.Add(post);
                        if (debug)
                        {
                            Debug.Log($"    → Poteau DOUBLÉ obligatoire (grille 2m largeur, hauteur max {adjacentMaxHeight}m)");
                        }
                    }
                }
                else
                {
                    if (debug)
                    {
                        Debug.Log($"  → Poteau près but à {post.GetPositionInMeters()}m : pas de grille adjacente trouvée");
                    }
                }
            }
        }
        
        // Identifier les poteaux au bord du fronton (gauche et droite) AVANT les checks par position
        var leftmostPost = sortedPosts.First();
        var rightmostPost = sortedPosts.Last();
        
        // === PHASE 3: Poteaux directionnels aux angles ===
        foreach (var cornerPost in new[] { leftmostPost, rightmostPost })
        {
            // Only directional corners (iDernierPremier non-zero) that are not goal posts take
            // corner rules; a plain border post is handled as an intermediate.
            if (cornerPost.iDernierPremier != 0 && !cornerPost.bBut)
            {
                // Poteau angle près de poteau but/accessoire → règles d'angle prioritaires
                if (cornerPost.bNearButs)
                {
                    // Overrides the -1 set for near-goal posts in phase 2, so an end post near a
                    // goal can still be doubled.
                    cornerPost.iDoublable = 1; // force doublable (nécessaire pour image entretoise)
                    if (debug)
                    {
                        Debug.Log($"  → Poteau angle+nearBut à {cornerPost.GetPositionInMeters()}m : règles d'angle prioritaires (iDoublable réinitialisé)");
                    }
                }
                
                // Trouver la hauteur de la grille adjacente (celle du bord du fronton)
                int adjacentMaxHeight = GetMaxAdjacentGridHeight(cornerPost, sortedGrilles, debug);
                
                // === RÈGLE RÉHAUSSEMENT ANGLES ===
                // Un poteau directionnel EST réhaussé si et seulement si le PB du fronton > hauteur grille adjacente
                // L'accessoire accroché au poteau N'A RIEN À VOIR avec la décision de réhaussement
                bool phase3Raise = hasPareBallon && (hauteurPareBallon > adjacentMaxHeight);
                // Palissade fronton : poteau angle dont la hauteur PB par défaut du côté dépasse la grille adjacente
                // → réhaussement théorique, doublage requis
                int palissadeRehaussTheoHeight = Mathf.Max(Global.hauteurPareBallonDefaut0, Global.hauteurPareBallonDefaut1);
                // Side default taken by iDernierPremier: -1 uses default 0 (left), 1 uses default 1
                // (right), any other value the larger of the two.
                if (cornerPost.iDernierPremier == -1) palissadeRehaussTheoHeight = Global.hauteurPareBallonDefaut0;
                else if (cornerPost.iDernierPremier == 1) palissadeRehaussTheoHeight = Global.hauteurPareBallonDefaut1;
                // The fallback raise is only tested when the main one fails, so a corner is raised
                // at most once.
                bool phase3RaiseTheo = !phase3Raise && (palissadeRehaussTheoHeight > adjacentMaxHeight);
                if (phase3Raise)
                {
                    rehaussedPostsSet.Add(cornerPost);
                    if (debug)
                    {
                        Debug.Log($"  → Poteau angle à {cornerPost.GetPositionInMeters()}m : RÉHAUSSÉ (PB fronton {hauteurPareBallon}m > grille {adjacentMaxHeight}m)");
                    }
                }
                else if (phase3RaiseTheo)
                {
                    rehaussedPostsSet.Add(cornerPost);
                    if (debug)
                    {
                        Debug.Log($"  → Poteau angle à {cornerPost.GetPositionInMeters()}m : réhaussé par palissade (PB palissade={palissadeRehaussTheoHeight}m > grille={adjacentMaxHeight}m), doublage forcé");
                    }
                }
                
                if (phase3Raise || phase3RaiseTheo)
                {
                    // Poteau angle réhaussé: doublé si pas près d'un accessoire
                    // Les angles near-accessory gardent la grille monobloc (rehaussé mais non doublé)
                    // iDoublable < 0 bloque aussi le doublage
                    if (!cornerPost.bNearAccessoire && cornerPost.iDoublable >= 0)
                    {
                        doubledPostsSet.Add(cornerPost);
                        if (debug)
                        {
                            Debug.Log($"  → Poteau angle à {cornerPost.GetPositionInMeters()}m : DOUBLÉ (réhaussé)");
                        }
                    }
                    else if (debug)
                    {
                        Debug.Log($"  → Poteau angle à {cornerPost.GetPositionInMeters()}m : pas de doublage (bNearAccessoire={cornerPost.bNearAccessoire}, iDoublable={cornerPost.iDoublable})");
                    }
                }
                else if ((Global.bPlatine && cornerPost.taille >= 2) || 
                    (!Global.bPlatine && cornerPost.taille >= 3))
                {
                    // Poteau angle simple : seed explicitement doublable
                    cornerPost.iDoublable = 1;
                    doubledPostsSet.Add(cornerPost);
                }
            }
        }
        
        // === PHASE 4: Poteaux intermédiaires ===
        var intermediatePosts = sortedPosts
            .Where(p => !p.bBut && !p.bNearButs && p.iDernierPremier == 0)
            .OrderBy(p => p.GetPositionInMeters())
            .ToList();
        
        if (debug)
        {
            Debug.Log($"  Poteaux intermédiaires: {intermediatePosts.Count}");
        }
        
        foreach (var post in intermediatePosts)
        {
            int adjacentMaxHeight = GetMaxAdjacentGridHeight(post, sortedGrilles, debug);
            
            if (debug)
            {
                Debug.Log($"  → Poteau intermédiaire à {post.GetPositionInMeters()}m : hauteur grille max adjacente = {adjacentMaxHeight}m");
            }
            
            // Only a tallest adjacent grid of exactly 1 takes the ball-stop threshold; any taller
            // grid makes the post doublable.
            if (adjacentMaxHeight == 1)
            {
                // Petites grilles (1m) : doublable selon PB et type (platine ≥3m, scellement ≥4m)
                bool doublable = hasPareBallon &&
                    (Global.bPlatine ? hauteurPareBallon >= 3 : hauteurPareBallon >= 4);
                post.iDoublable = doublable ? 1 : -1;
                if (debug)
                {
                    Debug.Log($"    → Poteau 1m, {(doublable ? "doublable" : "SIMPLE")} (grille 1m, PB={hauteurPareBallon})");
                }
            }
            else
            {
                // Grille 2m et plus haute : toujours doublable
                post.iDoublable = 1;
            }
        }
        
        // === PHASE 4.5: Poteaux éligibles aux réhausses ===
        // Poteaux intermédiaires sans accessoire dont le PB dépasse la grille adjacente
        var structuralDoubleAnchors = new HashSet<poteau>();
        foreach (var p in intermediatePosts)
        {
            // Posts next to an accessory never become anchors, so spacing and symmetry never raise
            // them.
            if (!p.bNearAccessoire)
            {
                int h = GetMaxAdjacentGridHeight(p, sortedGrilles, false);
                // Anchor when the ball-stop is higher than the tallest adjacent grid; with a 3m
                // ball-stop, only posts whose adjacent grids are at most 2m qualify.
                if (hauteurPareBallon > h) structuralDoubleAnchors.Add(p);
            }
        }
        // Ancres externes : seulement si le poteau de bord n'est pas un angle directionnel
        // et que le PB du fronton dépasse sa grille adjacente.
        if (hasPareBallon)
        {
            // NaN tells ComputeRehaussesWithSpacing to anchor on the border post instead; it stays
            // NaN when there are no level-1 grids.
            float frontonLeft = float.NaN, frontonRight = float.NaN;
            if (sortedGrilles.Any())
            {
                var firstGrille = sortedGrilles.OrderBy(g => g.indice).First();
                var lastGrille = sortedGrilles.OrderByDescending(g => g.indice).First();
                // largeurGrille codes map 0 to 1m, 1 to 1.55m and any other value to 2m.
                float rightGridWidth = lastGrille.largeurGrille == 0 ? 1 : lastGrille.largeurGrille == 1 ? 1.55f : 2;
                // Piquets à 0.25m en deçà du début de la 1ère grille et de la fin de la dernière grille
                float leftAnchorPos = (firstGrille.indice - 1) / 4.0f - 0.25f;
                // Right stake is 0.25m before the end of the last grid; indice 17 with a 2m grid
                // ends at 6m, so the stake is at 5.75m.
                float rightAnchorPos = (lastGrille.indice - 1) / 4.0f + rightGridWidth - 0.25f;
                // Ancre externe gauche : seulement si réhaussé
                if (leftmostPost.iDernierPremier == 0)
                {
                    int hL = GetMaxAdjacentGridHeight(leftmostPost, sortedGrilles, false);
                    if (hauteurPareBallon > hL)
                    {
                        frontonLeft = leftAnchorPos; // ancre externe gauche (piquet à gauche de la 1ère grille)
                        if (debug) Debug.Log($"  → Ancre externe gauche (angle droit) : {frontonLeft:F2}m");
                    }
                }
                // Ancre externe droite : seulement si réhaussé
                if (rightmostPost.iDernierPremier == 0)
                {
                    int hR = GetMaxAdjacentGridHeight(rightmostPost, sortedGrilles, false);
                    if (hauteurPareBallon > hR)
                    {
                        frontonRight = rightAnchorPos; // ancre externe droite (piquet à droite de la dernière grille)
                        if (debug) Debug.Log($"  → Ancre externe droite (angle droit) : {frontonRight:F2}m");
                    }
                }
            }
            // Espacement puis symétrie des réhausses
            rehaussedPostsSet = ComputeRehaussesWithSpacing(
                sortedPosts, rehaussedPostsSet, structuralDoubleAnchors,
                hasPareBallon, debug, frontonLeft, frontonRight);
            // Symmetry runs after spacing so mirrors are tested against gaps already filled.
            rehaussedPostsSet = ApplySymetrieRehausses(
                sortedPosts, rehaussedPostsSet, structuralDoubleAnchors, debug);
        }
        
        // === PHASE 5: Calculer les doublages avec MaximumSymetrie/MinimumDoublages ===
        doubledPostsSet = ComputeDoublagesWithSpacing(
            sortedPosts, 
            sortedGrilles, 
            doubledPostsSet,
            rehaussedPostsSet, 
            hauteurPareBallon,
            mode,
            debug);
        
        // Convertir les HashSets en listes triées par position
        var doubledList = doubledPostsSet.OrderBy(p => p.GetPositionInMeters()).ToList();
        var rehaussedList = rehaussedPostsSet.OrderBy(p => p.GetPositionInMeters()).ToList();
        
        return (doubledList, rehaussedList);
    }
    
    /// <summary>
    /// Calcule les poteaux réhaussés en forçant un poteau à chaque frontière
    /// quand le gap avec une borne dépasse la distance max.
    /// </summary>
    private HashSet<poteau> ComputeRehaussesWithSpacing(
        List<poteau> sortedPosts,
        HashSet<poteau> initialRehausses,
        HashSet<poteau> eligiblePosts,
        bool hasPareBallon,
        bool debug,
        float externalLeftAnchor = float.NaN,
        float externalRightAnchor = float.NaN)
    {
        var rehausses = new HashSet<poteau>(initialRehausses);
        
        // Need at least 1 raised post
        var sortedRehausses = rehausses
            .OrderBy(p => p.GetPositionInMeters())
            .ToList();
        
        // Spacing is measured from existing raised posts, so with none there is nothing to extend
        // and no post is raised here.
        if (sortedRehausses.Count == 0)
        {
            return rehausses; // No raised posts, nothing to space
        }
        
        var borneGauche = sortedPosts.First();
        var borneDroite = sortedPosts.Last();
        
        bool changed = true;
        int maxIterations = 50;
        int iterations = 0;
        
        // A pass adds at most one post per oversized gap, so the loop repeats until no gap
        // changes; 50 passes caps the work when no candidate ever closes a gap.
        while (changed && iterations < maxIterations)
        {
            changed = false;
            iterations++;
            
            sortedRehausses = rehausses
                .OrderBy(p => p.GetPositionInMeters())
                .ToList();
            
            // Vérification 1: fill bord gauche SI le total dépasse la distance max (ancré sur border ou ancre externe)
            if (!rehausses.Contains(borneGauche))
            {
                // The set is known to be non-empty here (checked before the loop and only grown
                // inside it), so First() cannot throw.
                var firstRaised = sortedRehausses.First();
                // An external anchor (a virtual stake outside the grids) replaces the left border
                // post as the reference when the caller supplied one; NaN means none.
                float anchorLeft = !float.IsNaN(externalLeftAnchor) ? externalLeftAnchor : borneGauche.GetPositionInMeters();
                float totalLeftGap = firstRaised.GetPositionInMeters() - anchorLeft;
                // The limit is 6.21 rather than 6.2 so a gap of exactly 6.2m, or one off by float
                // rounding, is accepted.
                if (totalLeftGap > 6.21f)
                {
                    // Candidates exclude the border post itself and anything within 0.01m of the
                    // two ends, and must be eligible anchors not already raised.
                    var candidatesLeft = sortedPosts
                        .Where(p => p.GetPositionInMeters() > borneGauche.GetPositionInMeters() + PositionTolerance &&
                                   p.GetPositionInMeters() < firstRaised.GetPositionInMeters() - PositionTolerance &&
                                   !p.bBut && !p.bNearButs && !rehausses.Contains(p) && eligiblePosts.Contains(p))
                        .OrderBy(p => p.GetPositionInMeters())
                        .ToList();
                    if (candidatesLeft.Count > 0)
                    {
                        // Picks the candidate nearest the middle of the oversized gap; with anchor
                        // 0m and first raised post at 10m the target is 5m.
                        float targetPos = anchorLeft + totalLeftGap / 2f;
                        var bestLeft = candidatesLeft
                            .OrderBy(p => Mathf.Abs(p.GetPositionInMeters() - targetPos))
                            .First();
                        rehausses.Add(bestLeft);
                        changed = true;
                        if (debug)
                        {
                            Debug.Log($"    → Ajout réhausse bord gauche à {bestLeft.GetPositionInMeters()}m (ancre={anchorLeft:F2}m, gap={totalLeftGap:F2}m > max={6.2f}m)");
                        }
                    }
                }
            }
            
            // Vérification 2: fill bord droit SI le total dépasse la distance max (ancré sur border ou ancre externe)
            if (!rehausses.Contains(borneDroite))
            {
                var lastRaised = sortedRehausses.Last();
                float anchorRight = !float.IsNaN(externalRightAnchor) ? externalRightAnchor : borneDroite.GetPositionInMeters();
                float totalRightGap = anchorRight - lastRaised.GetPositionInMeters();
                if (totalRightGap > 6.21f)
                {
                    var candidatesRight = sortedPosts
                        .Where(p => p.GetPositionInMeters() > lastRaised.GetPositionInMeters() + PositionTolerance &&
                                   p.GetPositionInMeters() < borneDroite.GetPositionInMeters() - PositionTolerance &&
                                   !p.bBut && !p.bNearButs && !rehausses.Contains(p) && eligiblePosts.Contains(p))
                        .OrderBy(p => p.GetPositionInMeters())
                        .ToList();
                    if (candidatesRight.Count > 0)
                    {
                        float targetPos = lastRaised.GetPositionInMeters() + totalRightGap / 2f;
                        var bestRight = candidatesRight
                            .OrderBy(p => Mathf.Abs(p.GetPositionInMeters() - targetPos))
                            .First();
                        rehausses.Add(bestRight);
                        changed = true;
                        if (debug)
                        {
                            Debug.Log($"    → Ajout réhausse bord droit à {bestRight.GetPositionInMeters()}m (ancre={anchorRight:F2}m, gap={totalRightGap:F2}m > max={6.2f}m)");
                        }
                    }
                }
            }
            
            // Vérification 3: checker les espaces internes entre réhaussés consécutifs
            for (int i = 0; i < sortedRehausses.Count - 1; i++)
            {
                var current = sortedRehausses[i];
                var next = sortedRehausses[i + 1];
                float gap = next.GetPositionInMeters() - current.GetPositionInMeters();
                
                // Same 6.21m threshold as the borders; a gap with no eligible post inside is left
                // as is.
                if (gap > 6.21f)
                {
                    // Trouver un poteau éligible entre les deux
                    var candidates = sortedPosts
                        .Where(p => p.GetPositionInMeters() > current.GetPositionInMeters() + PositionTolerance &&
                                   p.GetPositionInMeters() < next.GetPositionInMeters() - PositionTolerance &&
                                   !p.bBut && !p.bNearButs && !rehausses.Contains(p) && eligiblePosts.Contains(p))
                        .OrderBy(p => p.GetPositionInMeters())
                        .ToList();
                    
                    if (candidates.Count > 0)
                    {
                        // Target is the midpoint of the gap; for raised posts at 2m and 10m the
                        // candidate closest to 6m is taken.
                        float targetPos = current.GetPositionInMeters() + gap / 2f;
                        var best = candidates
                            .OrderBy(p => Mathf.Abs(p.GetPositionInMeters() - targetPos))
                            .First();
                        
                        rehausses.Add(best);
                        changed = true;
                        if (debug)
                        {
                            Debug.Log($"    → Ajout réhausse à {best.GetPositionInMeters()}m (gap={gap}m > max={6.2f}m)");
                        }
                    }
                }
            }
        }
        
        return rehausses;
    }
    
    /// <summary>
    /// Phase de glouton: ajoute des poteaux doublés pour respecter les contraintes de 4m (platine) ou 6.2m (scellement)
    /// Retourne l'ensemble des poteaux doublés, après remplissage des gaps et symétrie des bords
    /// </summary>
    private HashSet<poteau> ComputeDoublagesWithSpacing(
        List<poteau> sortedPosts,
        List<grille> sortedGrilles,
        HashSet<poteau> initialDoubles,
        HashSet<poteau> poteauxRehausses,
        int hauteurPareBallon,
        Mode mode,
        bool debug)
    {
        var doubles = new HashSet<poteau>(initialDoubles);
        
        // Seeding des doublages des poteaux réhaussés — désactivé si entretoise visible (PB > 3m)
        bool entretoiseVisible = Global.bEntretoiseVisible && hauteurPareBallon > 3;
        bool hasDoublageThreshold = Global.bPlatine 
            ? (hauteurPareBallon >= 3) 
            : (hauteurPareBallon >= 4);
        
        if (!entretoiseVisible && hasDoublageThreshold)
        {
            foreach (var post in poteauxRehausses)
            {
                if (!post.bBut && !post.bNearButs && !post.bNearAccessoire && post.iDoublable >= 0)
                {
                    // Angle (iDernierPremier != 0) : explicitement doublable (pose toujours doublage)
                    // Intermédiaire : doublable si iDoublable > 0
                    if (post.iDernierPremier != 0 || post.iDoublable > 0)
                    {
                        doubles.Add(post);
                        if (debug)
                        {
                            Debug.Log($"  → Poteau réhaussé à {post.GetPositionInMeters()}m (angle={post.iDernierPremier != 0}) : DOUBLÉ (seuil atteint, {(Global.bPlatine ? "platine ≥3m" : "scellement ≥4m")})");
                        }
                    }
                }
            }
        }
        else if (debug && !hasDoublageThreshold)
        {
            Debug.Log($"  → Seuil doublage non atteint (PB={hauteurPareBallon}m, {(Global.bPlatine ? "platine <3m" : "scellement <4m")}) : aucun doublage automatique des réhaussés");
        }
        
        // Candidats au doublage : hors but, hors bNearButs, iDoublable >= 0, triés par position
        var candidatePosts = sortedPosts
            .Where(p => !p.bBut && !p.bNearButs && p.iDoublable >= 0)
            .OrderBy(p => p.GetPositionInMeters())
            .ToList();
        
        // With fewer than two candidates no gap can be filled between them, so only the seeded
        // doubles are returned.
        if (candidatePosts.Count < 2)
        {
            return doubles;
        }
        
        // Identifier les poteaux de but (bBut=true) : ancres du remplissage et de la symétrie
        var butAnchors = new HashSet<poteau>(sortedPosts.Where(p => p.bBut));
        
        // Remplissage d'abord parmi les candidats réhaussés
        var rehaussedCandidates = candidatePosts.Where(p => poteauxRehausses.Contains(p)).ToList();
        // Filling first among raised candidates makes gaps close on raised posts first; the full
        // list then covers what remains.
        if (rehaussedCandidates.Count > 0)
            doubles = FillGapsWithDoubles(rehaussedCandidates, sortedGrilles, doubles, poteauxRehausses, butAnchors, mode, debug);
        
        doubles = FillGapsWithDoubles(candidatePosts, sortedGrilles, doubles, poteauxRehausses, butAnchors, mode, debug);

        // Symétrie des doublages de bord autour des poteaux de but
        doubles = ApplySymetrieDoublesExtremes(sortedPosts, candidatePosts, doubles, butAnchors, debug);

        // 2e passe après la symétrie
        doubles = FillGapsWithDoubles(candidatePosts, sortedGrilles, doubles, poteauxRehausses, butAnchors, mode, debug);

        return doubles;
    }
    
    /// <summary>
    /// Remplit les grands "vides" entre doublages, et entre les bords du fronton et les doublages extrêmes,
    /// avec des poteaux doublés
    /// </summary>
    private HashSet<poteau> FillGapsWithDoubles(
        List<poteau> candidatePosts,
        List<grille> sortedGrilles,
        HashSet<poteau> initialDoubles,
        HashSet<poteau> rehaussedPosts,
        HashSet<poteau> structuralAnchors,
        Mode mode,
        bool debug)
    {
        var doubles = new HashSet<poteau>(initialDoubles);

        // Extremes virtuels (bords du fronton trouvé via grille existante) pour REMPLIR les gaps aux bords.
        // Jamais ajoutés comme doublages forcés.
        float frontonLeftBound = candidatePosts.Any() ? candidatePosts.Min(p => p.GetPositionInMeters()) : 0f;
        float frontonRightBound = candidatePosts.Any() ? candidatePosts.Max(p => p.GetPositionInMeters()) : 0f;
        if (sortedGrilles.Any())
        {
            var gMinIndice = sortedGrilles.OrderBy(g => g.indice).First();
            var gMaxIndice = sortedGrilles.OrderByDescending(g => g.indice).First();
            float firstGridStart = (gMinIndice.indice - 1) / 4.0f;
            frontonLeftBound = Mathf.Min(frontonLeftBound, firstGridStart);
            float rightPitch = gMaxIndice.largeurGrille == 0 ? 1f : gMaxIndice.largeurGrille == 1 ? 1.55f : 2f;
            float lastGridEnd = (gMaxIndice.indice - 1) / 4.0f + rightPitch;
            frontonRightBound = Mathf.Max(frontonRightBound, lastGridEnd);
        }
        
        if (debug)
        {
            Debug.Log($"  [FillGaps] candidatePosts({candidatePosts.Count}): {string.Join(", ", candidatePosts.Select(p => $"{p.GetPositionInMeters():F2}m(t={p.taille},d={p.iDoublable})"))}");
            Debug.Log($"  [FillGaps] initialDoubles({doubles.Count}): {string.Join(", ", doubles.Select(p => $"{p.GetPositionInMeters():F2}m"))}");
            Debug.Log($"  [FillGaps] structuralAnchors({structuralAnchors?.Count ?? 0}): {string.Join(", ", (structuralAnchors ?? new HashSet<poteau>()).Select(p => $"{p.GetPositionInMeters():F2}m"))}");
            Debug.Log($"  [FillGaps] frontonBounds: [{frontonLeftBound:F2}m → {frontonRightBound:F2}m]");
        }
        
        bool changed = true;
        // Each pass adds posts or stops; 100 passes cap the work when a gap cannot be closed.
        int maxIterations = 100;
        int iterations = 0;
        
        while (changed && iterations < maxIterations)
        {
            changed = false;
            iterations++;
            
            // Structural anchors count as fixed ends of segments even when not doubled, so gaps
            // are measured between them as well.
            var sortedDoubles = doubles.Union(structuralAnchors ?? Enumerable.Empty<poteau>())
                .OrderBy(p => p.GetPositionInMeters()).ToList();
            
            if (debug && iterations == 1)
            {
                Debug.Log($"  [FillGaps it{iterations}] sortedDoubles({sortedDoubles.Count}): {string.Join(", ", sortedDoubles.Select(p => $"{p.GetPositionInMeters():F2}m(nb={p.bNearButs})"))}");
            }
            
            // With nothing to measure from, the outermost doublable candidates (raised first) seed
            // both ends, and the loop restarts.
            if (sortedDoubles.Count == 0)
            {
                var firstCandidate = candidatePosts
                    .Where(p => CanBeDoubled(p) && p.taille > 1)
                    .OrderByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                    .ThenBy(p => p.GetPositionInMeters())
                    .FirstOrDefault();
                var lastCandidate = candidatePosts
                    .Where(p => CanBeDoubled(p) && p.taille > 1)
                    .OrderByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                    .ThenByDescending(p => p.GetPositionInMeters())
                    .FirstOrDefault();
                
                if (firstCandidate != null)
                {
                    doubles.Add(firstCandidate);
                    changed = true;
                    if (debug)
                    {
                        Debug.Log($"    → Ajout doublage extrémité gauche : {firstCandidate.GetPositionInMeters()}m");
                    }
                }
                
                // A single doublable candidate is added once, not twice.
                if (lastCandidate != null && lastCandidate != firstCandidate)
                {
                    doubles.Add(lastCandidate);
                    changed = true;
                    if (debug)
                    {
                        Debug.Log($"    → Ajout doublage extrémité droite : {lastCandidate.GetPositionInMeters()}m");
                    }
                }
                continue;
            }
            
            var firstDoubled = sortedDoubles.First();
            var lastDoubled = sortedDoubles.Last();
            
            // Vérification spéciale: combler le gap entre gauche de fronton et premier doublage (borné par frontonLeftBound)
            var leftmostCandidate = candidatePosts
                .Where(p => CanBeDoubled(p) && p.taille > 1)
                .OrderBy(p => p.GetPositionInMeters())
                .ThenByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                .FirstOrDefault();
            // Left edge fill is skipped when the leftmost doublable candidate is already the first
            // measured post.
            if (leftmostCandidate != null && leftmostCandidate != firstDoubled)
            {
                var candidatesLeft = candidatePosts
                    .Where(p => p.GetPositionInMeters() < firstDoubled.GetPositionInMeters() - PositionTolerance &&
                               !doubles.Contains(p) && CanBeDoubled(p) && p.taille > 1)
                    .OrderByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                    .ThenBy(p => p.GetPositionInMeters())
                    .ToList();
                
                if (candidatesLeft.Count > 0)
                {
                    // The edge reference sits 0.25m before the left bound, like the stake
                    // positions used for raised posts.
                    float effectiveLeftAnchor = frontonLeftBound - 0.25f;
                    float gapLeftEdge = firstDoubled.GetPositionInMeters() - effectiveLeftAnchor;
                    float maxDistEdge = GetMaxDistanceForPositions(
                        effectiveLeftAnchor,
                        firstDoubled.GetPositionInMeters(),
                        sortedGrilles,
                        debug);
                    if (gapLeftEdge > maxDistEdge + PositionTolerance)
                    {
                        // Takes the farthest candidate still within reach of the edge; if none is,
                        // falls back to the leftmost doublable candidate.
                        var bestLeft = candidatesLeft
                            .Where(p => p.GetPositionInMeters() - effectiveLeftAnchor <= maxDistEdge + PositionTolerance)
                            .OrderByDescending(p => p.GetPositionInMeters())
                            .ThenByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                            .FirstOrDefault() ?? leftmostCandidate;
                        
                        doubles.Add(bestLeft);
                        changed = true;
                        if (debug)
                        {
                            Debug.Log($"    → Ajout doublage bord gauche : {bestLeft.GetPositionInMeters():F2}m (gap bord={effectiveLeftAnchor:F2}m→{firstDoubled.GetPositionInMeters():F2}m={gapLeftEdge:F2}m > max={maxDistEdge}m)");
                        }
                    }
                }
            }
            
            // Vérification spéciale: combler le gap entre dernier doublage et droite de fronton (borné par frontonRightBound)
            var rightmostCandidate = candidatePosts
                .Where(p => CanBeDoubled(p) && p.taille > 1)
                .OrderByDescending(p => p.GetPositionInMeters())
                .ThenByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                .FirstOrDefault();
            if (rightmostCandidate != null && rightmostCandidate != lastDoubled)
            {
                var candidatesRight = candidatePosts
                    .Where(p => p.GetPositionInMeters() > lastDoubled.GetPositionInMeters() + PositionTolerance &&
                               !doubles.Contains(p) && CanBeDoubled(p) && p.taille > 1)
                    .OrderByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                    .ThenByDescending(p => p.GetPositionInMeters())
                    .ToList();
                
                if (candidatesRight.Count > 0)
                {
                    // The right edge reference is also 0.25m before the right bound, i.e. inward,
                    // unlike the left one which is outward.
                    float effectiveRightAnchor = frontonRightBound - 0.25f;
                    float gapRightEdge = effectiveRightAnchor - lastDoubled.GetPositionInMeters();
                    float maxDistEdge = GetMaxDistanceForPositions(
                        lastDoubled.GetPositionInMeters(),
                        effectiveRightAnchor,
                        sortedGrilles,
                        debug);
                    if (gapRightEdge > maxDistEdge + PositionTolerance)
                    {
                        var bestRight = candidatesRight
                            .Where(p => effectiveRightAnchor - p.GetPositionInMeters() <= maxDistEdge + PositionTolerance)
                            .OrderBy(p => p.GetPositionInMeters())
                            .ThenByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                            .FirstOrDefault() ?? rightmostCandidate;
                        
                        doubles.Add(bestRight);
                        changed = true;
                        if (debug)
                        {
                            Debug.Log($"    → Ajout doublage bord droit : {bestRight.GetPositionInMeters():F2}m (gap bord={lastDoubled.GetPositionInMeters():F2}m→{effectiveRightAnchor:F2}m={gapRightEdge:F2}m > max={maxDistEdge}m)");
                        }
                    }
                }
            }
            
            // Vérifier les espaces internes
            for (int i = 0; i < sortedDoubles.Count - 1; i++)
            {
                var current = sortedDoubles[i];
                var next = sortedDoubles[i + 1];
                
                var candidatesBetween = candidatePosts
                    .Where(p => p.GetPositionInMeters() > current.GetPositionInMeters() + PositionTolerance &&
                               p.GetPositionInMeters() < next.GetPositionInMeters() - PositionTolerance &&
                               !doubles.Contains(p))
                    .OrderByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                    .ThenBy(p => p.GetPositionInMeters())
                    .ToList();
                
                float maxDistance = GetMaxDistanceForSegment(current, next, candidatesBetween, sortedGrilles, debug);
                
                // A segment is only filled when it is longer than its limit plus 0.01m and has at
                // least one candidate inside.
                if (next.GetPositionInMeters() - current.GetPositionInMeters() > maxDistance + PositionTolerance && candidatesBetween.Count > 0)
                {
                    // Both modes currently call the same greedy fill.
                    if (mode == Mode.MaximumSymetrie)
                    {
                        changed |= FillSegmentSymmetric(
                            candidatesBetween, current, next, doubles, rehaussedPosts, maxDistance, debug);
                    }
                    else
                    {
                        changed |= FillSegmentGreedy(
                            candidatesBetween, current, next, doubles, rehaussedPosts, maxDistance, debug);
                    }
                }
            }
        }
        
        return doubles;
    }
    
    /// <summary>
    /// Remplit un segment en mode symétrie (même remplissage que le mode greedy)
    /// </summary>
    private bool FillSegmentSymmetric(
        List<poteau> candidatePosts,
        poteau start,
        poteau end,
        HashSet<poteau> doubles,
        HashSet<poteau> rehaussedPosts,
        float maxDistance,
        bool debug)
    {
        return FillSegmentGreedy(candidatePosts, start, end, doubles, rehaussedPosts, maxDistance, debug);
    }
    
    /// <summary>
    /// Remplit un segment de manière greedy: prend le candidat le plus loin qui respecte maxDistance
    /// </summary>
    private bool FillSegmentGreedy(
        List<poteau> candidatePosts,
        poteau start,
        poteau end,
        HashSet<poteau> doubles,
        HashSet<poteau> rehaussedPosts,
        float maxDistance,
        bool debug)
    {
        float lastPos = start.GetPositionInMeters();
        float targetPos = end.GetPositionInMeters();
        
        var segmentPosts = candidatePosts
            .Where(p => CanBeDoubled(p) && p.taille > 1)
            .ToList();
        
        bool changed = false;
        
        // Steps forward from the start taking the farthest candidate within maxDistance; with
        // start 0m, end 10m and limit 4m, posts near 4m and 8m are taken.
        while (targetPos - lastPos > maxDistance + PositionTolerance)
        {
            var nextCandidate = segmentPosts
                .Where(p => !doubles.Contains(p) && p.GetPositionInMeters() > lastPos + PositionTolerance &&
                           p.GetPositionInMeters() <= lastPos + maxDistance + PositionTolerance)
                .OrderByDescending(p => p.GetPositionInMeters()) // Le plus loin possible dans la contrainte
                .ThenByDescending(p => rehaussedPosts.Contains(p) ? 1 : 0)
                .FirstOrDefault();
            
            // When no candidate lies within reach, the rest of the segment stays over the limit.
            if (nextCandidate == null)
            {
                break;
            }
            
            doubles.Add(nextCandidate);
            changed = true;
            lastPos = nextCandidate.GetPositionInMeters();
            
            if (debug)
            {
                Debug.Log($"      → DOUBLÉ : {nextCandidate.GetPositionInMeters():F2}m{(rehaussedPosts.Contains(nextCandidate) ? " (réhaussé)" : "")} (gap {(lastPos - start.GetPositionInMeters()):F2}m depuis ancrage)");
            }
        }
        
        return changed;
    }
    
    /// <summary>
    /// Calcule la distance maximale autorisée pour un segment en fonction de la grille maximale.
    /// Si pas de grille dans le segment, utilise la hauteur 1m.
    /// </summary>
    private float GetMaxDistanceForSegment(poteau start, poteau end, List<poteau> between, List<grille> grilles, bool debug)
    {
        float startPos = start.GetPositionInMeters();
        float endPos = end.GetPositionInMeters();
        
        // Trouver la hauteur max de grille dans ce segment
        int hauteurMax = 1; // Défaut si pas de grille
        foreach (var g in grilles)
        {
            float gStart = (g.indice - 1) / 4.0f;
            // Only grids starting inside the segment count; a grid that starts before it and runs
            // into it is not counted.
            if (gStart >= startPos - PositionTolerance && gStart <= endPos + PositionTolerance)
            {
                // Heights above 3 are clamped to 3, the strictest spacing.
                hauteurMax = Mathf.Max(hauteurMax, Mathf.Min(3, g.taille));
            }
        }
        
        return GetMaxDistance(hauteurMax);
    }
    
    /// <summary>
    /// Retourne la distance max selon la hauteur max des grilles entre deux positions (1=1m, 2=2m, 3=3m).
    /// </summary>
    private float GetMaxDistanceForPositions(float startPos, float endPos, List<grille> grilles, bool debug)
    {
        int hauteurMax = 1;
        foreach (var g in grilles)
        {
            float gStart = (g.indice - 1) / 4.0f;
            if (gStart >= startPos - PositionTolerance && gStart <= endPos + PositionTolerance)
            {
                hauteurMax = Mathf.Max(hauteurMax, Mathf.Min(3, g.taille));
            }
        }
        
        return GetMaxDistance(hauteurMax);
    }
    
    private float GetMaxDistance(int hauteur)
    {
        bool isPlatine = Global.bPlatine;
        
        switch (hauteur)
        {
            // Grids 1m high set no spacing limit.
            case 1: return float.MaxValue; // 1m: infini
            case 2: return isPlatine ? 4f : 6.2f; // 2m: platine 4m / scellement 6.2m
            case 3:
            // Any height not 1 or 2 gets the 3m limits, including 0 or negative values.
            default: return isPlatine ? 2f : 4f; // 3m+: platine 2m / scellement 4m
        }
    }
    
    /// <summary>
    /// Obtient la hauteur max de grille adjacente (devant ou derrière) un poteau
    /// </summary>
    private int GetMaxAdjacentGridHeight(poteau p, List<grille> grilles, bool debug)
    {
        float pPos = p.GetPositionInMeters();
        // Returns 1 when no grid is near, which phase 4 treats as a small grid.
        int maxHeight = 1; // Défaut si pas de grille
        
        foreach (var g in grilles)
        {
            float gStart = (g.indice - 1) / 4.0f;
            // Grille adjacente: début entre 3m avant et 1m après le poteau
            if (gStart >= pPos - 3.0f - PositionTolerance && gStart <= pPos + 1.0f + PositionTolerance)
            {
                // Unlike the segment helpers, heights here are not clamped to 3.
                maxHeight = Mathf.Max(maxHeight, g.taille);
            }
        }
        
        return maxHeight;
    }
    
    /// <summary>
    /// Vérifie si un poteau peut être doublé
    /// </summary>
    private bool CanBeDoubled(poteau p)
    {
        // Posts 1m high or less are never doubled.
        if (p.taille <= 1) return false;
        if (p.iDoublable < 0) return false; // Loi explicite: non doublable
        if (p.bNearAccessoire) return false;
        return true;
    }
    
    /// <summary>
    /// Vérifie si entretoise perpendiculaire est visible sur un poteau d'angle
    /// </summary>
    private bool HasEntretoisePerp(poteau anglePost)
    {
        // Déterminer les hauteurs PB et cadres du côté de l'angle
        int side = (anglePost.iDernierPremier == -1) ? 0 : 1; // 0=gauche (POG), 1=droite (POD)
        int hauteurPB = GetHauteurPBForSide(side);
        int hauteurCadres = (side == 0) ? Global.hauteurCadresDefaut0 : Global.hauteurCadresDefaut1;
        
        // Entretoise visible si: global flag = ON ET côté PB > cadres
        return Global.bEntretoiseVisible && (hauteurPB > hauteurCadres);
    }
    
    /// <summary>
    /// Retourne la hauteur PB pour un côté (0=gauche, 1=droite, 2=central, 3=arche)
    /// </summary>
    private int GetHauteurPBForSide(int side)
    {
        switch (side)
        {
            case 0: return Global.hauteurPareBallonDefaut0;
            case 1: return Global.hauteurPareBallonDefaut1;
            case 2: return Global.hauteurPareBallonDefaut2;
            case 3: return Global.hauteurPareBallonDefaut3;
            default: return 0;
        }
    }
    
    /// <summary>
    /// Applique la symétrie stricte sur les réhausses par rapport au centre géométrique.
    /// Chaque poteau réhaussé côté gauche doit avoir un miroir à droite.
    /// </summary>
    private HashSet<poteau> ApplySymetrieRehausses(
        List<poteau> sortedPosts,
        HashSet<poteau> rehausses,
        HashSet<poteau> eligiblePosts,
        bool debug)
    {
        // With no eligible posts no mirror can ever be found, so the set is returned unchanged.
        if (sortedPosts.Count < 2 || eligiblePosts.Count == 0) return rehausses;
        
        // Centre is the midpoint between the extreme posts, not the goal posts; with posts at 0m
        // and 20m a post raised at 4m is mirrored at 16m.
        float centerPos = (sortedPosts.First().GetPositionInMeters() + sortedPosts.Last().GetPositionInMeters()) / 2f;
        float leftBound = sortedPosts.First().GetPositionInMeters();
        float rightBound = sortedPosts.Last().GetPositionInMeters();
        
        // Phase 1: Swap positions - remplacer les réhaussés à position fausse par des éligibles aux miroirs corrects
        var leftWrong = rehausses
            .Where(p => !p.bBut && !p.bNearButs && p.GetPositionInMeters() < centerPos - PositionTolerance)
            .OrderBy(p => centerPos - p.GetPositionInMeters())
            .ToList();
        var rightWrong = rehausses
            .Where(p => !p.bBut && !p.bNearButs && p.GetPositionInMeters() > centerPos + PositionTolerance)
            .OrderBy(p => p.GetPositionInMeters() - centerPos)
            .ToList();
        
        // Rank-by-rank swapping only makes sense when both sides hold the same number of raised
        // posts; with unequal counts this step is skipped and only the gap-driven mirroring below
        // applies.
        if (leftWrong.Count == rightWrong.Count && leftWrong.Count > 0)
        {
            for (int idx = 0; idx < leftWrong.Count; idx++)
            {
                float leftPos = leftWrong[idx].GetPositionInMeters();
                float mirrorPos = 2f * centerPos - leftPos;
                // Pairs the idx-th closest-to-centre post on the left with the idx-th closest on
                // the right, both lists being sorted by distance to the centre.
                var wrongRight = rightWrong[idx]; // réhaussé droit de même rang
                float wrongRightPos = wrongRight.GetPositionInMeters();
                if (Mathf.Abs(wrongRightPos - mirrorPos) < PositionTolerance) continue; // déjà symétrique
                
                // Trouver un éligible non réhaussé au miroir correct
                var mirrorCandidate = eligiblePosts.FirstOrDefault(ep =>
                    (ep != wrongRight) &&
                    !rehausses.Contains(ep) &&
                    Mathf.Abs(ep.GetPositionInMeters() - mirrorPos) < PositionTolerance);
                // With no free eligible post at the exact mirror (within 0.01m), the misplaced
                // right post stays raised.
                if (mirrorCandidate == null) continue;
                
                // Swap: retirer le mal-placé droit, ajouter l'éligible au miroir
                rehausses.Remove(wrongRight);
                rehausses.Add(mirrorCandidate);
                // Keeps the paired list in step with the set so later ranks compare against the
                // post actually raised now.
                rightWrong[idx] = mirrorCandidate;
                if (debug)
                {
                    Debug.Log($"    → Symétrie swap réhausse: {wrongRightPos:F2}m → {mirrorPos:F2}m (miroir de {leftPos:F2}m, centre={centerPos:F2}m)");
                }
            }
        }
        
        // Phase 2: Ajouter les miroirs manquants seulement là où gap > 6.21m.
        // Iterate until no change.
        bool changed = true;
        // Each pass can add mirrors that have mirrors of their own, so the loop runs until a pass
        // adds nothing; it ends because every addition comes from the finite eligible set and
        // nothing is removed here.
        while (changed)
        {
            changed = false;
            var currentRehausses = rehausses.ToList();
            foreach (var r in currentRehausses)
            {
                if (r.bBut || r.bNearButs) continue;
                float rPos = r.GetPositionInMeters();
                float mirrorPos = 2f * centerPos - rPos;
                // Skips a post that is its own mirror, i.e. one sitting on the midpoint between
                // the first and last post; mirrorPos - rPos is 2 × (centerPos - rPos), so the test
                // is within 0.005m of the centre.
                if (Mathf.Abs(mirrorPos - rPos) < PositionTolerance) continue; // déjà au centre
                
                // Le miroir doit être un poteau éligible existant non réhaussé
                var mirrorCandidate = eligiblePosts.FirstOrDefault(p =>
                    !rehausses.Contains(p) &&
                    Mathf.Abs(p.GetPositionInMeters() - mirrorPos) < PositionTolerance);
                if (mirrorCandidate == null) continue;
                
                // Réhaussés voisins (plus proches en position)
                float mPos = mirrorCandidate.GetPositionInMeters();
                // This is the position of the closest raised post on the left of
                // the mirror candidate, falling back to the first post when there is none.
                float nearestLeft = rehausses.Where(x => x.GetPositionInMeters() < mPos - PositionTolerance)
                    .Select(x => x.GetPositionInMeters())
                    .DefaultIfEmpty(leftBound)
                    .Max();
                // Closest raised post on the right of the mirror candidate, falling back to the
                // last post; together with the previous value it gives the raised-free span the
                // mirror would split.
                float nearestRight = rehausses.Where(x => x.GetPositionInMeters() > mPos + PositionTolerance)
                    .Select(x => x.GetPositionInMeters())
                    .DefaultIfEmpty(rightBound)
                    .Min();
                float gap = nearestRight - nearestLeft;
                
                // Ajouter SEULEMENT si espace > 6.21m
                if (gap <= 6.21f)
                {
                    if (debug)
                    {
                        Debug.Log($"    → Symétrie réhausse ignorée à {mPos}m (miroir de {rPos}m) : gap déjà couvert ({gap:F1}m ≤ {6.2f}m)");
                    }
                    continue;
                }
                
                rehausses.Add(mirrorCandidate);
                changed = true;
                if (debug)
                {
                    Debug.Log($"    → Symétrie réhausse: ajout à {mPos}m (miroir de {rPos}m, centre={centerPos}m, gap={gap:F1}m > {6.2f}m)");
                }
            }
        }
        
        return rehausses;
    }
    
    /// <summary>
    /// Applique la symétrie miroir sur les doublages bord par rapport aux poteaux d'ancrage extrêmes.
    /// Les doublages d'un côté sont retirés de l'autre côté puis remplacés par les miroirs de ceux du côté source.
    /// </summary>
    private HashSet<poteau> ApplySymetrieDoublesExtremes(
        List<poteau> sortedPosts,
        List<poteau> candidatePosts,
        HashSet<poteau> doubles,
        HashSet<poteau> butAnchors,
        bool debug)
    {
        // Mirroring needs a left and a right goal anchor; with fewer than two goal posts nothing
        // changes.
        if (butAnchors == null || butAnchors.Count < 2) return doubles;
        
        // Bornes = positions min et max des ancres
        float leftButPos = butAnchors.Min(p => p.GetPositionInMeters());
        float rightButPos = butAnchors.Max(p => p.GetPositionInMeters());
        
        var bordLeft = candidatePosts
            .Where(p => p.GetPositionInMeters() < leftButPos - PositionTolerance && CanBeDoubled(p))
            .OrderBy(p => p.GetPositionInMeters()).ToList();
        var bordRight = candidatePosts
            .Where(p => p.GetPositionInMeters() > rightButPos + PositionTolerance && CanBeDoubled(p))
            .OrderBy(p => p.GetPositionInMeters()).ToList();
        // Symmetry needs doublable posts beyond both outer goals.
        if (bordLeft.Count == 0 || bordRight.Count == 0) return doubles;
        
        var currentLeftBord = bordLeft.Where(p => doubles.Contains(p))
            .OrderByDescending(p => p.GetPositionInMeters()).ToList();
        var currentRightBord = bordRight.Where(p => doubles.Contains(p))
            .OrderBy(p => p.GetPositionInMeters()).ToList();
        
        List<poteau> sourceBord, targetBord, stale;
        float sourceAnchor, targetAnchor;
        float direction;
        // The left side wins when both have doubles: its doubles are kept and the right side's
        // removed, then rebuilt as mirrors.
        if (currentLeftBord.Count > 0)
        {
            // Doublages à gauche: miroiter vers la droite
            sourceBord = currentLeftBord; targetBord = bordRight; stale = currentRightBord;
            sourceAnchor = leftButPos; targetAnchor = rightButPos; direction = +1f;
        }
        else if (currentRightBord.Count > 0)
        {
            // Seuls des doublages à droite: miroiter vers la gauche
            sourceBord = currentRightBord; targetBord = bordLeft; stale = currentLeftBord;
            sourceAnchor = rightButPos; targetAnchor = leftButPos; direction = -1f;
        }
        else return doubles;
        
        // Retirer wrong-side pour symétriser rigoureusement
        foreach (var rem in stale)
        {
            doubles.Remove(rem);
            if (debug) Debug.Log($"    → Symétrie: retrait {rem.GetPositionInMeters():F2}m (sera remplacé par miroir)");
        }
        
        // Miroir des bord gardés: target = targetAnchor ± |source - sourceAnchor|
        foreach (var source in sourceBord)
        {
            float dist = Mathf.Abs(source.GetPositionInMeters() - sourceAnchor);
            // Mirror target is the same distance from the opposite goal; a double 3m left of the
            // left goal targets 3m right of the right goal.
            float targetPos = targetAnchor + direction * dist;
            // Takes the nearest free post on the target side, however far from the target it is.
            var mirror = targetBord
                .Where(p => !doubles.Contains(p))
                .OrderBy(p => Mathf.Abs(p.GetPositionInMeters() - targetPos))
                .FirstOrDefault();
            if (mirror != null)
            {
                doubles.Add(mirror);
                if (debug) Debug.Log($"    → Symétrie: doublage miroir à {mirror.GetPositionInMeters():F2}m (dist nearBut={dist:F2}m, cible={targetPos:F2}m)");
            }
        }
        
        return doubles;
    }
    
    /// <summary>
    /// Affiche les résultats pour debug
    /// </summary>
    public void DebugPrintResult(List<poteau> doubledPosts, List<poteau> rehaussedPosts, string label = "")
    {
        Debug.Log(string.IsNullOrEmpty(label) ? $"=== Fronton: {doubledPosts.Count} doublés, {rehaussedPosts.Count} réhaussés ===" : $"=== {label}: {doubledPosts.Count} doublés, {rehaussedPosts.Count} réhaussés ===");
        Debug.Log($"  Type de fixation : {(Global.bPlatine ? "Sur platine" : "Scellé béton")}");
        Debug.Log($"  Entretoise visible : {Global.bEntretoiseVisible}");
        Debug.Log("  Poteaux doublés :");
        foreach (var post in doubledPosts)
        {
            Debug.Log($"    - {post.GetPositionInMeters()}m (hauteur: {post.taille}m)");
        }
        Debug.Log("  Poteaux réhaussés :");
        foreach (var post in rehaussedPosts)
        {
            Debug.Log($"    - {post.GetPositionInMeters()}m (hauteur: {post.taille}m)");
        }
    }
    
    public enum Mode
    {
        MinimumDoublages,    // Minimiser nombre de doublages
        MaximumSymetrie      // Maximiser symétrie
    }
}
