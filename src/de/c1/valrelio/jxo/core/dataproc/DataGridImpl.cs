/*
 * Keeps rows as an array of string arrays and column names as a separate array. Nothing ties a
 * row's length to the column count.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace de.c1.valrelio.jxo.core.dataproc
{
	public class DataGridImpl : DataGrid
    {
		/// <summary>
		/// Starts as an empty array, so row count, Rows() and enumeration all work before any row
		/// is added.
		/// </summary>
		private string[][] rows = new string[0][];
		private string[] columns;

        public virtual void addRow(System.String[] row)
        {
			// Each add copies all rows into a list and back into a new array. An array obtained
			// earlier from Rows() therefore does not show the added row.
			System.Collections.ArrayList list = new System.Collections.ArrayList(rows);
			list.Add(row);
			rows = (string[][]) list.ToArray(typeof(string[]));
        }

        /// <summary>
        /// Returns a row of count null cells, which is not stored until it is passed to addRow.
        /// </summary>
        public virtual System.String[] getNewRow(int count)
        {return new string[count];
        }

        public virtual int getColumnCount()
        {
			// Column names that were never set give -1, while an empty column array gives 0.
			if (columns == null)
				return -1;
			return columns.Length;
        }

        public virtual System.String[] getColumnNames()
        {return columns;
        }

        /// <summary>
        /// ElementAt throws ArgumentOutOfRangeException for an index below 0 or at or past the row
        /// count.
        /// </summary>
        public virtual System.String[] getRow(int index)
        {return rows.ElementAt(index);
        }

        public virtual int getRowCount()
        {return rows.Length;
        }

        public virtual IEnumerator<string[]> iterator()
        {return ((IEnumerable<string[]>)rows).GetEnumerator();
        }

		public virtual string[][] Rows()
		{
			return rows;
		}

        public virtual void setColumnNames(System.String[] columnNames)
        {columns = columnNames;
        }
    }
}
