/*
 * Copies contact data in both directions between ContactDocument objects and Redemption
 * RDOContactItem contacts, filling the contact-specific hooks of AbstractDocumentService. Writing
 * starts in putDocumentValuesIntoItem, which gets an existing or new item and passes it to
 * putPlainDocumentValuesIntoItem; that method copies only the document strings that are not null,
 * then sets birthday, gender, mailing address, sensitivity and external id. Reading in
 * putItemValuesIntoDocument turns empty strings into null, resolves the three e-mail slots through
 * named properties and address entries, and gives the item a new GUID external id, then saves it,
 * when it has none. The remaining overrides supply the contacts folder, the contact item type and
 * a fresh ContactDocumentImpl.
 */
using System;
using System.Collections.Generic;
using eu.valrelio.vxo.Core;
using de.c1.valrelio.jxo.contact;
using de.c1.valrelio.jxo.core.search;
using log4net;
using Microsoft.Office.Interop.Outlook;
using Redemption;

namespace eu.valrelio.vxo.Contact
{
    /// <summary>
    /// Handles the transform between Document and Item.
    /// </summary>
    public class ContactDocumentService : AbstractDocumentService<ContactDocument>
    {
        private static readonly ILog logger = LogManager.GetLogger("Contact");

        /// <summary>
        /// Single-element array holding only the contacts folder; getDefaultFolderType hands out
        /// this same instance on every call.
        /// </summary>
        private static OlDefaultFolders[] DEFAULT_FOLDER_TYPE = new OlDefaultFolders[] { OlDefaultFolders.olFolderContacts };

        /// <summary>
        /// Item type kept as an int because getItemType returns int.
        /// </summary>
        private static int OUTLOOK_ITEM_TYPE = (int)OlItemType.olContactItem;

        /// <summary>
        /// Fills the inherited defaultFolderTypeMap so that the contacts default folder resolves to
        /// FolderType.CONTACTS.
        /// </summary>
        public ContactDocumentService()
        {
            //Fill in Outlook type to default folder type
            defaultFolderTypeMap = new Dictionary<OlDefaultFolders, FolderType?>(1);
            // Sized for one entry; only the contacts folder is mapped to FolderType.CONTACTS.
            defaultFolderTypeMap.Add(OlDefaultFolders.olFolderContacts, FolderType.CONTACTS);
        }

        /// <summary>
        /// <para>Returns the default contacts folder type as string.</para>
        /// </summary>
        protected override string DefaultFolderType()
        {
            // Enum ToString yields the member name, so the result is the text "olFolderContacts".
            return rdoDefaultFolders.olFolderContacts.ToString();
        }


        /// <summary>
        /// <para>Not all properties of the ContactDocument are put into the item.</para>
        /// <para>Be sure to add additional properties in putPlainDocumentValuesIntoItem.</para>
        /// </summary>
        protected override OutlookItem putDocumentValuesIntoItem(ContactDocument document, bool checkIsNew)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting document values into item...");
            }

            // The cast expects the base class to hand back a contact item; any other RDO item type
            // throws InvalidCastException here.
            RDOContactItem contactItem = (RDOContactItem) getExistingOrNewItem(document, checkIsNew);
            return putPlainDocumentValuesIntoItem(document, new OutlookItem(contactItem));
        }

        /// <summary>
        /// <para>Converts an <code>ContactDocument</code> into an <code>OutlookItem</code>.</para>
        /// </summary>
        /// <param name="document">the <code>ContactDocument</code> to convert into an <code>OutlookItem</code></param>
        /// <param name="outlookItem">A plain and empty <code>OutlookItem</code>. <strong>This will be adjusted and returned</strong></param>
        /// <returns>The adjusted <code>OutlookItem</code></returns>
        protected override OutlookItem putPlainDocumentValuesIntoItem(ContactDocument document, OutlookItem outlookItem)
        {
            // The wrapper must hold an RDOContactItem, or this cast throws.
            RDOContactItem contactItem = (RDOContactItem) outlookItem.InnerObject;

            // The base class writes the shared fields before the contact-specific ones below.
            putBasicDocumentValuesIntoItem(document, outlookItem);

            // Each string field is written only when not null, so null leaves the item's current
            // value alone, while an empty string is not null and clears it. For example, a null
            // title keeps an existing "Dr." on the item, but "" overwrites it.
            if (document.getTitle() != null)
            {
                contactItem.Title = document.getTitle();
            }
            if (document.getFirstName() != null)
            {
                contactItem.FirstName = document.getFirstName();
            }
            if (document.getLastName() != null)
            {
                contactItem.LastName = document.getLastName();
            }
            if (document.getJobTitle() != null)
            {
                contactItem.JobTitle = document.getJobTitle();
            }
            if (document.getCompanyName() != null)
            {
                contactItem.CompanyName = document.getCompanyName();
            }
            if (document.getBusinessPhone() != null)
            {
                contactItem.BusinessTelephoneNumber = document.getBusinessPhone();
            }
            if (document.getBusinessFax() != null)
            {
                contactItem.BusinessFaxNumber = document.getBusinessFax();
            }
            if (document.getPrivatePhone() != null)
            {
                contactItem.HomeTelephoneNumber = document.getPrivatePhone();
            }
            if (document.getPrivateFax() != null)
            {
                contactItem.HomeFaxNumber = document.getPrivateFax();
            }
            if (document.getMobilePhone() != null)
            {
                contactItem.MobileTelephoneNumber = document.getMobilePhone();
            }

            if (document.getBusinessAddressStreet() != null)
            {
                contactItem.BusinessAddressStreet = document.getBusinessAddressStreet();
            }
            if (document.getBusinessAddressPostCode() != null)
            {
                contactItem.BusinessAddressPostalCode = document.getBusinessAddressPostCode();
            }
            if (document.getBusinessAddressCity() != null)
            {
                contactItem.BusinessAddressCity = document.getBusinessAddressCity();
            }
            if (document.getBusinessAddressState() != null)
            {
                contactItem.BusinessAddressState = document.getBusinessAddressState();
            }
            if (document.getBusinessAddressCountry() != null)
            {
                contactItem.BusinessAddressCountry = document.getBusinessAddressCountry();
            }

            if (document.getPrivateAddressStreet() != null)
            {
                contactItem.HomeAddressStreet = document.getPrivateAddressStreet();
            }
            if (document.getPrivateAddressPostCode() != null)
            {
                contactItem.HomeAddressPostalCode = document.getPrivateAddressPostCode();
            }
            if (document.getPrivateAddressCity() != null)
            {
                contactItem.HomeAddressCity = document.getPrivateAddressCity();
            }
            if (document.getPrivateAddressState() != null)
            {
                contactItem.HomeAddressState = document.getPrivateAddressState();
            }
            if (document.getPrivateAddressCountry() != null)
            {
                contactItem.HomeAddressCountry = document.getPrivateAddressCountry();
            }

            if (document.getOtherAddressStreet() != null)
            {
                contactItem.OtherAddressStreet = document.getOtherAddressStreet();
            }
            if (document.getOtherAddressPostCode() != null)
            {
                contactItem.OtherAddressPostalCode = document.getOtherAddressPostCode();
            }
            if (document.getOtherAddressCity() != null)
            {
                contactItem.OtherAddressCity = document.getOtherAddressCity();
            }
            if (document.getOtherAddressState() != null)
            {
                contactItem.OtherAddressState = document.getOtherAddressState();
            }
            if (document.getOtherAddressCountry() != null)
            {
                contactItem.OtherAddressCountry = document.getOtherAddressCountry();
            }

            if (document.getHomepage() != null)
            {
                contactItem.BusinessHomePage = document.getHomepage();
            }
            if (document.getBody() != null)
            {
                contactItem.Body = document.getBody();
            }

            if (document.getEmail() != null)
            {
                contactItem.Email1Address = document.getEmail();
            }
            if (document.getEmail2() != null)
            {
                contactItem.Email2Address = document.getEmail2();
            }
            if (document.getEmail3() != null)
            {
                contactItem.Email3Address = document.getEmail3();
            }

            document.getDtBirthday();

            // Unlike the string fields, the birthday is assigned without a null check.
            contactItem.Birthday = document.getDtBirthday();

            rdoGender gender = rdoGender.rdoUnspecified;
            // The document stores gender as the int value of rdoGender. Any number matching
            // neither the female nor the male constant, including the unspecified one, becomes
            // rdoUnspecified.
            switch (document.getGender())
            {
                case (int)Redemption.rdoGender.rdoFemale:
                    gender = rdoGender.rdoFemale;
                    break;
                case (int)Redemption.rdoGender.rdoMale:
                    gender = rdoGender.rdoMale;
                    break;
                default:
                    gender = rdoGender.rdoUnspecified;
                    break;
            }

            contactItem.Gender = gender;

            rdoMailingAddress MailingAddress = rdoMailingAddress.rdoNone;
            // Maps the stored int onto home, business or other. Any other number becomes rdoNone.
            switch (document.getSelectedMailingAddress())
            {
                case (int)Redemption.rdoMailingAddress.rdoHome:
                    MailingAddress = rdoMailingAddress.rdoHome;
                    break;
                case (int)Redemption.rdoMailingAddress.rdoBusiness:
                    MailingAddress = rdoMailingAddress.rdoBusiness;
                    break;
                case (int)Redemption.rdoMailingAddress.rdoOther:
                    MailingAddress = rdoMailingAddress.rdoOther;
                    break;
                default:
                    MailingAddress = rdoMailingAddress.rdoNone;
                    break;
            }

            contactItem.SelectedMailingAddress = MailingAddress;


            // Sensitivity is only ever raised to private here. A document with the flag false
            // leaves the item's existing sensitivity unchanged, so a contact already marked
            // private stays private.
            if (document.getPrivate())
            {
                contactItem.Sensitivity = (int)OlSensitivity.olPrivate;
            }

            SetExternalIdToItem(outlookItem, document.getExternalId());

            // Returns a fresh wrapper around the same contactItem rather than the outlookItem
            // passed in.
            return new OutlookItem(contactItem);
        }

        /// <summary>
        /// <para>Converts an <code>OutlookItem</code> into an <code>ContactDocument</code>.</para>
        /// </summary>
        /// <param name="item">the <code>OutlookItem</code> to convert into an <code>ContactDocument</code></param>
        /// <param name="document">A plain <code>ContactDocument</code> implementing class. This document is adjusted and returned.</param>
        /// <param name="saveAsFile">if attachments are included: save as file or put into content?</param>
        protected override ContactDocument putItemValuesIntoDocument(OutlookItem item, ContactDocument document, bool saveAsFile)
        {
            if (logger.IsDebugEnabled)
            {
                logger.Debug("Putting item values into document...");
            }

            // The base class fills the shared fields and returns the document that the rest of
            // this method fills in.
            ContactDocument doc = putBasicItemValuesIntoDocument(item, document);
            RDOContactItem contactItem = (RDOContactItem) item.InnerObject;

            // getValueOrNull turns an empty item field into null. When the document is written
            // back, putPlainDocumentValuesIntoItem skips null fields, so empty fields stay
            // untouched rather than being written again.
            doc.setTitle(getValueOrNull(contactItem.Title));
            doc.setFirstName(getValueOrNull(contactItem.FirstName));
            doc.setLastName(getValueOrNull(contactItem.LastName));
            doc.setJobTitle(getValueOrNull(contactItem.JobTitle));
            doc.setCompanyName(getValueOrNull(contactItem.CompanyName));
            doc.setBusinessPhone(getValueOrNull(contactItem.BusinessTelephoneNumber));
            doc.setBusinessFax(getValueOrNull(contactItem.BusinessFaxNumber));
            doc.setPrivatePhone(getValueOrNull(contactItem.HomeTelephoneNumber));
            doc.setPrivateFax(getValueOrNull(contactItem.HomeFaxNumber));
            doc.setMobilePhone(getValueOrNull(contactItem.MobileTelephoneNumber));
            doc.setBusinessAddressStreet(getValueOrNull(contactItem.BusinessAddressStreet));
            doc.setBusinessAddressPostCode(getValueOrNull(contactItem.BusinessAddressPostalCode));
            doc.setBusinessAddressCity(getValueOrNull(contactItem.BusinessAddressCity));
            doc.setBusinessAddressState(getValueOrNull(contactItem.BusinessAddressState));
            doc.setBusinessAddressCountry(getValueOrNull(contactItem.BusinessAddressCountry));
            doc.setPrivateAddressStreet(getValueOrNull(contactItem.HomeAddressStreet));
            doc.setPrivateAddressPostCode(getValueOrNull(contactItem.HomeAddressPostalCode));
            doc.setPrivateAddressCity(getValueOrNull(contactItem.HomeAddressCity));
            doc.setPrivateAddressState(getValueOrNull(contactItem.HomeAddressState));
            doc.setPrivateAddressCountry(getValueOrNull(contactItem.HomeAddressCountry));

            doc.setOtherAddressStreet(getValueOrNull(contactItem.OtherAddressStreet));
            doc.setOtherAddressPostCode(getValueOrNull(contactItem.OtherAddressPostalCode));
            doc.setOtherAddressCity(getValueOrNull(contactItem.OtherAddressCity));
            doc.setOtherAddressState(getValueOrNull(contactItem.OtherAddressState));
            doc.setOtherAddressCountry(getValueOrNull(contactItem.OtherAddressCountry));

            doc.setHomepage(getValueOrNull(contactItem.BusinessHomePage));
            doc.setBody(getValueOrNull(contactItem.Body));

            // Slots 1 to 3 go to setEmail, setEmail2 and setEmail3 in turn. A slot that
            // getEmailAddress cannot resolve is stored as null.
            for (int i = 1; i <= 3; i++)
            {
                String emailAddress = getEmailAddress(contactItem, i);
                if (i == 1)
                {
                    doc.setEmail(emailAddress);
                        
                }
                
                if (i == 2)
                {
                    doc.setEmail2(emailAddress);    
                }

                if (i == 3)
                {
                    doc.setEmail3(emailAddress); 
                }
                
            }

            // Drops the time of day and sets the time to noon. For example, 1980-05-04 00:00
            // becomes 1980-05-04 12:00, so a shift of less than 12 hours either way still lands on
            // the same calendar date.
            doc.setDtBirthday(contactItem.Birthday.Date.AddHours(12));

            // Stores the raw enum value, which is the same int form the gender switch in
            // putPlainDocumentValuesIntoItem expects.
            doc.setGender((int)contactItem.Gender);

            // True only for olPrivate. Other levels, such as olConfidential, read as not private.
            doc.setPrivate(contactItem.Sensitivity == (int)OlSensitivity.olPrivate);                

            doc.setSelectedMailingAddress((int)contactItem.SelectedMailingAddress);

            String externalId = GetExternalIdFromItem(item);

            // If the item already has an id, this method does not touch the document's external id
            // and leaves whatever putBasicItemValuesIntoDocument set.
            if (String.IsNullOrEmpty(externalId))
            {
                externalId = Guid.NewGuid().ToString();
                SetExternalIdToItem(item, externalId);

                doc.setExternalId(externalId);

                // This has to be made in order to avoid the creation of a new id on every save
                contactItem.Save();
            }

            return doc;
        }

        /// <summary>
        /// Only an empty string or null becomes null. Whitespace such as " " is returned unchanged.
        /// </summary>
        private String getValueOrNull(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return null;
            }

            return value;
        }

        /// <summary>
        /// Reads slot i through named properties built from the index. For example, i = 2 reads
        /// "Email2EntryID", "Email2AddressType" and "Email2Address".
        /// </summary>
        private String getEmailAddress(RDOContactItem contactItem, int i)
        {
            string emailAddress = null;

            String entryId = (String) GetProperty("Email" + i + "EntryID", contactItem);

            // A slot without an entry id returns null, even if an address property is set.
            if (String.IsNullOrEmpty(entryId))
            {
                return null;
            }

            // Resolves the entry through the item's own session. If that returns null, the slot is
            // treated as empty.
            RDOAddressEntry addressEntry = contactItem.Session.GetAddressEntryFromID(entryId);

            if (addressEntry == null)
            {
                return null;
            }

            // For Exchange-type entries ("EX"), the SMTP address of the address entry is used.
            // With a null address type, Equals is false and this step is skipped.
            if ("EX".Equals((String)GetProperty("Email" + i + "AddressType", contactItem)))
            {                        
                emailAddress = addressEntry.SMTPAddress;
                
            }

            // Falls back to the slot's plain address property when the entry is not Exchange or
            // has no SMTP address.
            if (String.IsNullOrEmpty(emailAddress))
            {
                emailAddress = (String) GetProperty("Email" + i + "Address", contactItem);
            }


            // Stricter than getValueOrNull: a whitespace-only address also becomes null.
            if (String.IsNullOrWhiteSpace(emailAddress))
            {
                return null;
            }
            return emailAddress;

        }

        /// <summary>
        /// Lets the base class look up the contacts default folder.
        /// </summary>
        protected override OlDefaultFolders[] getDefaultFolderType()
        {
            return DEFAULT_FOLDER_TYPE;
        }

        /// <summary>
        /// Supplies the empty document that the base class then fills through
        /// putItemValuesIntoDocument.
        /// </summary>
        protected override ContactDocument loadDocument()
        {
            return new ContactDocumentImpl();
        }

        /// <summary>
        /// Gives the base class the Outlook contact item type, used when it deals with new or
        /// existing items.
        /// </summary>
        protected override int getItemType()
        {
            return OUTLOOK_ITEM_TYPE;
        }
    }
}
