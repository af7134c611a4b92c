/*
 * Immutable 32-bit value stored as two 16-bit halves, with integer-style comparison, bitwise,
 * arithmetic and shift operators and IConvertible conversions. Operators that produce a DWORD
 * (unary + aside) build the result through the int constructor, which splits it back into halves,
 * so results wrap to 32 bits. Comparison, division, modulus, right shifts and all conversions read
 * the unsigned Value, while equality, hashing and the other arithmetic use the signed bit pattern.
 * Both views hold the same bits, so they differ only in ordering and in which ranges Convert
 * accepts.
 */
namespace GARTALIN.Core
{
    [Serializable]
    public readonly struct DWORD : 
        IEquatable<DWORD>, IComparable<DWORD>, IConvertible
    {
        /// <summary>
        /// _s0 holds bits 0–15 and _s1 holds bits 16–31; SignedValue joins them.
        /// </summary>
        private readonly ushort _s0;
        private readonly ushort _s1;

        /// <summary>
        /// All bits set: Value is 4294967295 and SignedValue is -1.
        /// </summary>
        public static readonly DWORD MaxValue = new((ushort)65535, (ushort)65535);
        public static readonly DWORD MinValue = new((short)0, (short)0);

        // Neutral elements for addition and multiplication
        public static DWORD One => new(1);
        public static int Radix => 2;
        public static DWORD Zero => MinValue;
        public static DWORD AdditiveIdentity => MinValue;
        public static DWORD MultiplicativeIdentity => new(1);

        /// <summary>
        /// Takes the high half first: new DWORD((ushort)0x1234, (ushort)0x5678) gives 0x12345678.
        /// </summary>
        public DWORD(ushort s1, ushort s0)
        {
            _s0 = s0;
            _s1 = s1;
        }

        /// <summary>
        /// Keeps each short's bit pattern, so (short)-1 and (short)0 give 0xFFFF0000.
        /// </summary>
        public DWORD(short s1, short s0)
        {
            _s0 = (ushort)s0;
            _s1 = (ushort)s1;
        }

        /// <summary>
        /// Splits an int into halves; new DWORD(-1) sets both halves to 0xFFFF, equal to MaxValue.
        /// </summary>
        public DWORD(int value)
        {
            _s0 = (ushort)(value & 0x0FFFF);
            _s1 = (ushort)((value >> 16) & 0x0FFFF);
        }


        /// <summary>
        /// _s0 widens without sign extension, so the OR fills only the low 16 bits; bit 31 then
        /// reads as the sign, so MaxValue gives -1.
        /// </summary>
        public int SignedValue => (_s1 << 16) | _s0;
        public uint Value => (uint)SignedValue;

        public override string ToString()
        {
            // Uppercase hex with no prefix or padding, e.g. 255 gives "FF".
            return Value.ToString("X");
        }

        public override int GetHashCode()
        {
            // Equal values share the same bits, so they hash alike, matching Equals.
            return SignedValue;
        }

        public override bool Equals(object? obj)
        {
            if (obj is DWORD other)
                return Equals(other);
            return false;
        }

        public int CompareTo(DWORD other)
        {
            // Orders as unsigned, so MaxValue sorts above One even though its SignedValue is -1.
            return Value.CompareTo(other.Value);
        }

        public static int Compare(DWORD x, DWORD y)
        {
            return x.CompareTo(y);
        }

        public static bool operator ==(DWORD x, DWORD y)
        {
            return x.Equals(y);
        }

        public static bool operator !=(DWORD x, DWORD y)
        {
            return !x.Equals(y);
        }

        public static bool operator <(DWORD x, DWORD y)
        {
            return x.CompareTo(y) < 0;
        }

        public static bool operator >(DWORD x, DWORD y)
        {
            return x.CompareTo(y) > 0;
        }

        public static bool operator <=(DWORD x, DWORD y)
        {
            return x.CompareTo(y) <= 0;
        }

        public static bool operator >=(DWORD x, DWORD y)
        {
            return x.CompareTo(y) >= 0;
        }

        // -------
        // Binary
        // -------

        public static DWORD operator &(DWORD left, DWORD right)
        {
            return new(left.SignedValue & right.SignedValue);
        }

        public static DWORD operator |(DWORD left, DWORD right)
        {
            return new(left.SignedValue | right.SignedValue);
        }

        public static DWORD operator ^(DWORD left, DWORD right)
        {
            return new(left.SignedValue ^ right.SignedValue);
        }

        public static DWORD operator ~(DWORD value)
        {
            return new(~value.SignedValue);
        }

        // ----------
        // Arithmetic
        // ----------

        public static DWORD operator %(DWORD left, DWORD right)
        {
            // Uses unsigned operands, so 0xFFFFFFFF % 10 is 5; a zero right side throws
            // DivideByZeroException.
            return new((int)(left.Value % right.Value));
        }



        public static DWORD operator +(DWORD left, DWORD right)
        {
            // In the default unchecked context a sum past int.MaxValue wraps: 0x7FFFFFFF + 1 gives
            // 0x80000000, which Value reads as 2147483648.
            return new(left.SignedValue + right.SignedValue);
        }

        public static DWORD operator --(DWORD value)
        {
            return new(value.SignedValue - 1);
        }

        public static DWORD operator ++(DWORD value)
        {
            return new(value.SignedValue + 1);
        }

        public static DWORD operator /(DWORD left, DWORD right)
        {
            // Unsigned division: 0xFFFFFFFF / 2 gives 0x7FFFFFFF, not the 0 that signed -1 / 2
            // gives; a zero divisor throws DivideByZeroException.
            return new((int)(left.Value / right.Value));
        }

        public static DWORD operator *(DWORD left, DWORD right)
        {
            // The low 32 bits of a product are the same for signed and unsigned operands, so the
            // signed multiply gives the right bits either way.
            return new(left.SignedValue * right.SignedValue);
        }

        public static DWORD operator -(DWORD left, DWORD right)
        {
            return new(left.SignedValue - right.SignedValue);
        }

        public static DWORD operator -(DWORD value)
        {
            // Two's-complement negation, so -One gives MaxValue.
            return new(-value.SignedValue);
        }

        public static DWORD operator +(DWORD value)
        {
            return value;
        }

        // ------
        // Shifts
        // ------

        // Shifts the value left.
        public static DWORD operator <<(DWORD value, int shiftAmount)
        {
            return new(value.SignedValue << shiftAmount);
        }

        // Shifts the value right.
        public static DWORD operator >>(DWORD value, int shiftAmount)
        {
            // Shifts the unsigned Value, so zeros fill from the left and this matches >>>:
            // 0x80000000 >> 4 gives 0x08000000. C# masks the count to five bits, so a shift of 32
            // leaves the value unchanged.
            return new((int)(value.Value >> shiftAmount));
        }

        // Shifts the value right (unsigned shift).
        public static DWORD operator >>>(DWORD value, int shiftAmount)
        {
            return new((int)(value.Value >>> shiftAmount));
        }

        public bool Equals(DWORD other)
        {
            // Compares bit patterns, so it agrees with CompareTo returning 0 only for identical
            // bits.
            return SignedValue.Equals(other.SignedValue);
        }

        // Returns the type code of the underlying value.
        public TypeCode GetTypeCode()
        {
            // Reported as UInt32 because every conversion goes through the unsigned Value.
            return TypeCode.UInt32;
        }

        // Converts the value to bool type.
        public bool ToBoolean(IFormatProvider? provider)
        {
            // True for any nonzero value.
            return Convert.ToBoolean(Value);
        }

        // Converts the value to sbyte type.
        public sbyte ToSByte(IFormatProvider? provider)
        {
            return Convert.ToSByte(Value);
        }

        // Converts the value to byte type.
        public byte ToByte(IFormatProvider? provider)
        {
            return Convert.ToByte(Value);
        }

        // Converts the value to short type.
        public short ToInt16(IFormatProvider? provider)
        {
            // Convert throws OverflowException when Value exceeds short.MaxValue, so 0xFFFF
            // (65535) fails even though that pattern reads as -1 in a short.
            return Convert.ToInt16(Value);
        }

        // Converts the value to ushort type.
        public ushort ToUInt16(IFormatProvider? provider)
        {
            return Convert.ToUInt16(Value);
        }

        // Converts the value to int type.
        public int ToInt32(IFormatProvider? provider)
        {
            // Throws OverflowException above int.MaxValue, so MaxValue can't convert even though
            // its SignedValue is -1; SignedValue gives the raw reinterpretation.
            return Convert.ToInt32(Value);
        }

        // Converts the value to uint type.
        public uint ToUInt32(IFormatProvider? provider)
        {
            return Convert.ToUInt32(Value);
        }

        // Converts the value to long type.
        public long ToInt64(IFormatProvider? provider)
        {
            return Convert.ToInt64(Value);
        }

        // Converts the value to ulong type.
        public ulong ToUInt64(IFormatProvider? provider)
        {
            return Convert.ToUInt64(Value);
        }

        // Converts the value to char type.
        public char ToChar(IFormatProvider? provider)
        {
            // Convert throws OverflowException when Value exceeds 0xFFFF.
            return Convert.ToChar(Value);
        }

        // Converts the value to float type.
        public float ToSingle(IFormatProvider? provider)
        {
            return Convert.ToSingle(Value);
        }

        // Converts the value to double type.
        public double ToDouble(IFormatProvider? provider)
        {
            return Convert.ToDouble(Value);
        }

        // Converts the value to decimal type.
        public decimal ToDecimal(IFormatProvider? provider)
        {
            return Convert.ToDecimal(Value);
        }

        // Converts the value to DateTime type but it is unsupported for DWORD.
        public DateTime ToDateTime(IFormatProvider? provider)
        {
            throw new InvalidCastException();
        }

        // Converts the value to given type. The param passed in represents the type to convert to.
        public object ToType(Type conversionType, IFormatProvider? provider)
        {
            // Boxes the unsigned Value, so the target type's range checks apply as in the ToXxx
            // methods.
            return Convert.ChangeType(Value, conversionType, provider);
        }

        public string ToString(IFormatProvider? provider)
        {
            // Gives decimal text, unlike the hexadecimal ToString(), so 255 gives "255"; the
            // provider is not passed on.
            return Convert.ToString(Value)!;
        }

        public int GetByteCount()
        {
            return 4;
        }

        /// <summary>
        /// Fixed width whatever the value: even Zero reports 32.
        /// </summary>
        public int GetShortestBitLength()
        {
            return 32;
        }
    }
}
