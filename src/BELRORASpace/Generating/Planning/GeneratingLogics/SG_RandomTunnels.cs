/*
 * Builds a field of branching, thick tunnels. GetChecker draws a random branch length, branch
 * count and thickness, then makes one tunnel with GetTunnel. It keeps calling GetTunnel with the
 * growing result as alignTo until the cell count reaches 30% of the planner's field volume, a call
 * adds nothing, or a round limit runs out. GetTunnel lays a square-section run along a direction
 * from the static FindDifferentDirections. Partway along the run it joins the run by a line to a
 * cell of the existing shape, and it may start further back-and-forth runs until touchPoints
 * branches exist. The static touchPoints carries the branch target from GetChecker into GetTunnel
 * and is shared by every instance.
 */
using BELRORASpace.Generating.Checker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using static BELRORASpace.Generating.HelperMethods;

namespace BELRORASpace.Generating.Planning.GeneratingLogics
{
    public class SG_RandomTunnels : ShapeGeneratorBase
    {
        public override string TitleName() { return "Random tunnel shape"; }

        public MinMax BranchLength = new MinMax(1, 4);
        public MinMax TargetBranches = new MinMax(1, 3);
        public MinMax BranchThickness = new MinMax(1,5);
        [Range(1, 25)]
        public int SeparationFactor = 1;
        public bool AvoidOverlaps = true;

        /// <summary>
        /// Static, so GetChecker writes it and GetTunnel reads it as the cap on branches;
        /// concurrent generators would share it.
        /// </summary>
        private static int touchPoints = 1;

        public override CheckerField3D GetChecker(FieldPlanner planner)
        {
            // Length and thickness are drawn once per GetChecker call and reused for every extra
            // tunnel.
            int size = BranchLength.GetRandomValue();
            touchPoints = TargetBranches.GetRandomValue();
            int separation = SeparationFactor;
            int thickness = BranchThickness.GetRandomValue();

            int totalSize = planner._FieldDimensions.x * planner._FieldDimensions.y * planner._FieldDimensions.z;

            // For example, a 10×1×10 field gives 100 cells and a target of 30. A 5×1×5 field gives
            // 25 cells and a target of 8, so only the first tunnel is made.
            int maxSize = Mathf.RoundToInt(totalSize * 0.3f);

            CheckerField3D tunnels = GetTunnel(null, null, size, thickness, separation, AvoidOverlaps, true);
            if (maxSize > 10)
            {
                int currAll = tunnels.Count;
                int limit = 9999;
                // Growth ends when the count reaches the target, when a call adds no cells, or
                // once limit drops below zero after about ten thousand rounds.
                while (currAll < maxSize)
                {
                    if (limit < 0) break;

                    tunnels = GetTunnel(tunnels, null, size, thickness, separation, AvoidOverlaps, true);

                    int newAll = tunnels.Count;
                    // An unchanged count means the new tunnel only hit existing cells, so further
                    // rounds would not grow the shape.
                    if(newAll == currAll)
                    {
                        break;
                    }
                    else
                        currAll = newAll;
                    limit--;
                }
            }

            return tunnels;
        }

        /// <summary>
        /// alignTo is used as the working field itself, so cells are added straight into the
        /// caller's field. full gathers occupied cells for the collision test. The result is a new
        /// field holding a line from produce's center to its first coordinate, plus every produce
        /// cell.
        /// </summary>
        public static CheckerField3D GetTunnel(CheckerField3D alignTo, CheckerField3D full, int size, int thickness, int separation = 3, bool avoid = true, bool snap = false)
        {
            Vector3Int field_Dimensions = Vector3Int.one;
            List<Vector3Int> sizeDirectrions;
            if (full == null) full = new CheckerField3D(Vector3Int.zero);

            CheckerField3D produce = alignTo;
            if (produce == null) produce = new CheckerField3D(Vector3.zero);

            // FindDifferentDirections is static, so it is reset and configured before each tunnel:
            // avoid mode ItoY and the snap flag.
            FindDifferentDirections.Reset();
            FindDifferentDirections.AvoidOpossite = FindDifferentDirections.Avoid_Directions.ItoY;
            FindDifferentDirections.SnapPath = snap; // Snap to dimensions

            // Besides x or z, dir may carry a y component whose size becomes the number of
            // vertical steps.
            Vector3Int dir = FindDifferentDirections.NextDirectionV3(field_Dimensions, new Vector3Int(1, 0, 0), false);
            int wrongTries = 0;
            if (thickness < 1) thickness = 1;
            List<Vector3Int> pickFrom = null;

            int endYMove = 0;
            sizeDirectrions = new List<Vector3Int>();

            // When extending an existing shape, its coordinates (without the center) become the
            // candidates for branch targets.
            if (produce.Count() > 0)
            {
                pickFrom = new List<Vector3Int>(produce.GetCoordsWithoutCenter());
            }

            // Vertical centering at the end
            // Counts -dir.y steps down
            if (dir.x != 0 && dir.y < 0)
                for (int i = 0; i < -dir.y; i++) { sizeDirectrions.Add(FindDifferentDirections.VertVector); endYMove--; }
            else if (dir.x != 0 && dir.y > 0)
                for (int i = 0; i < dir.y; i++) { sizeDirectrions.Add(FindDifferentDirections.VertVector); endYMove++; }

            // Horizontal centering at the end
            int mid = size / 2;
            // mid steps go against dir and the rest go along it; for example, size 4 gives two
            // steps back and then two steps forward.
            for (int i = 0; i < mid; i++) sizeDirectrions.Add(new Vector3Int(-dir.x, 0, -dir.z));
            for (int i = mid; i < size; i++) sizeDirectrions.Add(dir);

            int currx = 0;
            int currz = 0;

            int branches = 0;

            // Pre-moves the cursor one cell along dir for each planned step. For example, dir
            // (1,0,0) and size 4 give currx 4, and the drawing loop then visits x 3, 2, 3, 4.
            for (int s = 0; s < sizeDirectrions.Count; s++)
            {
                if (dir.x > 0) currx++;
                else
                if (dir.x < 0) currx--;
                else
                if (dir.z > 0) currz++;
                else
                if (dir.z < 0) currz--;
            }

            // Branch targets keyed by height level, each list holding up to ten random cells of
            // the existing shape; with avoid, repeated picks are dropped.
            Dictionary<int, List<Vector3Int>> currBranchesForNextHeightAvoiding = new Dictionary<int, List<Vector3Int>>();

            if (pickFrom != null)
            {
                for (int h = 0; h < Mathf.Abs(endYMove) + 1; h++)
                {
                    List<Vector3Int> list = new List<Vector3Int>();
                    for (int i = 0; i < 10; i++)
                    {
                        Vector3Int getCenterFrom = pickFrom[UnityEngine.Random.Range(0, pickFrom.Count)];
                        if (avoid)
                        {
                            if (list.Contains(getCenterFrom) == false)
                                list.Add(getCenterFrom);
                        }
                        else
                            list.Add(getCenterFrom);
                    }

                    // Keys are shifted so a downward tunnel uses endYMove..0; for example,
                    // endYMove -2 gives keys -2, -1 and 0, while upward tunnels use 0..endYMove.
                    currBranchesForNextHeightAvoiding.Add(h - (endYMove < 0 ? Mathf.Abs(endYMove) : 0), list);
                }
            }

            // Counts cell writes and loop steps; past 9999 each nested loop breaks out.
            int checks = 0;
            bool seekAgain = true;
            while (seekAgain)
            {
                // Each planned entry moves the cursor by the sign of its x, or else its z,
                // component.
                for (int s = 0; s < sizeDirectrions.Count; s++)
                {
                    bool alive = true;

                    if (sizeDirectrions[s].x > 0) currx++;
                    else
                    if (sizeDirectrions[s].x < 0) currx--;
                    else
                    if (sizeDirectrions[s].z > 0) currz++;
                    else
                    if (sizeDirectrions[s].z < 0) currz--;

                    // Levels run from endYMove up to 0 when going down, or from 0 up to endYMove
                    // when going up, so each step lays a column across them.
                    for (int h = endYMove < 0 ? endYMove : 0; h < (endYMove > 0 ? endYMove + 1 : 1); h++)
                    {
                        // The square around the cursor has side 2 × thickness − 1: thickness 3
                        // covers -2..2 on x and z, and thickness 1 covers a single cell.
                        for (int x = (thickness > 1 ? -thickness + 1 : 0); x < (thickness < 2 ? 1 : thickness); x++)
                        {
                            for (int z = (thickness > 1 ? -thickness + 1 : 0); z < (thickness < 2 ? 1 : thickness); z++)
                            {
                                // alive ends up as the result of the last full.AddAt in the
                                // square, and that value decides whether the step counts as a
                                // wrong try.
                                alive = full.AddAt(x + currx, h, z + currz);
                                // The first tunnel into an empty field takes the whole square;
                                // later tunnels with a vertical dir skip cells off the x = 0
                                // column.
                                if (produce.Count() < 1)
                                    produce.AddAt(x + currx, h, z + currz);
                                else
                                {
                                    if (dir.y != 0 && Mathf.Abs(x) > 0) continue;
                                    produce.AddAt(x + currx, h, z + currz);
                                }

                                if (checks > 9999) break;
                                checks++;
                            }
                        }

                        if (checks > 9999) break;
                        checks++;
                    }

                    if (checks > 9999) break;
                    checks++;

                    // More than 2000 wrong tries stops seeking at once.
                    if (alive == false)
                    {
                        wrongTries += 1; if (wrongTries > 2000) { seekAgain = false; break; }
                    }

                    // A branch is made only for horizontal runs, at step index Count − (mid + 1);
                    // for example, Count 4 and mid 2 give step 1.
                    if (dir.y == 0 && (sizeDirectrions.Count - (mid + 1) == s))
                    {
                        bool foundh = false;

                        for (int h = endYMove < 0 ? endYMove : 0; h < (endYMove > 0 ? endYMove + 1 : 1); h++)
                        {
                            // With a vertical offset, only the first level that yields a branch is
                            // used.
                            if (endYMove != 0) if (foundh) break;

                            List<Vector3Int> list;
                            if (currBranchesForNextHeightAvoiding.TryGetValue(h, out list))
                            {
                                if (list.Count > 0)
                                {
                                    // The first candidate is taken and removed, so each target
                                    // cell joins at most once.
                                    Vector3Int pickRand = list[0];
                                    list.RemoveAt(0);

                                    CheckerField3D.LineFindHelper line = new CheckerField3D.LineFindHelper(new Vector3Int(currx, h, currz), pickRand);
                                    line.YThickness = thickness;
                                    line.Thickness = thickness;

                                    // chk starts with produce and full, and ApplyRadius in Field
                                    // mode then builds on it. The result is added to produce and,
                                    // with avoid, to full.
                                    CheckerField3D chk = new CheckerField3D();
                                    chk.Add(produce);
                                    chk.Add(full);
                                    chk = line.ApplyRadius(CheckerField3D.LineFindHelper.ERadiusType.Field, chk);
                                    produce.Add(chk);
                                    if (avoid) full.Add(chk);

                                    // After joining on a sloped tunnel, dir and the plan are
                                    // cleared, which ends this tunnel's walk.
                                    if (endYMove != 0)
                                    {
                                        foundh = true;
                                        dir = Vector3Int.zero;
                                        endYMove = 0;
                                        sizeDirectrions = new List<Vector3Int>();
                                    }

                                    branches++;

                                    // More runs start only while fewer than touchPoints branches
                                    // exist and fewer than 10 wrong tries have happened.
                                    if (branches < touchPoints)
                                    {
                                        if (endYMove == 0 && wrongTries < 10)
                                        {
                                            // If we want to move as a wiggling tunnel
                                            if (FindDifferentDirections.AvoidOpossite == FindDifferentDirections.Avoid_Directions.Y_OR_ZX_OR_XZ || FindDifferentDirections.AvoidOpossite == FindDifferentDirections.Avoid_Directions.ItoY)
                                                dir = FindDifferentDirections.NextDirectionV3(field_Dimensions, new Vector3Int(1, 0, 0), false);

                                            sizeDirectrions = new List<Vector3Int>();
                                            // Reseeds the global Unity random from a draw plus the
                                            // branch count, so any later UnityEngine.Random use
                                            // follows this seed.
                                            UnityEngine.Random.InitState(UnityEngine.Random.Range(0, 999) + branches);

                                            {
                                                // Counts -dir.y steps down
                                                if (dir.x != 0 && dir.y < 0)
                                                    for (int i = 0; i < -dir.y; i++) sizeDirectrions.Add(FindDifferentDirections.VertVector);
                                                else
                                                    if (dir.x != 0 && dir.y > 0)
                                                    for (int i = 0; i < dir.y; i++) sizeDirectrions.Add(FindDifferentDirections.VertVector);
                                            }

                                            // The new plan goes size steps forward, mid back, size
                                            // forward and mid back, with mid in 1..9. For example,
                                            // size 3 and mid 2 give a net advance of 2 cells along
                                            // dir.
                                            mid = UnityEngine.Random.Range(1, 10);
                                            for (int i = 0; i < size; i++) sizeDirectrions.Add(dir);
                                            for (int i = 0; i < mid; i++) sizeDirectrions.Add(-dir);
                                            for (int i = 0; i < size; i++) sizeDirectrions.Add(dir);
                                            for (int i = 0; i < mid; i++) sizeDirectrions.Add(-dir);

                                            // The cursor is reset and pre-moved by the plan length
                                            // along dir, as for the first run.
                                            currx = 0;
                                            currz = 0;
                                            for (int sd = 0; sd < sizeDirectrions.Count; sd++)
                                            {
                                                if (dir.x > 0) currx++;
                                                else
                                                if (dir.x < 0) currx--;
                                                else
                                                if (dir.z > 0) currz++;
                                                else
                                                if (dir.z < 0) currz--;
                                            }
                                            // Leaves the height loop; the step loop then carries
                                            // on over the new plan.
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    // Stop making branches
                                    branches++;

                                    // When a level has no targets left, the tunnel ends: dir is
                                    // zeroed and the plan shrinks to a single +x entry.
                                    endYMove = 0;
                                    dir = Vector3Int.zero;
                                    sizeDirectrions.Clear();
                                    sizeDirectrions.Add(new Vector3Int(1, 0, 0));
                                    break;
                                }
                            }
                            else
                            {
                                // A level without a candidate list, such as every level of a first
                                // tunnel, stops the branch search.
                                break;
                            }
                        }

                        // A zeroed dir means the tunnel was ended above, so the step loop stops.
                        if(dir == Vector3Int.zero) break;
                        if (checks > 9999) break;
                    }
                }

                // Past 300 wrong tries the outer loop ends and the whole tunnel is retried below.
                if (wrongTries > 300) seekAgain = false;
                if (sizeDirectrions.Count > 0) break;
            }

            if (wrongTries > 300)
            {
                // The retry reuses alignTo and full, with snap left at its default of false.
                produce = GetTunnel(alignTo, full, size, thickness, separation, avoid);
            }

            // produce must hold at least one cell here; its first coordinate anchors the line
            // drawn from its center.
            Vector3Int start = produce.GetCoordsWithoutCenter()[0];

            CheckerField3D lines = new CheckerField3D();
            lines.AddLine(produce.Center, start);
            lines.Add(produce);

            return lines;
        }
    }
}
