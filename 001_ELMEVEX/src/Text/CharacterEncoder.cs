/*
 * Converts bytes to and from Base64-style text over any 64-character alphabet given as a string,
 * walking the data with pointers in groups of 3 bytes to 4 characters. The last group is handled
 * apart from the loop. Encoding pads it with '=' or trims those characters, and decoding works out
 * how many bytes it holds from the text length or the trailing '='.
 */
namespace ELMEVEX.Text
{
    public class CharacterEncoder
    {
        private const char PaddingChar = '=';
        public static string Encode(byte[] data, string characterSet)
        {
            // The public overload never pads.
            return Encode(data, characterSet, false);
        }
        internal static string Encode(byte[] data, string characterSet, bool paddingEnabled)
        {
            int length;
            if (data == null || (length = data.Length) == 0)
                return string.Empty;

            unsafe
            {
                fixed (byte* ptrData = data)
                fixed (char* ptrChars = characterSet)
                {
                    byte* ptr = ptrData;

                    // dataReserv is how many bytes the last group lacks: 4 bytes give 4 % 3 = 1,
                    // so 2 are missing, while 5 bytes leave 1 missing.
                    int dataReserv = length % 3;
                    if (dataReserv > 0) dataReserv = 3 - dataReserv;

                    // The group count is rounded up: 4 bytes give (4 - 1) / 3 + 1 = 2 groups and 8
                    // characters.
                    int count = (length - 1) / 3 + 1;

                    int targetLength = count * 4;
                    
                    char[] targetData = new char[targetLength];

                    fixed (char* targetPtr = targetData)
                    {
                        char* charPtr = targetPtr;

                        // The loop starts at 1 so that every group but the last is encoded here.
                        for (int i = 1; i < count; i++)
                        {
                            byte m_0 = *ptr++;
                            byte m_1 = *ptr++;
                            byte m_2 = *ptr++;

                            *charPtr++ = ptrChars[(m_0 & 252) >> 2];
                            *charPtr++ = ptrChars[((m_1 & 240) >> 4) | ((m_0 & 3) << 4)];
                            *charPtr++ = ptrChars[((m_2 & 192) >> 6) | ((m_1 & 15) << 2)];
                            *charPtr++ = ptrChars[m_2 & 63];
                        }

                        bool c1 = dataReserv == 2;
                        bool c2 = dataReserv > 0;

                        // Only existing bytes are read; missing ones stay 0 and add no bits to the
                        // output.
                        byte f = *ptr++;
                        byte s = c1 ? (byte)0 : *ptr++;
                        byte t = c2 ? (byte)0 : *ptr++;

                        *charPtr++ = ptrChars[(f & 252) >> 2];
                        *charPtr++ = ptrChars[((s & 240) >> 4) | ((f & 3) << 4)];
                        *charPtr++ = c1 ? PaddingChar : ptrChars[((t & 192) >> 6) | ((s & 15) << 2)];
                        *charPtr++ = c2 ? PaddingChar : ptrChars[t & 63];

                        // Without padding the '=' characters are cut off, so 4 input bytes give 6
                        // characters instead of 8.
                        if(!paddingEnabled)
                        {
                            if (c1)
                                targetLength--;
                            if (c2)
                                targetLength--;
                        }
                    }
                    return new string(targetData, 0, targetLength);
                }
            }
        }


        public static byte[] Decode(string data, string characterSet)
        {
            // The table is indexed by character code up to 'z' (122); characters not in the
            // alphabet, such as '=', map to 0.
            byte[] mapping = new byte[123];
            for (byte i = 0; i < characterSet.Length; i++)
            {
                mapping[(byte)characterSet[i]] = i;
            }
            return Decode(data, mapping);
        }
        private static byte[] Decode(string data, byte[] map)
        {
            int length = data == null ? 0 : data.Length;
            if (length == 0)
            {
                return new byte[0];
            }

            unsafe
            {
                fixed (char* ptrString = data)
                {
                    char* ptrSourceJump = ptrString;

                    // Groups are rounded up, and reservedLength is first taken as the characters
                    // missing from an unpadded last group: 3 characters give count 1 with 1
                    // missing, so 2 bytes.
                    int count = (length - 1) / 4 + 1;

                    int targetLength = count * 3;

                    int reservedLength = count * 4 - length;

                    // Padded text overrides that: 4 characters ending in "==" give 3 - 2 = 1 byte,
                    // and ending in a single '=' give 2 bytes.
                    if (length > 2 && ptrString[length - 2] == PaddingChar)
                        reservedLength = 2;
                    else if (length > 1 && ptrString[length - 1] == PaddingChar)
                        reservedLength = 1;

                    byte[] target = new byte[targetLength- reservedLength];
                    
                    fixed(byte* ptrTarget = target)
                    {
                        byte b1, b2;
                        byte* ptrTargetJump = ptrTarget;
                        
                        for (int i = 1; i < count; i++)
                        {
                            b1 = map[*ptrSourceJump++];
                            b2 = map[*ptrSourceJump++];
                            *ptrTargetJump++ = (byte)((b1 << 2) | ((b2 & 48) >> 4));

                            b1 = map[*ptrSourceJump++];
                            *ptrTargetJump++ = (byte)(((b1 & 60) >> 2) | ((b2 & 15) << 4));

                            b2 = map[*ptrSourceJump++];
                            *ptrTargetJump++ = (byte)(((b1 & 3) << 6) | b2);
                        }

                        // The last group always yields its first byte, the second unless two are
                        // missing, and the third only when none are.
                        b1 = map[*ptrSourceJump++];
                        b2 = map[*ptrSourceJump++];
                        *ptrTargetJump++ = (byte)((b1 << 2) | ((b2 & 48) >> 4));

                        if (reservedLength != 2)
                        {
                            b1 = map[*ptrSourceJump++];
                            *ptrTargetJump++ = (byte)(((b1 & 60) >> 2) | ((b2 & 15) << 4));
                        }
                        if (reservedLength == 0)
                        {
                            b2 = map[*ptrSourceJump++];
                            *ptrTargetJump++ = (byte)(((b1 & 3) << 6) | b2);
                        }
                    }
                    return target;
                }
            }
        }
    }
}
