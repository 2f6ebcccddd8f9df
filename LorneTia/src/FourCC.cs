/*
 * Packs four characters or bytes into one int and unpacks them again, with the first character in
 * the lowest byte. Equality, hashing and text conversion all read that single int.
 */
using System;

namespace LorneTia
{
    [System.Serializable]
    public struct FourCC
    {
        private int m_iValue;

        // Construct
        public FourCC(char[] cValues)
        {
            // With the first element in the low byte, "RIFF" packs to 0x46464952. Arrays shorter
            // than four throw, later elements are ignored, and a char above 0xFF spills into the
            // higher bytes.
            this.m_iValue = (cValues[0]) + (cValues[1] << 8) + (cValues[2] << 16) + (cValues[3] << 24);
        }

        // Construct
        public FourCC(byte[] bValues)
        {
            this.m_iValue = (bValues[0]) + (bValues[1] << 8) + (bValues[2] << 16) + (bValues[3] << 24);
        }

        // Construct
        public FourCC(string sValue)
        {
            // A string shorter than four characters throws when indexed, and characters past the
            // fourth are ignored.
            char[] cValues = sValue.ToCharArray();
            this.m_iValue = (cValues[0]) + (cValues[1] << 8) + (cValues[2] << 16) + (cValues[3] << 24);
        }

        // Construct
        public FourCC(int iValue)
        {
            this.m_iValue = iValue;
        }

        public int IntValue
        {
            get { return this.m_iValue; }
            set { this.m_iValue = value; }
        }

        public char[] CharValue
        {
            get
            {
                char[] cValues = new char[4];
                // Masking after each shift keeps the sign bit of a negative value out of the top
                // character.
                cValues[0] = (char)((this.m_iValue) & 0xFF);
                cValues[1] = (char)((this.m_iValue >> 8) & 0xFF);
                cValues[2] = (char)((this.m_iValue >> 16) & 0xFF);
                cValues[3] = (char)((this.m_iValue >> 24) & 0xFF);
                return cValues;
            }
            set
            {
                // Any other length is ignored without error and leaves the stored value unchanged.
                if (value.Length != 4)
                    return;
                this.m_iValue = (value[0]) + (value[1] << 8) + (value[2] << 16) + (value[3] << 24);
            }
        }

        public override string ToString()
        {
            return new string(this.CharValue);
        }

        public override bool Equals(object obj)
        {
            if (obj is FourCC)
                return this == (FourCC)obj;
            else
                return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // Returning the packed value keeps hashes consistent with ==, which compares only that
            // value.
            return this.m_iValue;
        }

        public static bool operator ==(FourCC cThis, FourCC cOther)
        {
            if (cThis.IntValue == cOther.IntValue)
                return true;
            else
                return false;
        }

        public static bool operator !=(FourCC cThis, FourCC cOther)
        {
            return !(cThis == cOther);
        }
    }
}
