namespace de.c1.valrelio.jxo.core
{
    /// <summary>
    /// Base of every exchanged document; getLastModified has no setter.
    /// </summary>
    public interface Document
    {
        /// <summary>
        /// Returns filename.<br>
        /// 
        /// @return  the filename
        /// </summary>
        string getFilename();

        /// <summary>
        /// Sets filename.<br>
        /// 
        /// @param filename  the filename to set
        /// </summary>
        void setFilename(string filename);

        /// <summary>
        /// Returns last modify date.<br>
        /// 
        /// @return  the last modify date
        /// </summary>
        long getLastModified();

        /// <summary> 
        /// Returns document state.<br>
        /// 
        /// @return  the document state
        /// @see DocChangeRepo
        /// </summary>
        DocumentState getDocumentState();

        /// <summary> 
        /// Sets document state.<br> 
        /// 
        /// @param documentState  the documentState to set
        /// @see DocChangeRepo
        /// </summary>
        void setDocumentState(DocumentState documentState);
    }

}
