// Stand-in for Anti-Cheat Toolkit (CodeStage.AntiCheat.ObscuredTypes): numbers kept XOR-encoded in memory, with an encrypted form for storage.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    internal static class ObscuredKey
    {
        public static int NextInt() { return Random.Shared.Next(1, int.MaxValue); }
        public static long NextLong() { return Random.Shared.NextInt64(1, long.MaxValue); }

        // The encrypted form handed out for storage uses one fixed key per width, so a value written
        // by one run reads back in the next.
        public const int StoredInt = 0x2B6E4F1D;
        public const long StoredLong = 0x5C3A91E7248D0B63;
        public const char StoredChar = (char)0x5A;
    }

    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
    {
        private int cryptoKey;
        private int hiddenValue;

        private ObscuredInt(int value)
        {
            cryptoKey = ObscuredKey.NextInt();
            hiddenValue = value ^ cryptoKey;
        }

        /// <summary>
        /// Reading only undoes the XOR, here and in the other three types; unlike the toolkit, no
        /// decoy copy of the value is kept, so no change made to memory is ever reported as
        /// cheating.
        /// </summary>
        private int Value { get { return hiddenValue ^ cryptoKey; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }

        public int GetEncrypted() { return Value ^ ObscuredKey.StoredInt; }
        public static ObscuredInt FromEncrypted(int encrypted) { return new ObscuredInt(encrypted ^ ObscuredKey.StoredInt); }

        public bool Equals(ObscuredInt other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredInt o) return Equals(o);
            return obj is int v && Value.Equals(v);
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredInt other) { return Value.CompareTo(other.Value); }
        public int CompareTo(int other) { return Value.CompareTo(other); }
        public int CompareTo(object obj)
        {
            if (obj is ObscuredInt o) return CompareTo(o);
            return Value.CompareTo(obj);
        }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable<long>, IComparable, IFormattable
    {
        private long cryptoKey;
        private long hiddenValue;

        private ObscuredLong(long value)
        {
            cryptoKey = ObscuredKey.NextLong();
            hiddenValue = value ^ cryptoKey;
        }

        private long Value { get { return hiddenValue ^ cryptoKey; } }

        public static implicit operator ObscuredLong(long value) { return new ObscuredLong(value); }
        public static implicit operator long(ObscuredLong value) { return value.Value; }

        public long GetEncrypted() { return Value ^ ObscuredKey.StoredLong; }
        public static ObscuredLong FromEncrypted(long encrypted) { return new ObscuredLong(encrypted ^ ObscuredKey.StoredLong); }

        public bool Equals(ObscuredLong other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredLong o) return Equals(o);
            return obj is long v && Value.Equals(v);
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredLong other) { return Value.CompareTo(other.Value); }
        public int CompareTo(long other) { return Value.CompareTo(other); }
        public int CompareTo(object obj)
        {
            if (obj is ObscuredLong o) return CompareTo(o);
            return Value.CompareTo(obj);
        }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
    {
        private int cryptoKey;
        private int hiddenValue;

        private ObscuredFloat(float value)
        {
            cryptoKey = ObscuredKey.NextInt();
            hiddenValue = BitConverter.SingleToInt32Bits(value) ^ cryptoKey;
        }

        private float Value { get { return BitConverter.Int32BitsToSingle(hiddenValue ^ cryptoKey); } }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Value; }

        public int GetEncrypted() { return BitConverter.SingleToInt32Bits(Value) ^ ObscuredKey.StoredInt; }
        public static ObscuredFloat FromEncrypted(int encrypted) { return new ObscuredFloat(BitConverter.Int32BitsToSingle(encrypted ^ ObscuredKey.StoredInt)); }

        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredFloat o) return Equals(o);
            return obj is float v && Value.Equals(v);
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredFloat other) { return Value.CompareTo(other.Value); }
        public int CompareTo(float other) { return Value.CompareTo(other); }
        public int CompareTo(object obj)
        {
            if (obj is ObscuredFloat o) return CompareTo(o);
            return Value.CompareTo(obj);
        }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }

    [Serializable]
    public struct ObscuredDouble : IEquatable<ObscuredDouble>, IComparable<ObscuredDouble>, IComparable<double>, IComparable, IFormattable
    {
        private long cryptoKey;
        private long hiddenValue;

        private ObscuredDouble(double value)
        {
            cryptoKey = ObscuredKey.NextLong();
            hiddenValue = BitConverter.DoubleToInt64Bits(value) ^ cryptoKey;
        }

        private double Value { get { return BitConverter.Int64BitsToDouble(hiddenValue ^ cryptoKey); } }

        public static implicit operator ObscuredDouble(double value) { return new ObscuredDouble(value); }
        public static implicit operator double(ObscuredDouble value) { return value.Value; }

        public long GetEncrypted() { return BitConverter.DoubleToInt64Bits(Value) ^ ObscuredKey.StoredLong; }
        public static ObscuredDouble FromEncrypted(long encrypted) { return new ObscuredDouble(BitConverter.Int64BitsToDouble(encrypted ^ ObscuredKey.StoredLong)); }

        public bool Equals(ObscuredDouble other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj)
        {
            if (obj is ObscuredDouble o) return Equals(o);
            return obj is double v && Value.Equals(v);
        }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public int CompareTo(ObscuredDouble other) { return Value.CompareTo(other.Value); }
        public int CompareTo(double other) { return Value.CompareTo(other); }
        public int CompareTo(object obj)
        {
            if (obj is ObscuredDouble o) return CompareTo(o);
            return Value.CompareTo(obj);
        }
        public override string ToString() { return Value.ToString(); }
        public string ToString(string format) { return Value.ToString(format); }
        public string ToString(IFormatProvider provider) { return Value.ToString(provider); }
        public string ToString(string format, IFormatProvider provider) { return Value.ToString(format, provider); }
    }
}
