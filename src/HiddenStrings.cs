// Stand-ins for the string-hiding classes that the code calls (see README, "Hidden strings").
// Each returns its argument unchanged (the int-keyed one returns the number as text): nothing is decoded.
using System.Globalization;

internal static class b { internal static string a(string s) { return s; } }

internal static class bh { internal static string a(string s) { return s; } }

internal static class bi { internal static string a(string s) { return s; } }

internal static class bk { internal static string a(string s) { return s; } }

internal static class bm { internal static string a(string s) { return s; } }

internal static class fg { internal static string a(int key) { return key.ToString(CultureInfo.InvariantCulture); } }

internal static class StringDecoder { internal static string Decode(string s) { return s; } }

internal static class Transformer { internal static string Decode(string s) { return s; } }

internal static class EncodedStrings { internal static string Decode(string s) { return s; } }

internal static class EncodedText { internal static string Decode(string s) { return s; } }

internal static class StringCipher { internal static string Decode(string s) { return s; } }

internal static class StringDecryptor { internal static string Decrypt(string s) { return s; } }
