// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): bool and string kept XOR-encoded in memory, with an encrypted form for storage.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Each value is held XORed with a random per-instance key and decoded on every read, while
    /// GetEncrypted and FromEncrypted XOR with ObscuredKey's shared stored key, so the encrypted
    /// form can round-trip through storage. Equality, hashing, comparison and ToString all use the
    /// decoded value.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable
    {
        private int cryptoKey;
        private int hiddenValue;

        private ObscuredBool(bool value)
        {
            cryptoKey = ObscuredKey.NextInt();
            hiddenValue = (value ? 1 : 0) ^ cryptoKey;
        }

        private bool Value { get { return (hiddenValue ^ cryptoKey) != 0; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Value; }

        public int GetEncrypted() { return (Value ? 1 : 0) ^ ObscuredKey.StoredInt; }
        public static ObscuredBool FromEncrypted(int encrypted) { return new ObscuredBool((encrypted ^ ObscuredKey.StoredInt) != 0); }

        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredBool o) return Equals(o);
            return obj is bool b && b == Value;
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredBool other) { return Value.CompareTo(other.Value); }
        public int CompareTo(object obj) { return obj is ObscuredBool o ? CompareTo(o) : Value.CompareTo(obj); }
        public override string ToString() { return Value.ToString(); }
    }

    /// <summary>A string held as its characters XORed with a per-instance key; null converts to null.</summary>
    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>, IComparable<ObscuredString>, IComparable
    {
        private char cryptoKey;
        private char[] hiddenChars;

        private ObscuredString(string value)
        {
            // The key is never zero, so every held character differs from the plain one.
            cryptoKey = (char)Random.Shared.Next(1, char.MaxValue);
            hiddenChars = value.ToCharArray();
            for (int i = 0; i < hiddenChars.Length; i++)
                hiddenChars[i] ^= cryptoKey;
        }

        private string Value
        {
            get
            {
                if (hiddenChars == null)
                    return "";
                char[] chars = new char[hiddenChars.Length];
                for (int i = 0; i < chars.Length; i++)
                    chars[i] = (char)(hiddenChars[i] ^ cryptoKey);
                return new string(chars);
            }
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value is null ? null : value.Value; }

        /// <summary>The characters XORed with the storage key; a key below 0x400 keeps surrogate pairs whole.</summary>
        public string GetEncrypted() { return Xor(Value, ObscuredKey.StoredChar); }
        public static ObscuredString FromEncrypted(string encrypted) { return encrypted == null ? null : new ObscuredString(Xor(encrypted, ObscuredKey.StoredChar)); }

        private static string Xor(string text, char key)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
                chars[i] ^= key;
            return new string(chars);
        }

        public static bool operator ==(ObscuredString a, string b) { return (string)a == b; }
        public static bool operator !=(ObscuredString a, string b) { return (string)a != b; }

        public bool Equals(ObscuredString other) { return other is not null && Value == other.Value; }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredString o) return Equals(o);
            return obj is string s && s == Value;
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredString other) { return string.CompareOrdinal(Value, (string)other); }
        public int CompareTo(object obj) { return string.CompareOrdinal(Value, obj is ObscuredString o ? o.Value : obj as string); }
        public override string ToString() { return Value; }
    }
}
