/*
 * Builds a line of cells from PathStart to PathEnd for the field planner and then widens it by
 * Radius. GetChecker copies the inspector settings onto a new CheckerField3D: the non-diagonal
 * move chance, the overpaint mode and the direction helpers. It then applies the radius, on all
 * three axes when YRadius is set or on X and Z only otherwise. Awake rebuilds the three default
 * axis directions when the list is missing or has fewer than three entries.
 */
using BELRORASpace.Generating.Checker;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace BELRORASpace.Generating.Planning.GeneratingLogics
{
    public class SG_LineGenerate : ShapeGeneratorBase
    {
        public override string TitleName() { return "Line"; }

        public Vector3 PathStart = new Vector3(0, 1, 0);
        public Vector3 PathEnd = new Vector3(10, 0, 0);

        [Space(4), Range(0f, 1f)]
        public float NonDiagonal = 0.45f;

        /// <summary>
        /// Default helpers along right, up and forward, matching the list that Awake restores.
        /// </summary>
        public List<CheckerField3D.LineFindHelper> Directions = new List<CheckerField3D.LineFindHelper>() { new CheckerField3D.LineFindHelper(Vector3.right), new CheckerField3D.LineFindHelper(Vector3.up), new CheckerField3D.LineFindHelper(Vector3.forward) };

        [Space(4), PGG_SingleLineTwoProperties("Type", 60, 42, 10, 0, 0)]
        public int Radius = 1;
        [HideInInspector]
        public CheckerField3D.LineFindHelper.ERadiusType Type = CheckerField3D.LineFindHelper.ERadiusType.Value;
        [PGG_SingleLineTwoProperties("YRadius", 110, 72, 10, 0, 0)]
        public bool ClearOverpaint = true;
        [HideInInspector]
        public bool YRadius = false;

        /// <summary>
        /// Super rare hapens but behaviour reseting not always works
        /// <para> This patch is stronger for generating configuration reset </para>
        /// </summary>
        public void Awake() { if (Directions == null || Directions.Count < 3) { Directions = new List<CheckerField3D.LineFindHelper>() { new CheckerField3D.LineFindHelper(Vector3.right), new CheckerField3D.LineFindHelper(Vector3.up), new CheckerField3D.LineFindHelper(Vector3.forward) }; } }

        public override CheckerField3D GetChecker(FieldPlanner planner)
        {
            var line = new CheckerField3D(PathStart, PathEnd);
            line.PathChar = Vector3Int.zero;
            line.NonDiagonalMoveChance = NonDiagonal;
            line.ClearOrStackOverpaint = ClearOverpaint;

            // A null list leaves the checker's own DirectionsList as it was created.
            if(Directions != null) 
                line.DirectionsList = Directions;

            // With YRadius the radius vector is (Radius, Radius, Radius); otherwise its Y is zero,
            // so for example Radius 2 gives (2, 0, 2) and the line only thickens horizontally.
            if (YRadius) 
                return line.ApplyRadius(Type, new Vector3Int(Radius, Radius, Radius), true);
            else
                return line.ApplyRadius(Type, new Vector3Int(Radius, 0, Radius), false);
        }
    }
}
