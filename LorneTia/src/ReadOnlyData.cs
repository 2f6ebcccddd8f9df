/*
 * Pairs a Hashtable with a list of header strings; the constructor creates both empty, so neither
 * field starts out null.
 */
using System.Collections;
using System.Collections.Generic;

namespace LorneTia
{
    public class ReadOnlyData
    {
        public Hashtable hash;
        public List<string> headers;

        public ReadOnlyData()
        {
            hash = new Hashtable();
            headers = new List<string>();
        }
    }
}
