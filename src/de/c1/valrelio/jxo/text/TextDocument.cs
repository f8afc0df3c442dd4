namespace de.c1.valrelio.jxo.text
{
    using de.c1.valrelio.jxo.core.dataproc;

    /// <summary>
    /// Implement this Data Interface on DataTransferObjects which represent Documents, which use
    /// a Text edit Component (ex Word)
    /// </summary>
    public interface TextDocument : de.c1.valrelio.jxo.core.Document
    {
        string getDocId();

        void setDocId(string docId);

        string getTemplateFilename();

        void setTemplateFilename(string templateFilename);

        /// <summary>
        /// Merge data for the template named by the template filename.
        /// </summary>
        DataGrid getDataSource();

        void setDataSource(DataGrid dataSource);

        /// <summary>
        /// Destination is a plain int whose meaning this interface does not define.
        /// </summary>
        int getDestination();

        void setDestination(int destination);

        /// <param name="openMethod">method from de.c1.valrelio.jxo.core.OpenMethod</param>
        void setOpenMethod(int openMethod);
    }
}
