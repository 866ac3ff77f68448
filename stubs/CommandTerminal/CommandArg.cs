// Stand-in for CommandTerminal.CommandArg: one argument typed after a command, read as text, number, flag or vector.
using System.Globalization;
using UnityEngine;

namespace CommandTerminal
{
    public class CommandArg
    {
        public CommandArg(string value)
        {
            String = value ?? "";
        }

        public string String { get; }

        public bool IsInt => int.TryParse(String, NumberStyles.Integer, CultureInfo.InvariantCulture, out _);

        public int Int
        {
            get
            {
                if (int.TryParse(String, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
                {
                    return result;
                }
                return Fail<int>("an integer");
            }
        }

        public float Float
        {
            get
            {
                if (float.TryParse(String, NumberStyles.Float, CultureInfo.InvariantCulture, out float result))
                {
                    return result;
                }
                return Fail<float>("a number");
            }
        }

        public bool Bool
        {
            get
            {
                if (bool.TryParse(String, out bool result))
                {
                    return result;
                }
                if (int.TryParse(String, NumberStyles.Integer, CultureInfo.InvariantCulture, out int number))
                {
                    return number != 0;
                }
                return Fail<bool>("true or false");
            }
        }

        public Vector3 Vector3
        {
            get
            {
                string[] parts = String.Split(new[] { ',', ' ' }, System.StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 3
                    && float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                    && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)
                    && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
                {
                    return new Vector3(x, y, z);
                }
                return Fail<Vector3>("three numbers x,y,z");
            }
        }

        public override string ToString() => String;

        T Fail<T>(string expected)
        {
            Terminal.LogError($"Argument \"{String}\" is not {expected}");
            return default;
        }
    }
}
