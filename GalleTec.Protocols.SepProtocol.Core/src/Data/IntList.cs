/*
 * A list of integers with copy constructors, a union operator and order-independent value
 * equality. Two lists are equal when they have the same count and every element of the first
 * appears somewhere in the second. Equals, == and != all route through the same comparison. The
 * count serves as the hash code.
 */
using GalleTec.Utility.Core.Converter;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace GalleTec.Protocols.SepProtocol.Core.Telegrams.Data
{
    public sealed class IntList : List<int>
    {
        public IntList()
            : base()
        {
        }

        public IntList(IntList intList)
            : base()
        {
            if (intList != null)
            {
                foreach (int data in intList)
                {
                    base.Add(data);
                }
            }
        }

        /// <summary>
        /// A null sequence gives an empty list.
        /// </summary>
        public IntList(IEnumerable<int> value)
            : base()
        {
            if (value != null)
            {
                foreach (int data in value)
                {
                    base.Add(data);
                }
            }
        }

        /// <summary>
        /// If exactly one operand is null, the other instance itself is returned, not a copy.
        /// Otherwise the result is a new list of the distinct values of both, left's order first.
        /// Example: {1,2,2} + {2,3} gives {1,2,3}.
        /// </summary>
        public static IntList operator +(IntList left, IntList right)
        {
            if (left == null && right == null)
                return null;

            if (left == null)
                return right;

            if (right == null)
                return left;

            return new IntList(left.Union(right).ToList());
        }

        /// <summary>
        /// The object casts make the null checks compare references instead of recursing into the
        /// overloaded == operator. Order is ignored, so {1,2} equals {2,1}. Each lookup scans dest,
        /// so the cost grows with the product of both counts.
        /// </summary>
        private static bool Compare(IntList sorce, IntList dest)
        {
            if ((object)sorce == null && (object)dest == null)
                return true;
            if ((object)sorce == null && (object)dest != null)
                return false;
            if ((object)sorce != null && (object)dest == null)
                return false;
            if (sorce.Count != dest.Count)
                return false;

            foreach (int source in sorce)
            {
                if (!dest.Any(d => d == source))
                    return false;
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is IntList))
                return false;

            return Compare(this, obj as IntList);
        }

        public static bool operator !=(IntList list1, IntList list2)
        {
            return !Compare(list1, list2);
        }

        public static bool operator ==(IntList list1, IntList list2)
        {
            return Compare(list1, list2);
        }

        /// <summary>
        /// Lists that compare equal have the same count, so the count serves as the hash.
        /// </summary>
        public override int GetHashCode()
        {
            return Count;
        }
    }
}
