using eu.valrelio.vxo.Common;
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

namespace eu.valrelio.vxo.Core
{
    public class DesktopService
    {
        private static readonly ILog logger = LogManager.GetLogger("Core");

        private class WIA_PROPERTIES
        {
            public const uint WIA_RESERVED_FOR_NEW_PROPS = 1024;
            public const uint WIA_DIP_FIRST = 2;
            /// <summary>
            /// Each property range is 1024 wide. DPS_FIRST is 2 + 3 * 1024 = 3074, so
            /// HANDLING_STATUS is 3087 and HANDLING_SELECT is 3088.
            /// </summary>
            public const uint WIA_DPA_FIRST = WIA_DIP_FIRST + WIA_RESERVED_FOR_NEW_PROPS;
            public const uint WIA_DPC_FIRST = WIA_DPA_FIRST + WIA_RESERVED_FOR_NEW_PROPS;

            // Scanner-only device properties (DPS)
            public const uint WIA_DPS_FIRST = WIA_DPC_FIRST + WIA_RESERVED_FOR_NEW_PROPS;
            public const uint WIA_DPS_DOCUMENT_HANDLING_STATUS = WIA_DPS_FIRST + 13;
            public const uint WIA_DPS_DOCUMENT_HANDLING_SELECT = WIA_DPS_FIRST + 14;
        }

        /// <summary>
        /// These are bit flags, tested with a bitwise AND against the device property value.
        /// </summary>
        private class WIA_DPS_DOCUMENT_HANDLING_STATUS
        {
            public const uint FEED_READY = 0x00000001;
        }

        private class WIA_DPS_DOCUMENT_HANDLING_SELECT
        {
            public const uint FEEDER = 0x00000001;
            public const uint FLATBED = 0x00000002;
        }

        /// <summary>
        /// Shows the device and item dialogs, then saves every page that is transferred to a
        /// temporary file. Returns the set of file names. Cancelling any dialog throws
        /// CancellationException. The caller owns the files and must delete them.
        /// </summary>
        public HashSet<string> AcquireImages()
        {
            var wiaCommonDialog = new WIA.CommonDialog();

            // Zeigt den Dialog zur Auswahl eines WIA-Gerätes an. Benutzer muss ein Scanner-Gerät auswählen. 
            var device = wiaCommonDialog.ShowSelectDevice(WIA.WiaDeviceType.ScannerDeviceType, false, false);

            // Bricht beim Abbrechen des Dialogs ab
            if (device == null)
            {
                throw new CancellationException(Consts.MessageID.SCAN_IMAGE_DIALOG_CANCELED.ToString());
            }

            // Zeig Dialog mit der Aufforderung ein Dokument einzulegen und Akquise durchzuführen. Benutzer muss bestätigen um fortzufahren.
            var wiaItems = wiaCommonDialog.ShowSelectItems(device, WIA.WiaImageIntent.UnspecifiedIntent, WIA.WiaImageBias.MaximizeQuality, true, true, false);
            if (wiaItems == null)
            {
                throw new CancellationException(Consts.MessageID.SCAN_IMAGE_DIALOG_CANCELED.ToString());
            }

            var keepGoing = true;
            var scanResult_filenames = new HashSet<string>();

            // Iteriert über alle zurückgegebenen Bilder
            foreach (WIA.Item wiaItem in wiaItems)
            {
                // One item can yield several pages. The transfer repeats while the device reports
                // feeder mode and a ready feed, so a flatbed gives one page.
                while (keepGoing)
                {
                    try
                    {
                        // Bild temporär speichern
                        var wiaImage = (WIA.ImageFile)wiaCommonDialog.ShowTransfer(wiaItem, "{00000000-0000-0000-0000-000000000000}", false);
                        if (wiaImage == null)
                        {
                            throw new CancellationException(Consts.MessageID.SCAN_IMAGE_DIALOG_CANCELED.ToString());
                        }
                        var scanResult_filename = CommonUtils.FilenameForMSGFile(Consts.File.StandardFilenamePattern, wiaImage.FileExtension);
                        wiaImage.SaveFile(scanResult_filename);

                        scanResult_filenames.Add(scanResult_filename);
                    }
                    catch (COMException comEx)
                    {
                        // Im Gerät sind keine Dokumente vorhanden
                        if (comEx.ErrorCode == -2145320957)
                        {
                            break;
                        }

                        logger.Error(comEx);
                        // A bare throw keeps the COM stack trace for the caller.
                        throw;
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex);
                        throw ex;
                    }
                    finally
                    {
                        WIA.Property _wiaPropDocumentHandlingStatus = null;
                        WIA.Property _wiaPropDocumentHandlingSelect = null;

                        // Ermittle die Dokument-Stati im Gerät (im ADF); Es könnten noch Dokumente im Geräte vorhanden sein.
                        foreach (WIA.Property wiaProperty in device.Properties)
                        {
                            if (wiaProperty.PropertyID == WIA_PROPERTIES.WIA_DPS_DOCUMENT_HANDLING_STATUS)
                            {
                                _wiaPropDocumentHandlingStatus = wiaProperty;
                            }

                            if (wiaProperty.PropertyID == WIA_PROPERTIES.WIA_DPS_DOCUMENT_HANDLING_SELECT)
                            {
                                _wiaPropDocumentHandlingSelect = wiaProperty;
                            }
                        }

                        // Wenn keine Dokumente im Gerät mehr vorhanden sind, breche Endlosschleife durch gesetzen von keepGoing ab
                        keepGoing = false;
                        if (_wiaPropDocumentHandlingSelect != null)
                        {
                            keepGoing = ((Convert.ToUInt32(_wiaPropDocumentHandlingSelect.get_Value()) & WIA_DPS_DOCUMENT_HANDLING_SELECT.FEEDER) != 0) && ((Convert.ToUInt32(_wiaPropDocumentHandlingStatus.get_Value()) & WIA_DPS_DOCUMENT_HANDLING_STATUS.FEED_READY) != 0);
                        }
                    }
                }
            }

            return scanResult_filenames;
        }

        /// <summary>
        /// Acquire 1 .. N images scanned from the scanner. These images are saved as PDF-File and returned.
        /// </summary>
        /// 
        /// <returns>A file system filename which points to the scan result as a PDF-File. This filename is generated from a timestamp pattern with the extension 'pdf'. Perhaps null if there aren't any scanned documents.</returns>
        public string AcquireImageAsPDF()
        {
            HashSet<string> scanResult_filenames = AcquireImages();
            // An empty result means nothing was scanned. Callers must handle null.
            if (scanResult_filenames == null || scanResult_filenames.Count == 0)
            {
                return null;
            }

            string scanResult_filename = CommonUtils.FilenameForMSGFile(Consts.File.StandardFilenamePattern, "pdf");

            Stream imageFileStream = null; // Jedes gescannte Bild
            Stream fileStream = null; // PDF-Datei

            try
            {
                // FileMode.Create overwrites an existing file with the same timestamp name.
                fileStream = new FileStream(scanResult_filename, FileMode.Create, FileAccess.Write, FileShare.None);
                // Margins are in PDF points. On A4 (595 x 842) this leaves 575 x 822 for each
                // image.
                float leftMargin = 10, rightMargin = 10, topMargin = 10, bottomMargin = 10;

                // A4 Seitenformat
                var pdfDocument = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                // The writer has to be attached before Open, so that added content goes to
                // fileStream.
                iTextSharp.text.pdf.PdfWriter.GetInstance(pdfDocument, fileStream);
                pdfDocument.Open();

                // The page order follows HashSet enumeration, not necessarily the scan order.
                foreach (string scanResult_imageFileName in scanResult_filenames)
                {
                    try
                    {
                        imageFileStream = new FileStream(scanResult_imageFileName, FileMode.Open, FileAccess.Read, FileShare.Read);

                        // Gescanntes Bild als Image laden
                        var pdfImage = iTextSharp.text.Image.GetInstance(imageFileStream);

                        float width, height;
                        width = pdfDocument.PageSize.Width - (leftMargin + rightMargin);
                        height = pdfDocument.PageSize.Height - (topMargin + bottomMargin);

                        // The image is anchored at the bottom-left margin corner. ScaleToFit keeps
                        // the aspect ratio, so a short image leaves space at the top.
                        pdfImage.SetAbsolutePosition(leftMargin, bottomMargin);
                        pdfImage.ScaleToFit(width, height);
                        pdfDocument.Add(pdfImage);

                        // Falls mehrere Bilder, dann neue Seite
                        pdfDocument.NewPage();
                    }
                    finally
                    {
                        if (imageFileStream != null)
                        {
                            imageFileStream.Close();
                        }
                    }
                }

                // Fertig
                pdfDocument.Close();
            }
            finally
            {
                // The stream is closed even when building the PDF throws. A partly written PDF
                // file can remain on disk in that case.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                // Every scanned image is deleted here, also when a page fails: scan files are
                // not left behind, but a failed page is lost. Bild aus Filesystem löschen.
                foreach (string scanResult_imageFileName in scanResult_filenames)
                {
                    File.Delete(scanResult_imageFileName);
                }
            }

            return scanResult_filename;
        }
    }
}
