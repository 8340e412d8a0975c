namespace ObroRio.EasyAccess.Common.Core.Helpers
{
    using System.Collections.Generic;

    /// <summary>
    /// Orders byte arrays byte by byte; when one is a prefix of the other the shorter comes first.
    /// </summary>
    public class ByteArrayComparerHelper : IComparer<byte[]>
    {
        public int Compare(byte[] x, byte[] y)
        {
            if (ReferenceEquals(x, y))
            {
                return 0;
            }

            if (x == null)
            {
                return -1;
            }

            if (y == null)
            {
                return 1;
            }

            for (var i = 0; i < x.Length && i < y.Length; i++)
            {
                var result = x[i].CompareTo(y[i]);
                if (result != 0)
                {
                    return result;
                }
            }

            return x.Length.CompareTo(y.Length);
        }
    }
}
