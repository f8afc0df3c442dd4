/*
 * Converts between the server's XML and command objects using XStream aliases and two bundled XSLT
 * stylesheets. FromXML registers aliases for incoming element names, applies XSLTincoming.xslt and
 * deserializes the result to a CommandImpl. ToXML registers the outgoing aliases and any supplied
 * with the result, serializes CommandResult and then applies XSLToutgoing.xslt. Each call builds
 * its own XStream, so no alias registration carries over between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Xsl;
using de.c1.valrelio.gwc.common.impl;
using de.c1.valrelio.jxo.appointment;
using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.jxo.core;
using de.c1.valrelio.jxo.core.dataproc;
using de.c1.valrelio.jxo.core.search;
using de.c1.valrelio.jxo.mail;
using de.c1.valrelio.jxo.task;
using de.c1.valrelio.jxo.text;
using Xstream.Core;
using eu.valrelio.vxo.Common;
using eu.valrelio.vxo.InternalClasses;
 
using log4net;

namespace eu.valrelio.vxo.Communication {
    /// <summary>
    ///     Representation of class Serializer
    /// </summary>
    public class Serializer {
        private static readonly ILog logger = LogManager.GetLogger("Communication");

        public static CommandImpl FromXML(string xml) {
            if (logger.IsDebugEnabled) {
                logger.Debug("Converting XML to object...");
            }

            // A new XStream per call keeps the alias registrations of FromXML and ToXML apart.
            XStream xstream = new XStream();
            // Each alias maps a fully qualified element name in the XML to the local type that is
            // created for it.
            xstream.Alias("de.c1.valrelio.gwc.common.impl.CommandImpl", typeof (CommandImpl));
            xstream.Alias("de.c1.valrelio.gwc.common.impl.AuthParamsImpl", typeof (AuthParamsImpl));

            xstream.Alias("de.c1.valrelio.jxo.core.search.SearchFolderImpl", typeof (SearchFolderImpl));
            xstream.Alias("de.c1.valrelio.jxo.core.dataproc.DataGridImpl", typeof (DataGridImpl));
            
            xstream.Alias("de.c1.valrelio.jxo.mail.MailDocumentImpl", typeof (MailDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl", typeof (AppointmentDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.core.RecurrenceExceptionImpl", typeof(RecurrenceExceptionImpl));
            xstream.Alias("de.c1.valrelio.jxo.task.TaskDocumentImpl", typeof (TaskDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.contact.ContactDocumentImpl", typeof (ContactDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.text.TextDocumentImpl", typeof (TextDocumentImpl));

            // Map-like values use short entry element names, each bound to its own entry type.
            xstream.Alias("de.c1.valrelio.jxo.core.DTOMapAttendees", typeof(DTOMapAttendees));
            xstream.Alias("recurrenceExceptions", typeof(DTOMapAppointmentRecurrenceExceptions));
            xstream.Alias("recurrenceExceptionEntry", typeof(DTOMapAppointmentRecurrenceExceptionEntry));
            xstream.Alias("attendeesEntry", typeof(DTOMapAttendeesEntry));

            xstream.Alias("searchFolderEntry", typeof(DTOMapSearchFolderEntry));
           
            xstream.Alias("versionInfoEntry", typeof(DTOMapVersionInfosEntry));

            // "map" elements become arrays of common entries whose elements are named
            // "commonEntry".
            xstream.Alias("map", typeof(DTOMapCommonEntry[]));
            xstream.Alias("commonEntry", typeof(DTOMapCommonEntry));

            // XSLT-transformation pseudonyms
            xstream.Alias("boolean", typeof(Boolean));
            // Collections of any kind are read as plain object arrays, and dates and class names
            // as strings, so no date or Type conversion happens during deserialization.
            xstream.Alias("set", typeof(Object[]));
            xstream.Alias("list", typeof(Object[]));
            xstream.Alias("map-array", typeof(Object[]));
            xstream.Alias("date", typeof(String));
            xstream.Alias("java-class", typeof(String));
            
            
            if (logger.IsDebugEnabled) {
                logger.Debug(xml);
            }
            // The stylesheet runs before deserialization, so the aliases above must match the
            // element names it produces rather than those of the raw server XML.
            xml = xslTransform(new StringReader(Common.GetResources.Get("eu.valrelio.vxo.Communication.Resources", "XSLTincoming.xslt")),
                                new StringReader(xml));

            if (logger.IsDebugEnabled) {
                logger.Debug(xml);
            }
           

            // The cast throws if the transformed root does not map to CommandImpl, and in
            // interprets that becomes a commonProcessError script.
            CommandImpl cmd = (CommandImpl) xstream.FromXml(xml);
        

            if (logger.IsDebugEnabled) {
                logger.Debug(cmd);
            }
            return cmd;
        }

        /// <summary>
        /// Loads the stylesheet, then parses the input with DTD processing prohibited and no
        /// resolver, so a DOCTYPE in the input raises an XmlException and no external resource is
        /// fetched. The output is written indented and returned as a string.
        /// </summary>
        private static string xslTransform(StringReader xsltContentReader, TextReader xmlReader) {

            XslCompiledTransform xslt = new XslCompiledTransform();
            xslt.Load(XmlReader.Create(xsltContentReader));
            XmlReaderSettings inputSettings = new XmlReaderSettings();
            inputSettings.DtdProcessing = DtdProcessing.Prohibit;
            inputSettings.XmlResolver = null;
            XPathDocument myXPathDocument = new XPathDocument(XmlReader.Create(xmlReader, inputSettings));

            StringWriter myStringWriter = new StringWriter();
            XmlTextWriter myXmlTextWriter = new XmlTextWriter(myStringWriter);
            myXmlTextWriter.Formatting = Formatting.Indented;
          
            // No argument list and no resolver are passed, so the stylesheet gets no parameters.
            xslt.Transform(myXPathDocument, null, myXmlTextWriter, null);

            // Evaluate the result
            return myStringWriter.ToString();
        }

        /// <summary>
        /// Mirrors FromXML in reverse order: serialize CommandResult with XStream first, then apply
        /// the outgoing stylesheet to the XML text.
        /// </summary>
        public static string ToXML(CommandResultWrapper crw) {

            if (logger.IsDebugEnabled) {
                logger.Debug("Converting object to XML...");
            }
            XStream xstream = new XStream();
            // The outgoing set maps CommandResultImpl and ExceptionDataImpl instead of
            // CommandImpl, and has neither the DTOMapAttendees alias nor the scalar aliases used
            // when reading.
            xstream.Alias("de.c1.valrelio.gwc.common.impl.CommandResultImpl", typeof (CommandResultImpl));
            xstream.Alias("de.c1.valrelio.gwc.common.impl.AuthParamsImpl", typeof (AuthParamsImpl));
            xstream.Alias("de.c1.valrelio.gwc.common.impl.ExceptionDataImpl", typeof (ExceptionDataImpl));

            xstream.Alias("de.c1.valrelio.jxo.core.search.SearchFolderImpl",  typeof (SearchFolderImpl));
            xstream.Alias("de.c1.valrelio.jxo.core.dataproc.DataGridImpl",  typeof (DataGridImpl));
            
            xstream.Alias("de.c1.valrelio.jxo.mail.MailDocumentImpl", typeof (MailDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.appointment.AppointmentDocumentImpl", typeof (AppointmentDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.core.RecurrenceExceptionImpl", typeof(RecurrenceExceptionImpl));
            xstream.Alias("de.c1.valrelio.jxo.task.TaskDocumentImpl", typeof (TaskDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.contact.ContactDocumentImpl", typeof (ContactDocumentImpl));
            xstream.Alias("de.c1.valrelio.jxo.text.TextDocumentImpl", typeof (TextDocumentImpl));

            xstream.Alias("recurrenceExceptions", typeof(DTOMapAppointmentRecurrenceExceptions));
            xstream.Alias("recurrenceExceptionEntry", typeof(DTOMapAppointmentRecurrenceExceptionEntry));
            xstream.Alias("attendeesEntry", typeof(DTOMapAttendeesEntry));
            xstream.Alias("searchFolderEntry", typeof(DTOMapSearchFolderEntry));
     
            xstream.Alias("versionInfoEntry", typeof(DTOMapVersionInfosEntry));

            xstream.Alias("map", typeof(DTOMapCommonEntry[]));
            xstream.Alias("commonEntry", typeof(DTOMapCommonEntry));

            // Aliases supplied with the result are registered after the fixed set; a null
            // dictionary adds none.
            if (crw.AdditionalAliasses != null) {
                foreach (KeyValuePair<String, Type> entry in crw.AdditionalAliasses) {
                    xstream.Alias(entry.Key, entry.Value);
                }
            }

            
            // Convert obj to xml.
            String xml = xstream.ToXml(crw.CommandResult);
            if (logger.IsDebugEnabled) {
                logger.Debug("Converting object to XML successfull: \r\n" + xml + "\r\n Transforming via XSL...");
            }

            // Apply XSL-transform to converted xml.
            xml = xslTransform(new StringReader(Common.GetResources.Get("eu.valrelio.vxo.Communication.Resources", "XSLToutgoing.xslt")),
                                    new StringReader(xml));
            // The logged and returned text is the stylesheet output, not the raw XStream XML.
            if (logger.IsDebugEnabled) {
                logger.Debug("XSL-Transformation successful:\r\n" + xml);
            }
            
            return xml;
        }
    }
}
