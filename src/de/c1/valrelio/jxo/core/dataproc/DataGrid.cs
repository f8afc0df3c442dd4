/*
 * A table of string rows under a header of column names, with row creation, appending, indexed
 * access and enumeration.
 */
using System.Collections.Generic;

namespace de.c1.valrelio.jxo.core.dataproc
{
	public interface DataGrid
	{
        string[] getColumnNames();

        void setColumnNames(string[] columnNames);

        int getRowCount();

        int getColumnCount();

        string[] getNewRow(int count);

        void addRow(string[] row);

        string[] getRow(int index);

        IEnumerator<string[]> iterator();

		string[][] Rows();
	}
}
