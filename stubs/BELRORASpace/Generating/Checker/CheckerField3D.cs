// Stand-in for the package's CheckerField3D: a set of grid cells around an origin, with lines, paths and radius growth.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BELRORASpace.Generating.Checker
{
    public class CheckerField3D : IEnumerable<Vector3Int>
    {
        readonly List<Vector3Int> cells = new List<Vector3Int>();
        readonly HashSet<Vector3Int> taken = new HashSet<Vector3Int>();
        readonly bool isPath;
        readonly Vector3 pathStart;
        readonly Vector3 pathEnd;

        public Vector3Int PathChar;
        public float NonDiagonalMoveChance;
        public bool ClearOrStackOverpaint = true;
        public List<LineFindHelper> DirectionsList = new List<LineFindHelper>
        {
            new LineFindHelper(new Vector3(1f, 0f, 0f)),
            new LineFindHelper(new Vector3(0f, 1f, 0f)),
            new LineFindHelper(new Vector3(0f, 0f, 1f))
        };

        public CheckerField3D()
        {
        }

        public CheckerField3D(Vector3 origin)
        {
            Center = Round(origin);
        }

        public CheckerField3D(Vector3Int origin)
        {
            Center = origin;
        }

        public CheckerField3D(Vector3 start, Vector3 end)
        {
            isPath = true;
            pathStart = start;
            pathEnd = end;
            Center = Round(start);
            DrawPath();
        }

        public Vector3Int Center { get; private set; }

        public int Count => cells.Count;

        public bool AddAt(int x, int y, int z)
        {
            Vector3Int cell = new Vector3Int(x, y, z);
            if (!taken.Add(cell))
            {
                return false;
            }
            cells.Add(cell);
            return true;
        }

        public void Add(CheckerField3D other)
        {
            foreach (Vector3Int cell in other.cells)
            {
                AddAt(cell.x, cell.y, cell.z);
            }
        }

        public void AddLine(Vector3Int from, Vector3Int to)
        {
            foreach (Vector3Int cell in Line(from, to))
            {
                AddAt(cell.x, cell.y, cell.z);
            }
        }

        public List<Vector3Int> GetCoordsWithoutCenter() => cells.FindAll(cell => cell != Center);

        public CheckerField3D ApplyRadius(LineFindHelper.ERadiusType type, Vector3Int radius, bool yRadius)
        {
            if (isPath)
            {
                if (ClearOrStackOverpaint)
                {
                    cells.Clear();
                    taken.Clear();
                }
                DrawPath();
            }
            CheckerField3D result = new CheckerField3D(Center);
            Vector3Int reach = new Vector3Int(radius.x, yRadius ? radius.y : 0, radius.z);
            foreach (Vector3Int cell in cells)
            {
                result.Grow(cell, reach, type);
            }
            return result;
        }

        public static CheckerField3D BoolArray(bool[,,] flags, int width, int height, int depth)
        {
            CheckerField3D field = new CheckerField3D();
            for (int x = 0; x < Math.Min(width, flags.GetLength(0)); x++)
            {
                for (int y = 0; y < Math.Min(height, flags.GetLength(1)); y++)
                {
                    for (int z = 0; z < Math.Min(depth, flags.GetLength(2)); z++)
                    {
                        if (flags[x, y, z])
                        {
                            field.AddAt(x, y, z);
                        }
                    }
                }
            }
            return field;
        }

        public IEnumerator<Vector3Int> GetEnumerator() => cells.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        void Grow(Vector3Int cell, Vector3Int reach, LineFindHelper.ERadiusType type)
        {
            for (int x = -reach.x; x <= reach.x; x++)
            {
                for (int y = -reach.y; y <= reach.y; y++)
                {
                    for (int z = -reach.z; z <= reach.z; z++)
                    {
                        if (type == LineFindHelper.ERadiusType.Field && Share(x, reach.x) + Share(y, reach.y) + Share(z, reach.z) > 1f)
                        {
                            continue;
                        }
                        AddAt(cell.x + x, cell.y + y, cell.z + z);
                    }
                }
            }
        }

        static float Share(int offset, int reach) => reach == 0 ? 0f : (float)(offset * offset) / (reach * reach);

        void DrawPath()
        {
            Vector3Int current = Round(pathStart) + PathChar;
            Vector3Int target = Round(pathEnd) + PathChar;
            bool[] allowed = new bool[3];
            foreach (LineFindHelper helper in DirectionsList)
            {
                allowed[0] |= helper.Direction.x != 0f;
                allowed[1] |= helper.Direction.y != 0f;
                allowed[2] |= helper.Direction.z != 0f;
            }
            AddAt(current.x, current.y, current.z);
            while (current != target)
            {
                int[] left = { target.x - current.x, target.y - current.y, target.z - current.z };
                bool anyAllowed = false;
                for (int a = 0; a < 3; a++)
                {
                    anyAllowed |= allowed[a] && left[a] != 0;
                }
                int[] step = new int[3];
                bool single = UnityEngine.Random.Range(0f, 1f) < NonDiagonalMoveChance;
                int longest = -1;
                for (int a = 0; a < 3; a++)
                {
                    if (left[a] == 0 || (anyAllowed && !allowed[a]))
                    {
                        continue;
                    }
                    step[a] = Math.Sign(left[a]);
                    if (longest < 0 || Math.Abs(left[a]) > Math.Abs(left[longest]))
                    {
                        longest = a;
                    }
                }
                if (single)
                {
                    for (int a = 0; a < 3; a++)
                    {
                        step[a] = a == longest ? step[a] : 0;
                    }
                }
                current = current + new Vector3Int(step[0], step[1], step[2]);
                AddAt(current.x, current.y, current.z);
            }
        }

        static IEnumerable<Vector3Int> Line(Vector3Int from, Vector3Int to)
        {
            Vector3Int delta = to - from;
            int steps = Math.Max(Math.Abs(delta.x), Math.Max(Math.Abs(delta.y), Math.Abs(delta.z)));
            for (int i = 0; i <= steps; i++)
            {
                float t = steps == 0 ? 0f : (float)i / steps;
                yield return from + Round(new Vector3(delta.x * t, delta.y * t, delta.z * t));
            }
        }

        static Vector3Int Round(Vector3 v) => new Vector3Int((int)Math.Round(v.x), (int)Math.Round(v.y), (int)Math.Round(v.z));

        [Serializable]
        public class LineFindHelper
        {
            public enum ERadiusType
            {
                Value,
                Field
            }

            public Vector3 Direction;
            public Vector3Int Start;
            public Vector3Int End;
            public int Thickness = 1;
            public int YThickness = 1;

            public LineFindHelper(Vector3 direction)
            {
                Direction = direction;
            }

            public LineFindHelper(Vector3Int start, Vector3Int end)
            {
                Start = start;
                End = end;
                Direction = end - start;
            }

            public CheckerField3D ApplyRadius(ERadiusType type, CheckerField3D onto)
            {
                CheckerField3D result = new CheckerField3D(onto.Center);
                result.Add(onto);
                Vector3Int reach = new Vector3Int(Math.Max(0, Thickness - 1), Math.Max(0, YThickness - 1), Math.Max(0, Thickness - 1));
                foreach (Vector3Int cell in Line(Start, End))
                {
                    result.Grow(cell, reach, type);
                }
                return result;
            }
        }
    }
}
