/*
 * Extension methods convert between int and bool, and turn an int into a BitArray trimmed after
 * its highest set bit. GetFlagValue and GetBitArrayString both depend on that trimmed length.
 */
using System;
using System.Collections;
using System.Text;

namespace Welberex.GameSuite.SystemAccess
{ 
    /// <summary>
    /// Provides a collection of methods for bit conversion 
    /// </summary>
    public static class Conversion
    {
        /// <summary>
        /// Any nonzero value, including a negative one, gives true.
        /// </summary>
        public static bool ToBool(this int value) {
            return value == 0 ? false : true;
        }

        public static int ToInt(this bool value) {
           return  value ? 1: 0;
        }

        /// <summary>
        /// True only when every bit set in flag is also set in value; flag 0 gives an empty array
        /// and false. Example: 6 (110) with flag 2 gives true, with flag 8 false.
        /// </summary>
        public static bool GetFlagValue(this int value, int flag)
        {
            bool headFlag = false;
            BitArray requestArray = value.ToBitArray();
            BitArray flagArray = flag.ToBitArray();
            if (flagArray.Length <= requestArray.Length)
            {
                for (int i = 0; i < flagArray.Length; i++)
                {
                    headFlag = true;
                    if (flagArray[i] && !requestArray[i])
                    {
                        headFlag = false;
                        break;
                    }
                }
            }
            return headFlag;
        }

        public static string GetBitArrayString(this int value)
        {
            BitArray requestArray = value.ToBitArray();
            string result = string.Format("{0} = ",value);
            // Bits are written highest first with no leading zeros, so 5 gives "5 = 101" and 0
            // gives "0 = ".
            for (int i = requestArray.Length - 1; i >= 0; i--)
            {
                result = result +  requestArray[i].ToInt();
            }
            return result;
        }

        /// <summary>
        /// Convert 32 bit integer to BitArray 
        /// </summary>
        public static BitArray ToBitArray(this int value)
        {
            byte[] _ta = BitConverter.GetBytes(value);
            BitArray ba = new BitArray(_ta);
            int i = ba.Length - 1;
            // Finds the highest set bit, and the copy keeps only bits up to it, so 0 yields an
            // empty array.
            for (; i >= 0 && !ba[i]; i--) ;
            BitArray ret = new BitArray(i + 1);
            for (; i >= 0; i--) ret[i] = ba[i];
            return ret;
        }
    }
}
