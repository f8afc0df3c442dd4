/*
 * Declares COM interop types for the Redemption library so managed code can call its user-property
 * collection and pass its integer codes across the COM boundary. IRDOUserProperties.Add takes an
 * rdoUserPropertyType to choose the kind of property it creates. The other enums carry plain
 * integer codes for restrictions, folders, statuses and delete modes. Each type carries
 * TypeIdentifierAttribute, which lets the runtime treat it as equivalent to the same-named type in
 * the library's own interop assembly. For that reason the names, GUIDs and numeric values here
 * have to match that library exactly.
 */
namespace Redemption
{


    /// <summary>
    /// The InternalCall methods run on the COM object rather than in managed code. IEnumerable lets
    /// foreach walk the collection, and DefaultMember names "_Item" as the member that late-bound
    /// indexing uses.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.TypeIdentifierAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("FBBFC775-7140-411D-903A-EEFBBDA3EE0F")]
    [System.Reflection.DefaultMemberAttribute("_Item")]
    
    public interface IRDOUserProperties : System.Collections.IEnumerable
    {
        
        /// <summary>
        /// Name is sent as a BSTR and Type as the integer of an rdoUserPropertyType.
        /// AddToFolderFields and DisplayFormat are sent as VARIANTs; because they are optional on a
        /// ComImport interface, C# callers can leave them out, and Type.Missing is passed instead.
        /// </summary>
        [System.Runtime.InteropServices.DispIdAttribute(0x60020001)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Interface)]
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        RDOUserProperty Add([System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.BStr)] string Name, [System.Runtime.InteropServices.InAttribute()] rdoUserPropertyType Type, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.OptionalAttribute()] object AddToFolderFields, [System.Runtime.InteropServices.InAttribute()] [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.Struct)] [System.Runtime.InteropServices.OptionalAttribute()] object DisplayFormat);
    }


    /// <summary>
    /// Declaration order does not follow value order (RELOP_GE is 3 yet is listed first), so store
    /// and compare these codes by value, never by position.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.PropsRelop")]
    [System.Runtime.InteropServices.GuidAttribute("A6474D44-B18C-4A43-9A40-81C9BE0EB8C6")]
    
    public enum PropsRelop
    {
        
        RELOP_GE = 3,
        
        RELOP_GT = 2,
        
        RELOP_LE = 1,
        
        RELOP_LT = 0,
        
        RELOP_NE = 5,
        
        RELOP_RE = 6,
        
        RELOP_EQ = 4,
        
        /// <summary>
        /// This value lies outside the 0 to 6 run of the other codes, so a range check over 0..6
        /// would reject it.
        /// </summary>
        RELOP_MEMBER_OF_DL = 100,
    }


    /// <summary>
    /// The values cover 0 through 11 without gaps, even though they are declared out of order.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.RestrictionKind")]
    [System.Runtime.InteropServices.GuidAttribute("D73D6E97-1BA2-41A7-9476-879F7DB808C0")]
    
    public enum RestrictionKind
    {
        
        RES_AND = 0,
        
        RES_BITMASK = 6,
        
        RES_COMPAREPROPS = 5,
        
        RES_CONTENT = 3,
        
        RES_EXIST = 8,
        
        RES_NOT = 2,
        
        RES_OR = 1,
        
        RES_PROPERTY = 4,
        
        RES_SIZE = 7,
        
        RES_SUBRESTRICTION = 9,
        
        RES_COMMENT = 10,
        
        RES_COUNT = 11,
    }


    /// <summary>
    /// Both values are passed through unchanged as property identifiers, so they must stay exactly
    /// as written.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.SubRestrictionProp")]
    [System.Runtime.InteropServices.GuidAttribute("EF0CC76C-6F47-46F8-BA65-DEBA1D40FC84")]
    
    public enum SubRestrictionProp
    {
        
        PR_MESSAGE_RECIPIENTS = 0x0E12000D,
        
        PR_MESSAGE_ATTACHMENTS = 0x0E13000D,
    }


    /// <summary>
    /// Unlike most enums here, this one has no GuidAttribute and is identified only by the scope
    /// and name in TypeIdentifierAttribute.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoBusyStatus")]
    
    public enum rdoBusyStatus
    {
        
        olFree = 0,
        
        olTentative = 1,
        
        olBusy = 2,
        
        olOutOfOffice = 3,
        
        olWorkingElsewhere = 4,
    }


    /// <summary>
    /// The values have gaps (no 7, 8, 14, 15, 17, 24, 26 or 27) and some jump to 9029 and above.
    /// They therefore can't index an array or be enumerated by counting upward.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoDefaultFolders")]
    [System.Runtime.InteropServices.GuidAttribute("0710311C-A3F3-4CF1-9407-87439D38C544")]
    
    public enum rdoDefaultFolders
    {
        
        olFolderDeletedItems = 3,
        
        olFolderOutbox = 4,
        
        olFolderSentMail = 5,
        
        olFolderInbox = 6,
        
        olFolderCalendar = 9,
        
        olFolderContacts = 10,
        
        olFolderJournal = 11,
        
        olFolderNotes = 12,
        
        olFolderTasks = 13,
        
        olFolderDrafts = 16,
        
        olPublicFoldersAllPublicFolders = 18,
        
        olFolderConflicts = 19,
        
        olFolderSyncIssues = 20,
        
        olFolderLocalFailures = 21,
        
        olFolderServerFailures = 22,
        
        olFolderJunk = 23,
        
        olFolderRssSubscriptions = 25,
        
        olFolderToDo = 28,
        
        olFolderManagedEmail = 29,
        
        olPublicFoldersFavorites = 9029,
        
        /// <summary>
        /// It is declared after 9029, but its value is 30, which continues the low run.
        /// </summary>
        olFolderSuggestedContacts = 30,
        
        olFolderArchive = 9031,
        
        olFolderAllItemsSearch = 9032,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoGender")]
    
    public enum rdoGender
    {
        
        rdoUnspecified = 0,
        
        /// <summary>
        /// rdoMale is 2 and rdoFemale is 1, the reverse of their declaration order.
        /// </summary>
        rdoMale = 2,
        
        rdoFemale = 1,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoMailingAddress")]
    
    public enum rdoMailingAddress
    {
        
        rdoNone = 0,
        
        rdoHome = 1,
        
        rdoBusiness = 2,
        
        rdoOther = 3,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoMeetingStatus")]
    
    public enum rdoMeetingStatus
    {
        
        olNonMeeting = 0,
        
        olMeeting = 1,
        
        olMeetingReceived = 3,
        
        olMeetingCanceled = 5,
        
        olMeetingRecievedAndCanceled = 7,
        
        /// <summary>
        /// This name shares the value 7 with the line above, so the two names are the same value. A
        /// switch can carry only one of them as a case label, and Enum.ToString on 7 may return
        /// either name.
        /// </summary>
        olMeetingReceivedAndCanceled = 7,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoRecurrenceType")]
    
    public enum rdoRecurrenceType
    {
        
        olRecursDaily = 0,
        
        olRecursWeekly = 1,
        
        olRecursMonthly = 2,
        
        olRecursMonthNth = 3,
        
        /// <summary>
        /// No member has the value 4, so casting 4 to this enum yields an unnamed value.
        /// </summary>
        olRecursYearly = 5,
        
        olRecursYearNth = 6,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoTaskStatus")]
    
    public enum rdoTaskStatus
    {
        
        olTaskNotStarted = 0,
        
        olTaskInProgress = 1,
        
        olTaskComplete = 2,
        
        olTaskWaiting = 3,
        
        olTaskDeferred = 4,
    }


    /// <summary>
    /// This enum is passed as the Type argument of IRDOUserProperties.Add. Its values skip integers
    /// such as 2 and 4, so only the listed codes have names.
    /// </summary>
    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.rdoUserPropertyType")]
    
    public enum rdoUserPropertyType
    {
        
        olOutlookInternal = 0,
        
        olText = 1,
        
        olNumber = 3,
        
        olDateTime = 5,
        
        olYesNo = 6,
        
        olDuration = 7,
        
        olKeywords = 11,
        
        olPercent = 12,
        
        olCurrency = 14,
        
        olFormula = 18,
        
        olCombination = 19,
        
        olInteger = 20,
    }


    [System.Runtime.InteropServices.TypeIdentifierAttribute("2d5e2d34-bed5-4b9f-9793-a31e26e6806e", "Redemption.redDeleteFlags")]
    [System.Runtime.InteropServices.GuidAttribute("6256FFC9-99C6-44CB-86CE-FD6DC182C222")]
    
    public enum redDeleteFlags
    {
        
        dfSoftDelete = 0,
        
        dfMoveToDeletedItems = 1,
        
        dfHardDelete = 2,
    }
}
