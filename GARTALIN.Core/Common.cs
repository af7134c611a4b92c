namespace GARTALIN.Core
{
    public static class Common
    {

        public const int SAMPLE_RATE = 48000;
        public const int FP_FRATIONAL_BITS = 21;
        public const int FP_INTEGER_BITS = 2;
        public const int USB_VENDOR_ID = 0x2485;
        public const int USB_MZ_ID = 0x5165;

        public static int ConvertFloatToFixedPointDword(float value)
        {
            // Scale 2097152 is 2^21, matching FP_FRATIONAL_BITS. For example, 0.5 becomes 1048576.
            return (int)Math.Round(value * 2097152.0f);
        }

        public static float ConvertFixedPointToFloat(int value)
        {
            return value / 2097152.0f;
        }

        /// <summary>
        /// Reassembles an IEEE float from two 16-bit halves in little-endian byte order, with lsb
        /// holding bytes 0-1.
        /// </summary>
        public static float ConvertDwordFloatToFloat(short msb, short lsb)
        {
            byte[] bytes = new byte[4];
            bytes[0] = (byte)((lsb) & 0xFF);      // # Get low 8 bits of low value (Least Significant Bit ⇾ LSB)
            bytes[1] = (byte)((lsb >> 8) & 0xFF);  // # Get high 8 bits of low value (Least Significant Bit ⇾ LSB)
            bytes[2] = (byte)((msb) & 0xFF);      // # Get low 8 bits of high value (Most Significant Bit ⇾ MSB)
            bytes[3] = (byte)((msb >> 8) & 0xFF);  // # Get high 8 bits of high value (Most Significant Bit ⇾ MSB
            
            return BitConverter.ToSingle(bytes, 0);
        }

        /// <summary>
        /// The inverse of ConvertDwordFloatToFloat: output[0] is the high half and output[1] the
        /// low half.
        /// </summary>
        public static short[] ConvertFloatToDwordFloat(float input)
        {
            short[] output = new short[2] { 0, 0 };

            var bytes = BitConverter.GetBytes(input);
            output[0] = (short)(bytes[2] + (bytes[3] << 8));
            output[1] = (short)(bytes[0] + (bytes[1] << 8));
            return output;
        }

        public static readonly Version MZ140DX_MINIMUM_FIRMWARE_VERSION = new Version(0, 13);
    }
}
