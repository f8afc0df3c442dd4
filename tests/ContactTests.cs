/*
 * Tests for the contact commands run through an AddIn: saving one contact or a list, the three
 * contact queries and marking contacts as unimported. Contacts are built as XML and queried by a
 * map naming the Contacts folder, with an optional ignoreExternalId flag. Found then picks single
 * contacts out of the query result by a marker in their XML. Unique suffixes keep names apart,
 * since every test shares one contact store in the process.
 */
using System;
using System.Linq;
using Xunit;

public class ContactTests
{
    private const string ContactClass = "de.c1.valrelio.jxo.contact.ContactDocumentImpl";
    /// <summary>
    /// The script that all three contact queries answer.
    /// </summary>
    private const string Refresh = "jQuery('#refreshButton input').click();";

    private static string Contact(string externalId, string fields)
    {
        // Fields are pasted in as given, so each test decides which contact elements to set.
        return "<" + ContactClass + "><externalId>" + externalId + "</externalId>" + fields + "</" + ContactClass + ">";
    }

    private static string SaveList(params string[] contacts)
    {
        // The contacts become the items of a list, one element per contact with the contact class
        // as its name.
        return AddIn.Command("CREATE_JXO_CONTACT_SET", "<commandData class=\"list\">" + string.Concat(contacts) + "</commandData>");
    }

    private static string Search(string type, bool? ignoreExternalId)
    {
        // A null flag leaves the ignoreExternalId entry out of the map entirely, which differs
        // from sending false.
        return AddIn.Command(type, AddIn.Map(ignoreExternalId == null ? new[] { "folders", "<value class=\"list\"><string>Contacts</string></value>" }
            : new[] { "ignoreExternalId", "<value class=\"boolean\">" + (ignoreExternalId.Value ? "true" : "false") + "</value>", "folders", "<value class=\"list\"><string>Contacts</string></value>" }));
    }

    /// <summary>The found contact holding the marker, or null.</summary>
    private static string Found(string result, string marker)
    {
        // Splits the result at each opening contact tag and skips the text before the first. A
        // piece runs up to the next contact, so the marker must be unique to one contact.
        return result.Split(new[] { "<" + ContactClass + ">" }, StringSplitOptions.None).Skip(1).FirstOrDefault(c => c.Contains(marker));
    }

    private static string Unique()
    {
        // Ten hex characters of a new GUID are enough to keep names from different tests and runs
        // apart.
        return Guid.NewGuid().ToString("N").Substring(0, 10);
    }

    /// <summary>Saves a private and a non-private contact; returns their last names.</summary>
    private static string[] SavePrivateAndPublic(AddIn addIn, string session)
    {
        string id = Unique();
        // Only the first contact gets isPrivate; the second leaves it out rather than setting it
        // false.
        addIn.Run(session, "save-" + id, SaveList(Contact("p-" + id, "<isPrivate>true</isPrivate><lastName>Priv" + id + "</lastName>"),
            Contact("n-" + id, "<lastName>Pub" + id + "</lastName>")));
        return new[] { "Priv" + id, "Pub" + id };
    }

    [Fact]
    public void SaveContactStoresTheContactAndUpdatesItByExternalId()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-save");
            string id = Unique();
            string data = "<commandData class=\"" + ContactClass + "\"><externalId>s-" + id + "</externalId><firstName>Anna</firstName><lastName>Berg" + id
                + "</lastName><email>anna@berg.example</email><birthday>1975-11-20 12:00:00 +00:00</birthday><gender>1</gender><selectedMailingAddress>2</selectedMailingAddress></commandData>";
            // A single contact save answers this script, with a shorter delay than a list save.
            Assert.Equal("setTimeout('delayedClickJxoAction()',500);", addIn.Run("c-save", "save", AddIn.Command("CREATE_JXO_CONTACT", data)));
            // The store entry id is the text from the first string result up to the next tag.
            string entryId = addIn.Result("save").Split(new[] { "<result class=\"string\">" }, StringSplitOptions.None)[1].Split('<')[0];

            // Saving again with the same external id updates the stored contact: the answer must
            // give the same entry id.
            addIn.Run("c-save", "update", AddIn.Command("CREATE_JXO_CONTACT", data.Replace("<firstName>Anna", "<firstName>Ann")));
            Assert.Contains("<result class=\"string\">" + entryId + "</result>", addIn.Result("update"));

            // ignoreExternalId true is used so the read includes every contact in the folder.
            addIn.Run("c-save", "read", Search("GET_ALL_CONTACTS", true));
            string contact = Found(addIn.Result("read"), "Berg" + id);
            Assert.Contains("<id>" + entryId + "</id>", contact);
            Assert.Contains("<externalId>s-" + id + "</externalId>", contact);
            Assert.Contains("<firstName>Ann</firstName>", contact);
            Assert.Contains("<email>anna@berg.example</email>", contact);
            // Only the date and time of the birthday are compared, not the offset the read writes
            // after them.
            Assert.Contains("<birthday>1975-11-20 12:00:00", contact);
            Assert.Contains("<gender>1</gender>", contact);
            Assert.Contains("<selectedMailingAddress>2</selectedMailingAddress>", contact);

            // Data of class string where a contact is expected fails with the runtime's cast
            // message in the result.
            addIn.Run("c-save", "wrong", AddIn.Command("CREATE_JXO_CONTACT", "<commandData class=\"string\">Berg</commandData>"));
            Assert.Contains("<state>FAILURE</state>", addIn.Result("wrong"));
            Assert.Contains("Specified cast is not valid.", addIn.Result("wrong"));
        }
    }

    [Fact]
    public void SaveContactsSavesNewOnesFirstThenUpdatesExistingOnes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-saves");
            string id = Unique();
            addIn.Run("c-saves", "first", SaveList(Contact("a-" + id, "<lastName>Dorn</lastName>")));
            // Takes the first string of the list result, the entry id of the contact just saved.
            string first = addIn.Result("first").Split(new[] { "<string>" }, StringSplitOptions.None)[1].Split('<')[0];

            Assert.Equal("setTimeout('delayedClickJxoAction()',800);",
                addIn.Run("c-saves", "both", SaveList(Contact("a-" + id, "<lastName>Dorn2</lastName>"), Contact("b-" + id, "<lastName>Eck</lastName>"))));
            // Collects every string in the result in order, one entry id per contact.
            string[] ids = addIn.Result("both").Split(new[] { "<string>" }, StringSplitOptions.None).Skip(1).Select(s => s.Split('<')[0]).ToArray();
            Assert.Contains("<result class=\"list\">", addIn.Result("both"));
            Assert.Equal(2, ids.Length);
            // The result order is new contacts first, then updated ones: the new contact b comes
            // before a, whose id matches the first save.
            Assert.NotEqual(first, ids[0]);
            Assert.Equal(first, ids[1]);

            // An empty list element counts as empty data and fails.
            addIn.Run("c-saves", "empty", AddIn.Command("CREATE_JXO_CONTACT_SET", "<commandData class=\"list\"/>"));
            Assert.Contains("<state>FAILURE</state>", addIn.Result("empty"));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("empty"));
        }
    }

    [Fact]
    public void GetAllContactsLeavesOutExternalIdZeroUnlessIgnored()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-all");
            string id = Unique();
            // A contact with external id "0" is saved next to one with a normal id.
            addIn.Run("c-all", "save", SaveList(Contact("0", "<lastName>Zero" + id + "</lastName>"), Contact("g-" + id, "<lastName>Gast" + id + "</lastName>")));

            // With ignoreExternalId true, both contacts are returned.
            Assert.Equal(Refresh, addIn.Run("c-all", "all", Search("GET_ALL_CONTACTS", true)));
            Assert.NotNull(Found(addIn.Result("all"), "Zero" + id));
            Assert.NotNull(Found(addIn.Result("all"), "Gast" + id));

            // Without the flag, the contact with external id "0" is left out and the other keeps
            // its external id.
            addIn.Run("c-all", "imported", Search("GET_ALL_CONTACTS", null));
            Assert.Null(Found(addIn.Result("imported"), "Zero" + id));
            Assert.Contains("<externalId>g-" + id + "</externalId>", Found(addIn.Result("imported"), "Gast" + id));

            // A map without entries fails as empty data.
            addIn.Run("c-all", "empty", AddIn.Command("GET_ALL_CONTACTS", "<commandData class=\"map\"/>"));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("empty"));
        }
    }

    [Fact]
    public void GetPrivateContactsFindsOnlyPrivateOnes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-priv");
            string[] names = SavePrivateAndPublic(addIn, "c-priv");
            // Only contacts saved with isPrivate true are returned, and they read back with that
            // flag.
            Assert.Equal(Refresh, addIn.Run("c-priv", "get", Search("GET_PRIVATE_CONTACTS", true)));
            Assert.Contains("<isPrivate>true</isPrivate>", Found(addIn.Result("get"), names[0]));
            Assert.Null(Found(addIn.Result("get"), names[1]));

            addIn.Run("c-priv", "empty", AddIn.Command("GET_PRIVATE_CONTACTS", null));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("empty"));
        }
    }

    [Fact]
    public void GetNonPrivateContactsFindsOnlyNonPrivateOnes()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-pub");
            string[] names = SavePrivateAndPublic(addIn, "c-pub");
            // The non-private query is sent with ignoreExternalId false and returns the contact
            // that was saved without isPrivate, now read as false.
            Assert.Equal(Refresh, addIn.Run("c-pub", "get", Search("GET_NON_PRIVATE_CONTACTS", false)));
            Assert.Contains("<isPrivate>false</isPrivate>", Found(addIn.Result("get"), names[1]));
            Assert.Null(Found(addIn.Result("get"), names[0]));

            addIn.Run("c-pub", "empty", AddIn.Command("GET_NON_PRIVATE_CONTACTS", "<commandData class=\"map\"/>"));
            Assert.Contains("Command data value must not be NULL or EMPTY.", addIn.Result("empty"));
        }
    }

    [Fact]
    public void SelectContactsClearsTheExternalIdsOfTheFoundContacts()
    {
        using (AddIn addIn = new AddIn())
        {
            addIn.Login("c-select");
            string id = Unique();
            addIn.Run("c-select", "save", SaveList(Contact("m-" + id, "<lastName>Marked" + id + "</lastName>"), Contact("k-" + id, "<lastName>Kept" + id + "</lastName>")));

            // Marking answers its own finish script. The external id with the none- prefix matches
            // no contact and doesn't stop success.
            Assert.Equal("jQuery('#markContactsUnmportedFinish input').click();", addIn.Run("c-select", "mark",
                AddIn.Command("MARK_CONTACTS_UNIMPORTED", "<commandData class=\"list\"><string>m-" + id + "</string><string>none-" + id + "</string></commandData>")));
            Assert.Contains("<result class=\"string\">success</result>", addIn.Result("mark"));

            // Reading gives a contact without external id a new one.
            addIn.Run("c-select", "read", Search("GET_ALL_CONTACTS", true));
            // The old external id of the marked contact is gone from the whole answer.
            Assert.DoesNotContain("<externalId>m-" + id + "</externalId>", addIn.Result("read"));
            // The marked contact still has an external id element, the new one given on reading.
            Assert.Contains("<externalId>", Found(addIn.Result("read"), "Marked" + id));
            // A contact not named in the list keeps its external id.
            Assert.Contains("<externalId>k-" + id + "</externalId>", Found(addIn.Result("read"), "Kept" + id));

            addIn.Run("c-select", "empty", AddIn.Command("MARK_CONTACTS_UNIMPORTED", null));
            Assert.Contains("<state>FAILURE</state>", addIn.Result("empty"));
            Assert.Contains("Object reference not set", addIn.Result("empty"));
        }
    }
}
