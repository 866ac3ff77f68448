using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Shapes;
using Static_Variables;
using UnityEngine;
using Utilities;

public static class LocsUtility {

    public static HashSet<string> untranslated = new HashSet<string>();

    public static Dictionary<string, string> hashConversions = new Dictionary<string, string>();
    public static HashSet<string> loggedFormatErrors = new HashSet<string>();

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] GetHash(string inputString) {
        return MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(inputString));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool EditorUpdateHashString(string inputString, ref string hashString, UnityEngine.Object obj) {
        string newHash = hashString;
        newHash = GetHashString(inputString);

        if (newHash != hashString) {
            hashString = newHash;

#if UNITY_EDITOR
            if (obj != null) {
                UnityEditor.EditorUtility.SetDirty(obj);
            }
#endif
            return true;
        }

        return false;
    }

    public static CultureInfo CurrentCulture {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
            return CultureInfo.DefaultThreadCurrentCulture != null ? CultureInfo.DefaultThreadCurrentCulture : CultureInfo.CurrentCulture;
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string LookupHashString(string inputString) {
        byte[] array = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(inputString));
        StringBuilder stringBuilder = Fields.sb;
        stringBuilder.Clear();
        for (int i = 0; i < array.Length; i++) {
            stringBuilder.Append(array[i].ToString("X2"));
        }
        return stringBuilder.ToString();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetHashString(string inputString) {
        byte[] array = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(inputString));
        StringBuilder sb = Fields.sb;
        sb.Clear();
        for (int i = 0; i < array.Length; i++) {
            sb.Append(array[i].ToString("X2"));
        }

        string outputHash = sb.ToString();
        if (!hashConversions.ContainsKey(outputHash)) {
            hashConversions.Add(outputHash, inputString);
        }

        return outputHash;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string TranslateStringFromHash(string hash, UnityEngine.Object context) {
        return TranslateStringFromHash(hash, null, context);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string TranslateStringFromHash(string hash, string original=null, UnityEngine.Object context=null) {
        string text;
        if (WordlistLookup.TryGetCurrentString(hash, context, out text)) {
            return Regex.Unescape(text);
        }

        if (hash == null) {
            return string.Empty;
        }

        if (LocsUtility.hashConversions.TryGetValue(hash, out text)) {
            return text;
        }

        string text2;
        if (original == null && WordlistManager.instance.autoWriteNew) {
            string contextName = context != null ? context.name : "null";
            StringBuilder stringBuilder = Fields.sb;
            stringBuilder.Clear();
            stringBuilder.Append(hash);
            stringBuilder.Append("@");
            stringBuilder.Append(contextName);

            if (Fields.instance.untranslatedLogs.TryAdd(stringBuilder.ToString())) {
                Debug.LogException(new Exception("Could not find hash " + hash + "@" + contextName));
            }

            return WordlistManager.instance.debugUntranslated;
        } else {
            // Use the translation in the resource area if we have one
            if (original != null && Fields.instance != null) {
                if (!Fields.instance.resourceAreaTranslations.TryGetValue(hash, out text2)) {
                    // Didn't find it in our string list
                    if (Fields.instance.untranslatedLogs.TryAdd(hash)) {
                        untranslated.Add($"{hash} @ {context}");
                    }
                    // Return the default resource area translation
                    return original;
                }

                if (text2 != null) {
                    return text2;
                }

                // It was found by the hash key, but was a null value - use the default original in this case
                return original;
            }
        }

        return "UNHASHED_STRING";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string TranslateString(string toTranslate, UnityEngine.Object context=null) {
        if (toTranslate == null) {
            return string.Empty;
        }

        if (WordlistManager.instance == null) {
            return toTranslate;
        }

        string hash = LookupHashString(toTranslate);
        return TranslateStringFromHash(hash, toTranslate, context);
    }
}
