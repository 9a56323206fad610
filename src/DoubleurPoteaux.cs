using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Service de doublage des poteaux.
///
/// Deux algorithmes disponibles :
/// - ComputeDoubledPosts(Mode.MaximumSymetrie) : doublage symétrique (défaut recommandé)
/// - ComputeDoubledPosts(Mode.MinimumDoublages) : nombre minimal de doublements
/// </summary>
public class DoubleurPoteaux
{
    /// <summary>
    /// Positions are compared with ±1cm slack, so that float rounding does not create or hide a
    /// gap.
    /// </summary>
    private const float PositionTolerance = 0.01f;

    public enum Mode
    {
        /// <summary>Minimiser le nombre de poteaux doublés</summary>
        MinimumDoublages,
        /// <summary>Maximiser le doublement, répartition uniforme</summary>
        MaximumSymetrie
    }

    /// <summary>
    /// Calcule les poteaux nécessitant un doublement.
    /// </summary>
    /// <param name="posts">Liste des poteaux du cycle</param>
    /// <param name="poteauxRehausses">Poteaux réhaussés (safety)</param>
    /// <param name="hasFiletToit">True si filet de toit présent</param>
    /// <param name="mode">Mode de doublement (défaut: MaximumSymetrie)</param>
    /// <param name="debug">Afficher les logs de debug</param>
    public List<poteau> ComputeDoubledPosts(List<poteau> posts, List<poteau> poteauxRehausses, bool hasFiletToit, Mode mode = Mode.MaximumSymetrie, bool debug = false)
    {
        // With fewer than two posts there is no span to check. Null entries are filtered out after
        // this count, so they still count toward the two.
        if (posts == null || posts.Count < 2)
        {
            return new List<poteau>();
        }

        // ÉTAPE 1: Trier les poteaux par position d'abord
        var sortedPosts = posts
            .Where(p => p != null)
            .OrderBy(p => p.GetPositionInMeters())
            .ToList();

        if (debug)
        {
            Debug.Log("=== DEBUG: État des poteaux ===");
            for (int i = 0; i < sortedPosts.Count; i++)
            {
                var p = sortedPosts[i];
                Debug.Log($"Poteau {i}: pos={p.GetPositionInMeters()}m, taille={p.taille}, " +
                         $"bPareBallon={p.bPareBallon}, iDoublable={p.iDoublable}, " +
                         $"bNearAccessoire={p.bNearAccessoire}, CanBeDoubled={CanBeDoubled(p)}");
            }
            // Every threshold and distance below reads Global.bPlatine at the time of the call.
            // Results therefore change with the mounting type.
            Debug.Log($"Global.bPlatine={Global.bPlatine}, Global.bEntretoiseVisible={Global.bEntretoiseVisible}, Global.angleType={Global.angleType}");
        }

        // ÉTAPE 0: IDENTIFIER les poteaux réhaussés en premier
        var poteauxRehaussesSafe = new HashSet<poteau>(poteauxRehausses ?? Enumerable.Empty<poteau>());

        // ÉTAPE 1: Traiter les poteaux d'angle/extrémités d'abord (priorité sécurité)
        var doubledPosts = new HashSet<poteau>();

        // Identifier les poteaux aux extrémités (début et fin de la palissade)
        foreach (var p in sortedPosts)
        {
            // Only the first and last posts by position count as ends.
            bool isAtEnd = (p == sortedPosts.First() || p == sortedPosts.Last());

            if (isAtEnd)
            {
                if (ShouldDoubleAnglePost(p))
                {
                    doubledPosts.Add(p);
                    if (debug)
                    {
                        Debug.Log($"  → Poteau angle à {p.GetPositionInMeters()}m, indice {p.indice} - {p.palissadeFronton} : DOUBLÉ (pas d'entretoise)");
                    }
                }
                else if (debug)
                {
                    Debug.Log($"  → Poteau angle à {p.GetPositionInMeters()}m : SIMPLE (entretoise)");
                }
            }
            else if (debug)
            {
                Debug.Log($"  → Poteau intermédiaire à {p.GetPositionInMeters()}m : candidat ÉTAPE 2");
            }
        }

        if (debug)
        {
            Debug.Log($"Après étape 1 (pare-ballon) : {doubledPosts.Count} poteaux doublés");
        }

        // Pré-identifier les poteaux d'angle simples (exclus du remplissage des gaps)
        // L'entretoise gère l'angle au lieu du doublage.
        var excludedPosts = new HashSet<poteau>();
        if (sortedPosts.Count >= 2)
        {
            var firstPost = sortedPosts.First();
            var lastPost = sortedPosts.Last();

            // A simple end post is left to the spacer instead of being doubled. It is excluded
            // here so that gap filling does not add it back.
            if (!doubledPosts.Contains(firstPost) && !ShouldDoubleAnglePost(firstPost))
            {
                excludedPosts.Add(firstPost);
            }

            if (!doubledPosts.Contains(lastPost) && !ShouldDoubleAnglePost(lastPost))
            {
                excludedPosts.Add(lastPost);
            }
        }

        if (debug && excludedPosts.Count > 0)
        {
            Debug.Log($"Poteaux d'angle simples (exclus du seeding) : {excludedPosts.Count}");
        }

        // ÉTAPE 2: Ajouter les poteaux basket et les poteaux volley doublables comme points de départ obligatoires
        foreach (var p in sortedPosts)
        {
            // Basket posts are always seeded, with no check for height or doublability. Volley
            // posts are seeded only when CanBeDoubled allows it.
            if (p.bBasket)
            {
                doubledPosts.Add(p);
            }
            if (p.bVolley && CanBeDoubled(p))
            {
                doubledPosts.Add(p);
            }
        }

        // ÉTAPE 3: Détecter une grille symétriquement centrée. Doit être fait avant
        // FillGapsWithDoubles pour pouvoir appliquer la contrainte symétrique pendant le remplissage des gaps.
        DetectGrilleCentree(sortedPosts, debug);

        // ÉTAPE 4: Remplir les gaps (gestion des grands espacements)
        doubledPosts = FillGapsWithDoubles(sortedPosts, doubledPosts, excludedPosts, mode, debug);

        // ÉTAPE 4b: Symétrie centrale — appliquée après FillGapsWithDoubles, car
        // la première passe peut placer des poteaux non-symétriques nécessaires
        // pour respecter les contraintes de gap.
        if (mode == Mode.MaximumSymetrie)
        {
            doubledPosts = ApplyCentralSymmetry(sortedPosts, doubledPosts, debug);
        }

        // Nettoyage de la détection grille centrée.
        _grilleCentreeLeft = null;
        _grilleCentreeRight = null;

        if (debug)
        {
            Debug.Log($"Après étape 2 (gaps) : {doubledPosts.Count} poteaux doublés");
        }

        // ÉTAPE 5: Traiter les poteaux réhaussés (safety)
        foreach (var p in sortedPosts)
        {
            if (poteauxRehaussesSafe.Contains(p))
            {
                // Raised posts are checked last, so they are added on top of the gap result and
                // are never moved by the symmetry pass.
                if (p.iDoublable != -1 && !doubledPosts.Contains(p) && CanBeDoubled(p) && MeetsDoublageThreshold(p))
                {
                    doubledPosts.Add(p);
                    if (debug)
                    {
                        Debug.Log($"  → Poteau réhaussé à {p.GetPositionInMeters()}m (taille={p.taille}m) : DOUBLÉ (étape 3, {(Global.bPlatine ? "platine ≥2m" : "scellement ≥3m")})");
                    }
                }
            }
        }

        if (debug)
        {
            Debug.Log($"Après étape 3 (réhaussés forcés) : {doubledPosts.Count} poteaux doublés");
        }

        // The output is always sorted by position in metres, whatever order the hash set holds.
        return doubledPosts.OrderBy(p => p.GetPositionInMeters()).ToList();
    }

    /// <summary>
    /// Vérifie si un poteau d'angle/extrémité doit être doublé.
    /// Pour les extrémités : toujours doubler sauf cas exceptionnels (entretoise gère).
    /// </summary>
    private bool ShouldDoubleAnglePost(poteau p)
    {
        // iDoublable == -1 or a nearby accessory blocks doubling, whatever the height.
        if (p.iDoublable == -1 || p.bNearAccessoire)
        {
            return false;
        }

        var isPlatine = Global.bPlatine;

        // Vérifier le seuil de taille
        if (!isPlatine)
        {
            // Scellement : 3m
            return p.taille >= 3;
        }
        else
        {
            // Platine : 2m
            return p.taille >= 2;
        }
    }

    /// <summary>
    /// Vérifie si un poteau peut être doublé.
    /// </summary>
    private bool CanBeDoubled(poteau p)
    {
        // Height 1 posts are never doubled. GetMaxDistance also puts no spacing limit on them.
        if (p.taille <= 1)
        {
            return false;
        }
        
        // Poteaux volley : doublables uniquement si bPoteauVolleyADoubler = true
        if (p.bVolley && !p.bPoteauVolleyADoubler)
        {
            return false;
        }
        
        // Poteaux près d'accessoires : ne jamais doubler
        if (p.bNearAccessoire)
        {
            return false;
        }
        
        // Doubling needs iDoublable to be strictly positive. Zero is refused, not only -1.
        return p.iDoublable > 0;
    }

    /// <summary>
    /// Vérifie si un poteau déjà identifié comme "doublable" respecte bien le seuil de taille.
    /// Scellement : ≥ 3m. Platine : ≥ 2m.
    /// </summary>
    private bool MeetsDoublageThreshold(poteau p)
    {
        // Posts that are not pare-ballon pass without a height check. Only pare-ballon posts need
        // 3m when sealed or 2m on a base plate.
        if (!p.bPareBallon)  // seuil n'applique qu'aux poteaux pare-ballon
        {
            return true;
        }

        var isPlatine = Global.bPlatine;
        if (!isPlatine)
        {
            return p.taille >= 3;
        }
        return p.taille >= 2;
    }

    /// <summary>
    /// Remplit les gaps de doublage en ajoutant progressivement des poteaux
    /// jusqu'à ce que tous les gaps soient ≤ à la distance maximale autorisée.
    /// </summary>
    private HashSet<poteau> FillGapsWithDoubles(List<poteau> sortedPosts, HashSet<poteau> initialDoubled, HashSet<poteau> excludedPosts, Mode mode, bool debug = false)
    {
        var doubled = new HashSet<poteau>(initialDoubled);
        bool anyChanges = true;
        int maxIterations = 100;
        int iteration = 0;

        // The loop repeats because each added double splits segments again. It stops after 100
        // passes even if changes are still being made.
        while (anyChanges && iteration < maxIterations)
        {
            anyChanges = false;
            iteration++;

            // Gérer les extrémités
            var leftmost = sortedPosts.FirstOrDefault(p => p.taille > 1 && CanBeDoubled(p) && !excludedPosts.Contains(p));
            // End candidates are chosen again on every pass. A post already in the set is simply
            // skipped.
            var rightmost = sortedPosts.LastOrDefault(p => p.taille > 1 && CanBeDoubled(p) && !excludedPosts.Contains(p));

            if (leftmost != null && !doubled.Contains(leftmost))
            {
                doubled.Add(leftmost);
                anyChanges = true;
                if (debug)
                {
                    Debug.Log($"  → Ajout extrémité gauche : {leftmost.GetPositionInMeters()}m");
                }
            }

            // When only one post qualifies, leftmost and rightmost are the same post, and it is
            // added only once.
            if (rightmost != null && rightmost != leftmost && !doubled.Contains(rightmost))
            {
                doubled.Add(rightmost);
                anyChanges = true;
                if (debug)
                {
                    Debug.Log($"  → Ajout extrémité droite : {rightmost.GetPositionInMeters()}m");
                }
            }

            // Trier les poteaux doublés
            var sortedDoubled = doubled.OrderBy(p => p.GetPositionInMeters()).ToList();

            // Parcourir les segments entre poteaux doublés consécutifs
            for (int i = 0; i < sortedDoubled.Count - 1; i++)
            {
                var current = sortedDoubled[i];
                var next = sortedDoubled[i + 1];

                // Trouver les poteaux intermédiaires dans ce segment
                var segmentPosts = sortedPosts
                    .Where(p => p.GetPositionInMeters() > current.GetPositionInMeters() + PositionTolerance &&
                               p.GetPositionInMeters() < next.GetPositionInMeters() - PositionTolerance)
                    .OrderBy(p => p.GetPositionInMeters())
                    .ToList();

                if (debug && segmentPosts.Count > 0)
                {
                    Debug.Log($"Segment entre {current.GetPositionInMeters()}m et {next.GetPositionInMeters()}m : {segmentPosts.Count} poteaux intermédiaires");
                }

                // Remplir ce segment
                anyChanges |= FillSegmentGaps(segmentPosts, current, next, doubled, mode, debug);
            }
        }

        return doubled;
    }

    /// <summary>
    /// Remplit les gaps dans un segment entre deux doublés.
    /// </summary>
    private bool FillSegmentGaps(List<poteau> segmentPosts, poteau start, poteau end, HashSet<poteau> doubled, Mode mode, bool debug = false)
    {
        if (segmentPosts.Count == 0)
        {
            return false;
        }

        bool anyChanges = false;

        // Trouver les poteaux doublables pour calculer la distance max
        var doublablePosts = segmentPosts.Where(p => p.taille > 1 && CanBeDoubled(p) && !doubled.Contains(p)).ToList();
        
        if (doublablePosts.Count == 0)
        {
            // Aucun poteau doublable : rien à ajouter dans ce segment
            float gapInSegment = end.GetPositionInMeters() - start.GetPositionInMeters();
            // This value is used only for the debug log. With no doublable post, the gap stays as
            // it is even if it is too long.
            float maxAllowed = Mathf.Min(GetMaxDistance(start.taille), GetMaxDistance(end.taille));
            
            if (debug)
            {
                Debug.Log($"  Segment {start.GetPositionInMeters()}m → {end.GetPositionInMeters()}m : gap={gapInSegment}m, max={maxAllowed}m, aucun poteau doublable entre les deux");
            }
            
            return false;
        }

        // La distance maximale du segment est la plus stricte des poteaux doublables.
        int maxTaille = doublablePosts.Max(p => p.taille);
        float maxDistance = doublablePosts.Min(p => GetMaxDistance(p.taille));

        // Calculer la distance max autorisée pour ce segment
        float segmentLength = end.GetPositionInMeters() - start.GetPositionInMeters();

        // Vérifier si un doublement est vraiment nécessaire (gap > maxDistance)
        if (segmentLength <= maxDistance + PositionTolerance)
        {
            if (debug)
            {
                Debug.Log($"    → Gap {segmentLength:F2}m ≤ {maxDistance}m, segment OK");
            }
            return false;
        }

        if (debug)
        {
            Debug.Log($"  Analyse segment {start.GetPositionInMeters()}m → {end.GetPositionInMeters()}m");
            Debug.Log($"    Poteaux doublables : {doublablePosts.Count}, maxHeight={maxTaille}m, maxDist={maxDistance}m");
        }

        // Algorithme de doublement symétrique : choisir directement depuis doublablePosts
        if (mode == Mode.MaximumSymetrie)
        {
            return FillSegmentSymmetric(doublablePosts, start, end, doubled, maxDistance, debug);
        }
        else
        {
            // Mode simple : vérifier chaque poteau
            float lastDoubledPos = start.GetPositionInMeters();

            var sortedDoublables = doublablePosts.OrderBy(x => x.GetPositionInMeters()).ToList();
            for (int i = 0; i < sortedDoublables.Count; i++)
            {
                var p = sortedDoublables[i];
                float posMeters = p.GetPositionInMeters();
                float nextPos = i + 1 < sortedDoublables.Count ? sortedDoublables[i + 1].GetPositionInMeters() : end.GetPositionInMeters();
                float gapFromLast = posMeters - lastDoubledPos;
                float gapToEnd = end.GetPositionInMeters() - posMeters;
                float maxAllowed = Mathf.Min(GetMaxDistance(p.taille), maxDistance);

                if (debug)
                {
                    Debug.Log($"    Poteau à {posMeters}m (h={p.taille}m): gapFromLast={gapFromLast}m, gapToEnd={gapToEnd}m, max={maxAllowed}m");
                }

                // A post is doubled only when the next candidate (or the segment end) would be too
                // far from the last double: the greedy look-ahead gives the fewest doubles.
                if (nextPos - lastDoubledPos > maxAllowed + PositionTolerance)
                {
                    doubled.Add(p);
                    anyChanges = true;
                    if (debug)
                    {
                        Debug.Log($"      → DOUBLÉ (gap dépasse la limite)");
                    }
                    lastDoubledPos = posMeters;
                }
            }
        }

        return anyChanges;
    }

    /// <summary>
    /// Algorithme de doublage symétrique pour un segment.
    /// Utilise les poteaux EXISTANTS comme points d'espacement.
    /// </summary>
    private bool FillSegmentSymmetric(List<poteau> doublablePosts, poteau start, poteau end, HashSet<poteau> doubled, float maxDistance, bool debug = false)
    {
        bool anyChanges = false;

        float startPos = start.GetPositionInMeters();
        float endPos = end.GetPositionInMeters();
        float segmentLength = endPos - startPos;

        if (doublablePosts.Count == 0)
        {
            return false;
        }

        if (debug)
        {
            Debug.Log($"    === ENTRÉE FillSegmentSymmetric ===");
            Debug.Log($"    startPos={startPos}m, endPos={endPos}m, segmentLength={segmentLength}m");
            Debug.Log($"    maxDistance={maxDistance}m, doublablePosts={doublablePosts.Count}");
        }

        // Fewest extra doubles that split the segment into parts no longer than maxDistance.
        // Example: 10m with maxDistance 4m gives CeilToInt(2.5)-1 = 2 doubles, which leaves three
        // gaps of about 3.33m.
        int minDoublesNeeded = Mathf.Max(0, Mathf.CeilToInt(segmentLength / maxDistance) - 1);

        if (minDoublesNeeded == 0)
        {
            if (debug) Debug.Log($"    → Segment OK sans doublement supplémentaire");
            return false;
        }

        if (debug) Debug.Log($"    minDoublesNeeded={minDoublesNeeded}");

        var sorted = doublablePosts.OrderBy(p => p.GetPositionInMeters()).ToList();

        // Tries at most minDoublesNeeded+4 posts and never more than there are candidates. Every
        // count enumerates every combination, so the cost grows fast as the number of doublable
        // posts rises.
        for (int numToDouble = minDoublesNeeded; numToDouble <= Mathf.Min(sorted.Count, minDoublesNeeded + 4); numToDouble++)
        {
            var combo = FindBestSymmetricCombo(sorted, startPos, endPos, numToDouble, maxDistance, segmentLength);
            if (combo != null)
            {
                if (debug) Debug.Log($"    → Solution symétrique : {numToDouble} poteaux");
                foreach (var p in combo)
                {
                    doubled.Add(p);
                    anyChanges = true;
                    if (debug) Debug.Log($"      → DOUBLÉ (symétrique): {p.GetPositionInMeters()}m");
                }
                return anyChanges;
            }
        }

        // Mode fallback : placement idéal avec poteaux existants
        if (debug) Debug.Log($"    → Aucune combinaison valide, fallback séquentiel");

        var relayPosts = new List<poteau>();
        float lastPos = startPos;
        int limit = 0;

        // The loop cap of sorted.Count+2 stops it from spinning forever when no selection shortens
        // the remaining gap.
        while (endPos - lastPos > maxDistance + PositionTolerance && limit < sorted.Count + 2)
        {
            limit++;

            float remaining = endPos - lastPos;
            // Example: 10m remaining with maxDistance 4m gives CeilToInt(2.5)-1 = 2 steps, so the
            // ideal next position is lastPos + 10/3 ≈ 3.33m.
            int stepsToEnd = Mathf.Max(1, Mathf.CeilToInt(remaining / maxDistance) - 1);
            float idealPos = lastPos + remaining / (stepsToEnd + 1);

            // A post in this zone can be reached from lastPos, and from it the end can still be
            // reached in stepsToEnd further steps.
            float minReachable = lastPos + maxDistance;
            float endReachable = endPos - stepsToEnd * maxDistance;

            poteau bestPost = null;
            float bestDistance = float.MaxValue;
            poteau fallbackPost = null;
            float minValidGap = float.MaxValue;

            foreach (var p in sorted)
            {
                if (relayPosts.Contains(p)) continue;
                float posP = p.GetPositionInMeters();

                if (posP <= lastPos) continue;

                float distToIdeal = Mathf.Abs(posP - idealPos);
                bool isInReachableZone = posP <= minReachable + PositionTolerance && posP >= endReachable - PositionTolerance;

                if (isInReachableZone)
                {
                    if (distToIdeal < bestDistance)
                    {
                        bestDistance = distToIdeal;
                        bestPost = p;
                    }
                }
                else
                {
                    float gapFromLast = posP - lastPos;
                    if (gapFromLast < minValidGap)
                    {
                        minValidGap = gapFromLast;
                        fallbackPost = p;
                    }
                }
            }

            // If no post lies in the reachable zone, the nearest post after lastPos is used, even
            // if its gap is larger than maxDistance.
            var selected = bestPost ?? fallbackPost;
            if (selected == null) break;

            relayPosts.Add(selected);
            doubled.Add(selected);
            anyChanges = true;

            lastPos = selected.GetPositionInMeters();

            if (debug)
            {
                string note = bestPost != null ? "" : " [REPLI-zone morte]";
                Debug.Log($"      → DOUBLÉ (fallback): idéal={idealPos:F2}m → {selected.GetPositionInMeters()}m{note}");
            }
        }

        return anyChanges;
    }

    /// <summary>
    /// Trouve la meilleure combinaison de n poteaux pour un espacement symétrique.
    /// </summary>
    private List<poteau> FindBestSymmetricCombo(List<poteau> sorted, float startPos, float endPos, int n, float maxDistance, float segmentLength)
    {
        List<poteau> bestCombo = null;
        float bestScore = float.MaxValue;

        foreach (var combo in GetCombinations(sorted, n))
        {
            bool valid = true;

            float lastPos = startPos;
            foreach (var p in combo)
            {
                float pos = p.GetPositionInMeters();
                if (pos - lastPos > maxDistance + PositionTolerance)
                {
                    valid = false;
                    break;
                }
                lastPos = pos;
            }

            if (valid && endPos - lastPos > maxDistance + PositionTolerance)
            {
                valid = false;
            }

            if (valid)
            {
                // Contrainte centrale de grille : les deux poteaux centraux doivent
                // être soit tous les deux dans la combinaison, soit tous les deux absents.
                if (_grilleCentreeLeft != null && _grilleCentreeRight != null)
                {
                    bool hasLeft = combo.Contains(_grilleCentreeLeft);
                    bool hasRight = combo.Contains(_grilleCentreeRight);
                    if (hasLeft != hasRight)
                    {
                        // Skips a combo that holds only one of the two central grid posts, so that
                        // both posts are always kept or dropped together.
                        continue;
                    }
                }

                float score = 0f;
                for (int i = 0; i < combo.Count; i++)
                {
                    // Ideal spots divide the segment into n+1 equal parts. Example: start 0,
                    // length 12m, n=2 gives 4m and 8m. The score is the summed distance from these
                    // spots, so a lower score means a more even spread.
                    float idealPos = startPos + (i + 1) * segmentLength / (n + 1);
                    score += Mathf.Abs(combo[i].GetPositionInMeters() - idealPos);
                }

                if (score < bestScore)
                {
                    bestScore = score;
                    bestCombo = new List<poteau>(combo);
                }
            }
        }

        return bestCombo;
    }

    /// <summary>
    /// Génère toutes les combinaisons de k éléments depuis une liste.
    /// </summary>
    private IEnumerable<List<poteau>> GetCombinations(List<poteau> list, int k)
    {
        if (k == 0)
        {
            yield return new List<poteau>();
        }
        else if (list.Count >= k)
        {
            for (int i = 0; i <= list.Count - k; i++)
            {
                // Only elements after i are used, so each combination keeps the input order. The
                // gap checks in FindBestSymmetricCombo depend on this order.
                foreach (var subCombo in GetCombinations(list.GetRange(i + 1, list.Count - i - 1), k - 1))
                {
                    var combo = new List<poteau> { list[i] };
                    combo.AddRange(subCombo);
                    yield return combo;
                }
            }
        }
    }

    // Grille symétriquement centrée : référence stockée pendant le remplissage.
    // Quand renseignée (== non-null), FindBestSymmetricCombo
    // refusera les combinaisons où un seul des deux poteaux centraux est présent.
    private poteau _grilleCentreeLeft = null;
    private poteau _grilleCentreeRight = null;

    /// <summary>
    /// Distance maximale autorisée entre deux poteaux selon la hauteur (tailles 1-3).
    /// </summary>
    private float GetMaxDistance(int hauteur)
    {
        var isPlatine = Global.bPlatine;

        switch (hauteur)
        {
            // Height 1 has no limit. A value of float.MaxValue always passes the gap checks.
            case 1:
                // H1 : poteaux libres sans contrainte de distance
                return float.MaxValue;
            case 2:
                if (!isPlatine)
                {
                    // H2 scellement : 6.20m
                    return 6.20f;
                }
                else
                {
                    // H2 platine : 4m
                    return 4f;
                }
            case 3:
                if (!isPlatine)
                {
                    // H3 scellement : 4m
                    return 4f;
                }
                else
                {
                    // H3 platine : 2m
                    return 2f;
                }
            // Any height other than 1 to 3 falls back to the height 2 limits.
            default:
                // Fallback générique
                if (!isPlatine)
                {
                    return 6.20f;
                }
                else
                {
                    return 4f;
                }
        }
    }

    /// <summary>
    /// Détecte une grille symétriquement centrée qui exige une contrainte de placement
    /// en paires. Deux conditions simultanées :
    /// - Une paire symétrique de poteaux existe autour du centre de la zone (deux poteaux
    ///   au même écart du centre géométrique de chaque côté), sans poteau volley.
    /// - Le centre géométrique lui-même n'est pas un poteau.
    /// On force les combinaisons à inclure ou exclure les deux simultanément.
    /// </summary>
    private void DetectGrilleCentree(List<poteau> sortedPosts, bool debug = false)
    {
        _grilleCentreeLeft = null;
        _grilleCentreeRight = null;

        // At least three posts are needed for a centre pair to exist between the two ends.
        if (sortedPosts.Count < 3)
        {
            return; // besoin de 2 extrémités + au moins 1 intermédiaire
        }

        // Exclure les poteaux volley
        if (sortedPosts.Any(p => p.bVolley))
        {
            return;
        }

        // The centre is the midpoint of the first and last post, not the midpoint of the doubled
        // posts.
        float spanCenter = (sortedPosts[0].GetPositionInMeters() + sortedPosts[sortedPosts.Count - 1].GetPositionInMeters()) / 2f;

        // La grille symétrique exige que le centre soit "vide".
        if (sortedPosts.Any(p => Mathf.Abs(p.GetPositionInMeters() - spanCenter) < PositionTolerance))
        {
            return;
        }

        poteau left = sortedPosts.LastOrDefault(p => p.GetPositionInMeters() < spanCenter - PositionTolerance);
        poteau right = sortedPosts.FirstOrDefault(p => p.GetPositionInMeters() > spanCenter + PositionTolerance);

        if (left == null || right == null)
        {
            return;
        }

        // Distance égale de part et d'autre du centre (tolérance faible).
        float leftDist = spanCenter - left.GetPositionInMeters();
        float rightDist = right.GetPositionInMeters() - spanCenter;
        // The pair is recorded only when both posts sit within 1cm of the same distance from the
        // centre.
        if (Mathf.Abs(leftDist - rightDist) > PositionTolerance)
        {
            return;
        }

        _grilleCentreeLeft = left;
        _grilleCentreeRight = right;

        if (debug)
        {
            Debug.Log($"  Grille centrée détectée : poteaux à {left.GetPositionInMeters()}m et {right.GetPositionInMeters()}m (centre={spanCenter}m)");
        }
    }

    /// <summary>
    /// Applique la symétrie centrale après le remplissage des gaps.
    /// Si un poteau à la position p est doublé, on s'assure qu'un doublé existe
    /// aussi à center + (center - p) — en déplaçant si nécessaire le poteau existant
    /// qui n'est pas à la bonne position symétrique.
    /// Les poteaux doublés "obligatoires" (pare-ballon au seuil, volley, basket) ne
    /// sont jamais déplacés — on s'adapte autour d'eux.
    /// </summary>
    private HashSet<poteau> ApplyCentralSymmetry(List<poteau> sortedPosts, HashSet<poteau> doubled, bool debug = false)
    {
        // This pass needs at least three posts and three doubles. It also requires the same count
        // of doubles on each side of the centre. Otherwise it returns the input unchanged.
        if (sortedPosts.Count < 3 || doubled.Count < 3)
        {
            return doubled;
        }

        float firstPos = sortedPosts[0].GetPositionInMeters();
        float lastPos = sortedPosts[sortedPosts.Count - 1].GetPositionInMeters();
        float center = (firstPos + lastPos) / 2f;

        // Positions doublées non centrales, triées par distance au centre
        var leftDoubled = doubled
            .Where(p => p.GetPositionInMeters() < center - PositionTolerance)
            .OrderBy(p => center - p.GetPositionInMeters())
            .ToList();
        var rightDoubled = doubled
            .Where(p => p.GetPositionInMeters() > center + PositionTolerance)
            .OrderBy(p => p.GetPositionInMeters() - center)
            .ToList();

        if (leftDoubled.Count == 0 || leftDoubled.Count != rightDoubled.Count)
        {
            return doubled;
        }

        // Tenter de rendre chaque position doublée symétrique par rapport au centre :
        // si le poteau à `left` est doublé mais l'existant à center+(center-left) ne l'est pas,
        // on déplace le poteau doublé de droite vers la position miroir.
        var result = new HashSet<poteau>(doubled);

        // Pairs are matched by rank outward from the centre: the nearest on the left with the
        // nearest on the right, and so on.
        for (int pairIdx = 0; pairIdx < leftDoubled.Count; pairIdx++)
        {
            var leftPost = leftDoubled[pairIdx];
            var rightPost = rightDoubled[pairIdx];

            // Ne pas déplacer les poteaux "obligatoires" : sécurité et volley
            if (rightPost.bVolley || rightPost.bBasket || rightPost.bNearAccessoire) continue;
            if (rightPost.bPareBallon && MeetsDoublageThreshold(rightPost)) continue;

            if (leftPost.bVolley || leftPost.bBasket) continue;
            if (leftPost.bPareBallon && MeetsDoublageThreshold(leftPost)) continue;

            float distLeft = center - leftPost.GetPositionInMeters();
            float distRight = rightPost.GetPositionInMeters() - center;

            // A pair whose two sides are within 1cm of each other is already mirrored and is left
            // as it is.
            if (Mathf.Abs(distLeft - distRight) < PositionTolerance) continue; // déjà symétrique

            float targetPos = center + distLeft;
            var candidate = sortedPosts.FirstOrDefault(p => Mathf.Abs(p.GetPositionInMeters() - targetPos) < PositionTolerance
                                                            && CanBeDoubled(p)
                                                            && !p.bNearAccessoire);
            // A mirror post that is missing, is the same post, or is already doubled leaves this
            // pair unchanged.
            if (candidate == null || candidate == rightPost || result.Contains(candidate)) continue;

            // La position cible doit respecter la contrainte de distance maximale.
            // Paire centrale : le doublé précédent est celui du centre, sinon le doublé gauche le plus proche.
            float prevPos = pairIdx > 0 ? rightDoubled[pairIdx - 1].GetPositionInMeters()
                : doubled.Any(p => Mathf.Abs(p.GetPositionInMeters() - center) <= PositionTolerance) ? center : leftPost.GetPositionInMeters();
            float nextPos = pairIdx == rightDoubled.Count - 1 ? lastPos : rightDoubled[pairIdx + 1].GetPositionInMeters();
            float targetPosMeters = candidate.GetPositionInMeters();
            float maxDist = GetMaxDistance(candidate.taille);
            if (targetPosMeters - prevPos > maxDist + PositionTolerance) continue;
            if (nextPos - targetPosMeters > maxDist + PositionTolerance) continue;

            result.Remove(rightPost);
            result.Add(candidate);
            rightDoubled[pairIdx] = candidate;
            if (debug)
            {
                Debug.Log($"  → Symétrie centrale : {rightPost.GetPositionInMeters()}m → {candidate.GetPositionInMeters()}m (miroir de {leftPost.GetPositionInMeters()}m)");
            }
        }

        return result;
    }

    /// <summary>
    /// Calcule les deux solutions de doublage pour comparaison.
    /// Retourne (MinimumDoublages, MaximumSymetrie).
    /// </summary>
    public (List<poteau> minimum, List<poteau> symetrique) ComputeBothSolutions(List<poteau> posts, List<poteau> poteauxRehausses, bool hasFiletToit)
    {
        // Both calls go through ComputeDoubledPosts, which clears and rebuilds the grid fields
        // each time, so neither run affects the other.
        var minimum = ComputeDoubledPosts(posts, poteauxRehausses, hasFiletToit, Mode.MinimumDoublages);
        var symetrique = ComputeDoubledPosts(posts, poteauxRehausses, hasFiletToit, Mode.MaximumSymetrie);
        return (minimum, symetrique);
    }

    /// <summary>
    /// Affiche les résultats de doublage en debug.
    /// </summary>
    public void DebugPrintResult(List<poteau> doubledPosts, string label = "")
    {
        string header = string.IsNullOrEmpty(label)
            ? $"=== Doublages : {doubledPosts.Count} poteaux ==="
            : $"=== {label} : {doubledPosts.Count} poteaux ===";
        Debug.Log(header);

        // Liste des écarts entre poteaux doublés consécutifs
        var gapsList = new List<float>();

        for (int i = 0; i < doubledPosts.Count; i++)
        {
            var p = doubledPosts[i];
            float posM = p.GetPositionInMeters();
            float maxDist = GetMaxDistance(p.taille);
            string posteType = p.bPareBallon ? "pare-ballon" : "normal";

            if (i == 0)
            {
                Debug.Log($"  Poteau à {posM}m (taille={p.taille}, {posteType}, bNearAcc={p.bNearAccessoire}, bVolley={p.bVolley}, bVolleyADoubler={p.bPoteauVolleyADoubler})");
            }
            else
            {
                // Gaps are measured in list order, so the input must already be sorted by position
                // for the values to be meaningful.
                float gap = posM - doubledPosts[i - 1].GetPositionInMeters();
                gapsList.Add(gap);
                Debug.Log($"  Poteau à {posM}m (taille={p.taille}, {posteType}, gap={gap:F2}m, bNearAcc={p.bNearAccessoire}, bVolley={p.bVolley}, bVolleyADoubler={p.bPoteauVolleyADoubler})");
            }
        }

        if (gapsList.Count > 0)
        {
            float avgGap = gapsList.Sum() / gapsList.Count;
            Debug.Log($"  Stats : min={gapsList.Min()}m, max={gapsList.Max()}m, moyenne={avgGap:F2}m");
        }
    }
}
