/*
 * A growable list of strings backed by an ArrayList, enumerable and serializable, whose members
 * forward straight to it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Runtime.InteropServices;
using Ellalin.Metrology.Analysis.Interop;

namespace Ellalin.Metrology.Analysis.Interop.Regions
{
    [Serializable()]
    public class StringCollection : IEnumerable 
    {
        private ArrayList str;

        public StringCollection(int capacity)
        {
            str = new ArrayList(capacity);
        }

        public StringCollection()
        {
            str = new ArrayList();
        }

        /// <summary>
        /// Returns the index the value was stored at; null is accepted.
        /// </summary>
        public virtual int Add(string value) 
        {
            return str.Add(value);
        }

        public void Clear()
        {
            str.Clear();
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool Contains(string value)
        {
            // Contains, IndexOf and Remove compare by string equality, not by reference.
            return str.Contains(value);
        }

        public virtual IEnumerator GetEnumerator()
        {
            return str.GetEnumerator();
        }

        public int IndexOf(string value)
        {
            return str.IndexOf(value);
        }

        public void Insert(int index, string value)
        {
            str.Insert(index, value); 
        }

        /// <summary>
        /// Does nothing when the value is absent, and otherwise removes only its first occurrence.
        /// </summary>
        public void Remove(string value)
        {
            str.Remove(value);
        }

        public void RemoveAt(int index)
        {
            str.RemoveAt(index);
        }

        public int Count
        {
            get {return str.Count;}
        }

        public string this[int index] 
        {
            // The cast succeeds because this class's members can store only strings or null.
            get {return (string)str[index]; }
            set {str[index] = value; }
        }
    }
}
