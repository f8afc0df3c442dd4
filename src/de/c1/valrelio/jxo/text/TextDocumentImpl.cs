/*
 * Text document that extends DocumentImpl directly rather than ATMCDocumentImpl, adding a document
 * id, a template file name, a DataGrid data source and two int settings. It has no Equals
 * override, so equality still comes only from the file name, last-modified time and document
 * state, and docId plays no part.
 */
namespace de.c1.valrelio.jxo.text
{

	using DataGrid = de.c1.valrelio.jxo.core.dataproc.DataGrid;
	using DocumentImpl = de.c1.valrelio.jxo.core.DocumentImpl;

	public class TextDocumentImpl : DocumentImpl, TextDocument
	{

		private string docId;
		private string templateFilename;
		private DataGrid dataSource;
		/// <summary>
		/// openMethod and destination start at 0 and accept any int.
		/// </summary>
		private int openMethod;
		private int destination;

		public string getDocId()
		{
			return docId;
		}

		public void setDocId(string docId)
		{
			this.docId = docId;
		}

		public string getTemplateFilename()
		{
			return templateFilename;
		}

		public void setTemplateFilename(string templateFilename)
		{
			this.templateFilename = templateFilename;
		}

		public DataGrid getDataSource()
		{
			return dataSource;
		}

		public void setDataSource(DataGrid dataSource)
		{
			this.dataSource = dataSource;
		}

		public int getDestination()
		{
			return destination;
		}

		public void setDestination(int destination)
		{
			this.destination = destination;
		}

		public int getOpenMethod()
		{
			return openMethod;
		}

		public void setOpenMethod(int openMethod)
		{
			this.openMethod = openMethod;
		}
	}

}
