/*
 * IComparer implementations for sorting ListView items by the text of one subitem. The first
 * compares subitem 0 as text. The other two parse subitems 1 and 3 as integers. A value that
 * cannot be parsed counts as equal instead of aborting the sort. A non-ListViewItem argument still
 * throws, because the casts run outside any try block.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace RUNEDITS_NET
{
    public class DataFileFieldNameComparer : IComparer
    {
        public virtual int Compare(Object x, Object y)
        {
            ListViewItem itemx = (ListViewItem)x;
            ListViewItem itemy = (ListViewItem)y;

            string stringx = itemx.SubItems[0].Text;
            string stringy = itemy.SubItems[0].Text;

            // The comparison is culture-sensitive and digit-by-digit, so "10" sorts before "9".
            return stringx.CompareTo(stringy);
        }
    }

    public class DataFileColumnNumberComparer : IComparer
    {
        public virtual int Compare(Object x, Object y)
        {
            ListViewItem itemx = (ListViewItem)x;
            ListViewItem itemy = (ListViewItem)y;
            try
            {
                // Parsing gives numeric order, so 9 sorts before 10. A null text becomes 0, while
                // non-numeric text throws FormatException.
                int numberx = Convert.ToInt32(itemx.SubItems[1].Text);
                int numbery = Convert.ToInt32(itemy.SubItems[1].Text);
                if (numberx < numbery)
                    return -1;

                if (numberx > numbery)
                    return 1;

                return 0;
            }
            catch (Exception)
            {
                // A parse failure makes the pair compare as equal, so such rows keep no defined
                // order.
                return 0;
            }
        }
    }

    public class DataFileItemNumberComparer : IComparer
    {
        public virtual int Compare(Object x, Object y)
        {
            ListViewItem itemx = (ListViewItem)x;
            ListViewItem itemy = (ListViewItem)y;

            try
            {
                // An item with fewer than four subitems throws ArgumentOutOfRangeException, which
                // is also caught and treated as equal.
                int numberx = Convert.ToInt32(itemx.SubItems[3].Text);
                int numbery = Convert.ToInt32(itemy.SubItems[3].Text);
                if (numberx < numbery)
                    return -1;

                if (numberx > numbery)
                    return 1;

                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
