using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FenceSystem
{
    /// <summary>
    /// Chooses the fence posts that carry the ball-stop net (raised posts) of one fence line.
    /// It runs in the rebuild frame, before the posts' Start, so it reads only the fields set
    /// right after Instantiate (indice, palissadeFronton, iDernierPremier, bVolley, bBasket,
    /// bNearAccessoire), the Global defaults and the panel heights of the owning palissade; it
    /// never reads taille, paliFrontonObjet or recupTaillePareBallon.
    /// - Rule 1: junction posts are always raised when isPoteauAngleWithPB would hold.
    /// - Rule 2: when the net is higher than the frames, no gap between raised posts (line ends
    ///   and basket posts included) exceeds 6.2 m; each gap takes the eligible post nearest its
    ///   middle.
    /// - Rule 3 (MaximumSymetrie): mirror about the centre of the line; the volley post is an
    ///   anchor.
    /// - Rule 4: posts beside panels taller than the default frame are raised when the net is off
    ///   or at least that tall, so switchPareBallon(true) brings them to the panel height.
    /// Basket posts are never returned (the caller adds them); the result is a new sorted list.
    /// </summary>
    public class RehausseurPoteaux
    {
        public enum Mode
        {
            MinimumDoublages,    // Spacing only
            MaximumSymetrie      // Spacing, then mirror symmetry about the centre
        }

        // Same tolerance and limit as DoubleurPoteauxFronton (gap > 6.2 m + 1 cm, i.e. 6.21 m).
        private const float PositionTolerance = 0.01f;
        private const float MaxGap = 6.2f + PositionTolerance;

        public List<poteau> ComputeRaisedPosts(List<poteau> poteaux, Mode mode)
        {
            // Destroyed posts compare equal to null; posts never placed keep the prefab indice -1.
            var posts = (poteaux ?? new List<poteau>())
                .Where(p => p != null && Indice(p) > 0)
                .Distinct()
                .OrderBy(Pos).ThenBy(p => p.indice)
                .ToList();
            var raised = new HashSet<poteau>();
            if (posts.Count == 0) return new List<poteau>();

            int len = TabBaseLength(posts);
            var cadres = posts.ToDictionary(p => p, Cadre);
            var junctions = new HashSet<poteau>(posts.Where(p => IsJunctionWithPB(p, len)));

            // Rule 1.
            raised.UnionWith(junctions);

            // Rule 4 [L]: a personalised taller panel beside the post.
            foreach (var p in posts) {
                if (junctions.Contains(p) || p.bBasket || p.bNearAccessoire) continue;
                int pb = PB(p.palissadeFronton);
                if (cadres[p] > DefaultFrame(p.palissadeFronton) && (pb == 0 || pb >= cadres[p])) raised.Add(p);
            }

            // Rule 2 eligibility: interior, no accessory or basket, net higher than the frames.
            var eligible = posts
                .Where(p => p.iDernierPremier == 0 && !junctions.Contains(p) && !p.bNearAccessoire && !p.bBasket &&
                            PB(p.palissadeFronton) > cadres[p])
                .ToList();
            if (eligible.Count == 0) return Sorted(raised);

            // Basket posts carry the net attachments and are raised by the caller: gap anchors.
            var anchors = posts.Where(p => p.bBasket && PB(Basket(p)?.palissadeFronton ?? p.palissadeFronton) > 0).ToList();
            float left = Pos(posts[0]), right = Pos(posts[posts.Count - 1]), centre = (left + right) / 2f;

            // Rule 3: the centre volley post anchors the symmetry.
            if (mode == Mode.MaximumSymetrie) raised.UnionWith(eligible.Where(p => p.bVolley));

            // Rule 2: fill every gap wider than 6.2 m, one post per gap and per pass.
            var spaced = new HashSet<poteau>();
            bool changed = true;
            while (changed) {
                changed = false;
                var stops = Stops(raised, anchors, left, right);
                for (int i = 0; i < stops.Count - 1; i++) {
                    float a = stops[i], b = stops[i + 1];
                    if (b - a <= MaxGap) continue;
                    float mid = (a + b) / 2f;
                    var best = eligible
                        .Where(p => !raised.Contains(p) && Pos(p) > a + PositionTolerance && Pos(p) < b - PositionTolerance)
                        .OrderBy(p => Mathf.Abs(Pos(p) - mid))
                        .ThenBy(p => Mathf.Abs(Pos(p) - centre))    // ties: towards the centre, keeps symmetry
                        .ThenBy(Pos)
                        .FirstOrDefault();
                    if (best == null) continue;    // no eligible post: the gap stays
                    raised.Add(best);
                    spaced.Add(best);
                    changed = true;
                }
            }

            if (mode == Mode.MaximumSymetrie) {
                poteau MirrorOf(poteau p) => eligible.FirstOrDefault(e =>
                    !raised.Contains(e) && Mathf.Abs(Pos(e) - (2f * centre - Pos(p))) < PositionTolerance);

                // Phase 1 (as ApplySymetrieRehausses): pair the spacing posts by rank from the centre
                // and move a misplaced one onto the mirror of its partner, unless that widens a gap
                // beyond the limit.
                var leftSide = spaced.Where(p => Pos(p) < centre - PositionTolerance).OrderBy(p => centre - Pos(p)).ToList();
                var rightSide = spaced.Where(p => Pos(p) > centre + PositionTolerance).OrderBy(p => Pos(p) - centre).ToList();
                if (leftSide.Count == rightSide.Count) {
                    for (int i = 0; i < leftSide.Count; i++) {
                        if (Mathf.Abs((centre - Pos(leftSide[i])) - (Pos(rightSide[i]) - centre)) < PositionTolerance) continue;
                        if (TrySwap(raised, anchors, left, right, rightSide[i], MirrorOf(leftSide[i]))) continue;
                        TrySwap(raised, anchors, left, right, leftSide[i], MirrorOf(rightSide[i]));
                    }
                }

                // Phase 2: the mirror of every raised post, if eligible, is raised too (adding never
                // widens a gap, and the mirror of a mirror is the original, so one pass suffices).
                foreach (var r in raised.ToList()) {
                    var m = MirrorOf(r);
                    if (m != null) raised.Add(m);
                }
            }

            return Sorted(raised);
        }

        private static float Pos(poteau p) => (Indice(p) - 1) / 4.0f;

        // A lateral basket post keeps poteau.indice at -1: its cell and line are on its poteaBasket.
        private static poteaBasket Basket(poteau p) => p.bBasket ? p.GetComponent<poteaBasket>() : null;

        private static int Indice(poteau p) => Basket(p)?.indice ?? p.indice;

        private static List<poteau> Sorted(HashSet<poteau> set) => set.OrderBy(Pos).ThenBy(p => p.indice).ToList();

        private static List<float> Stops(HashSet<poteau> raised, List<poteau> anchors, float left, float right) =>
            raised.Concat(anchors).Select(Pos).Append(left).Append(right).Distinct().OrderBy(x => x).ToList();

        /// <summary>Total length by which gaps exceed the limit (0 when the spacing rule holds).</summary>
        private static float Excess(HashSet<poteau> raised, List<poteau> anchors, float left, float right)
        {
            var s = Stops(raised, anchors, left, right);
            float excess = 0f;
            for (int i = 0; i < s.Count - 1; i++) excess += Mathf.Max(0f, s[i + 1] - s[i] - MaxGap);
            return excess;
        }

        /// <summary>Replaces a raised post by another one, kept only if the spacing gets no worse.</summary>
        private static bool TrySwap(HashSet<poteau> raised, List<poteau> anchors, float left, float right,
            poteau remove, poteau add)
        {
            if (add == null) return false;
            float before = Excess(raised, anchors, left, right);
            raised.Remove(remove);
            raised.Add(add);
            if (Excess(raised, anchors, left, right) <= before + PositionTolerance) return true;
            raised.Remove(add);
            raised.Add(remove);
            return false;
        }

        private static int PB(int line)
        {
            switch (line) {
                case 1: return Global.hauteurPareBallonDefaut1;
                case 2: return Global.hauteurPareBallonDefaut2;
                case 3: return Global.hauteurPareBallonDefaut3;
                default: return Global.hauteurPareBallonDefaut0;
            }
        }

        private static int DefaultFrame(int line)
        {
            switch (line) {
                case 1: return Global.hauteurCadresDefaut1;
                case 2: return Global.hauteurCadresDefaut2;
                case 3: return Global.hauteurCadresDefaut3;
                default: return Global.hauteurCadresDefaut0;
            }
        }

        private static palissade Owner(poteau p) =>
            p.transform.parent != null ? p.transform.parent.GetComponent<palissade>() : null;

        /// <summary>Highest neighbouring level-1 panel; the line default when no palissade owns the post.</summary>
        private static int Cadre(poteau p)
        {
            var pal = Owner(p);
            if (pal == null) return DefaultFrame(p.palissadeFronton);
            return Mathf.Max(pal.getHauteurPrecNextGrille(Indice(p), -1), pal.getHauteurPrecNextGrille(Indice(p), 1));
        }

        /// <summary>
        /// tabBase.Length of the owning palissade. Without one: the last post sits at Length - 1 with
        /// square corners, at Length - 5 behind a corner panel.
        /// </summary>
        private static int TabBaseLength(List<poteau> posts)
        {
            var pal = posts.Select(Owner).FirstOrDefault(x => x != null && x.tabBase != null);
            if (pal != null) return pal.tabBase.Length;
            int last = posts.Max(p => p.indice);
            return Global.angleType > 0 ? last + 5 : last + 1;
        }

        /// <summary>Same result as poteau.isPoteauAngleWithPB, without paliFrontonObjet.</summary>
        private static bool IsJunctionWithPB(poteau p, int len)
        {
            int line = p.palissadeFronton, own = PB(line);
            if (line == 2 || line == 3) {
                if (p.iDernierPremier == 0) return false;
                int fence = Global.angleType > 0 && !Global.bAnglesDansPalissade ? 0
                    : p.iDernierPremier == -1 ? Global.hauteurPareBallonDefaut0 : Global.hauteurPareBallonDefaut1;
                return Mathf.Max(own, fence) > 0;
            }
            if (line != 1) own = Global.hauteurPareBallonDefaut0;    // default branch = upper fence
            if (p.iDernierPremier == -1) return Mathf.Max(own, Global.hauteurPareBallonDefaut2) > 0;
            if (p.iDernierPremier == 1) return Mathf.Max(own, Global.hauteurPareBallonDefaut3) > 0;
            if ((line == 0 || line == 1) && Global.angleType > 0 && (p.indice == 5 || p.indice == len - 5)) {
                int wall = p.indice == 5 ? Global.hauteurPareBallonDefaut2 : Global.hauteurPareBallonDefaut3;
                return (Global.bAnglesDansPalissade ? own : Mathf.Max(own, wall)) > 0;
            }
            return false;
        }
    }
}
