/*
 * Collects the building blocks of searches: the default texts for operators, maps from search keys
 * to item property names, and factories for criteria. It also formats values for Outlook filter
 * strings and builds a Redemption MAPI table restriction on mail by delivery time, read state and
 * sender. getSearchCriteria formats the value when the criterion is created, through the
 * property's SearchValueObject and ToFilterValue. generateMapiTableFilter takes its date bounds as
 * strings in FilterDateFormat and its sender data from an ActiveXSearchObjects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Redemption;

namespace eu.valrelio.vxo.Core.Search
{
    /// <summary>
    /// Builds search criteria and the filter texts for item Find and for the MAPI table restriction.
    /// </summary>
    public class SearchUtils
    {
        /// <summary>
        /// Used both for writing dates into filter text and for parsing the bounds of the MAPI
        /// restriction, so date strings passed to the restriction must have exactly this form.
        /// </summary>
        public const string FilterDateFormat = "yyyy-MM-dd HH:mm:ss";

        private const int PR_MESSAGE_DELIVERY_TIME = 0x0E060040;
        private const int PR_READ = 0x0E69000B;
        private const int PT_UNICODE = 0x001F;

        /// <summary>
        /// Session, folders and names a search needs, created once at the start of a search.
        /// </summary>
        public class ActiveXSearchObjects
        {
            public RDOSession rdoSession;
            public RDOFolder firstFolder;
            public MAPIUtils utils;
            /// <summary>
            /// Tag of the sender property; its type half is replaced when the restriction is built.
            /// </summary>
            public int propId;
            public List<string> ignoreFolders;
            public int folderType;
            public string filter;
            public bool filterContainsSMTPSender;
            public List<string> senderAddresses;
        }

        /// <summary>
        /// Builds a new dictionary on each call, so callers may change it. GROUP and CLOSE_GROUP
        /// share their texts with the two parentheses.
        /// </summary>
        public static Dictionary<LogicalOperator, string> LogicalOperators()
        {
            return new Dictionary<LogicalOperator, string>()
            {
                { LogicalOperator.AND, "AND" },
                { LogicalOperator.OR, "OR" },
                { LogicalOperator.NOT, "NOT" },
                { LogicalOperator.LEFT_PARENTHESIS, "(" },
                { LogicalOperator.RIGHT_PARENTHESIS, ")" },
                { LogicalOperator.GROUP, "(" },
                { LogicalOperator.CLOSE_GROUP, ")" }
            };
        }

        public static Dictionary<Operator, string> Operators()
        {
            return new Dictionary<Operator, string>()
            {
                { Operator.EQUALS, "=" },
                { Operator.UNEQUAL, "<>" },
                { Operator.GREATER_THAN, ">" },
                { Operator.LESS_THAN, "<" },
                { Operator.GREATER_OR_EQUALS, ">=" },
                { Operator.LESS_OR_EQUALS, "<=" }
            };
        }

        /// <summary>
        /// Returns a fresh map on each call, so MailSearchProperties can add keys to its copy
        /// without touching other searches.
        /// </summary>
        public static Dictionary<string, SearchValueObject> ContactSearchProperties()
        {
            Dictionary<string, SearchValueObject> map = new Dictionary<string, SearchValueObject>();
            // Importance 1 is normal; private maps to the item's sensitivity (2 private, 0 normal).
            map.Add(SearchProperty.EXTERNALID, new SearchValueObjectImpl(Consts.Outlook.ExternalIdName));
            map.Add(SearchProperty.PRIORITY, new SearchValueObjectImpl("Importance"));
            map.Add(SearchProperty.IS_PRIVATE, new SearchValueObjectImpl("Sensitivity",
                new Dictionary<object, object>() { { true, 2 }, { false, 0 } }));
            return map;
        }

        public static Dictionary<string, SearchValueObject> MailSearchProperties()
        {
            // Starts from the contact map, so mail searches also accept EXTERNALID, PRIORITY and
            // IS_PRIVATE; adding a key that is already there would throw.
            Dictionary<string, SearchValueObject> map = ContactSearchProperties();
            map.Add("DATETIME_RECEIVED", new SearchValueObjectImpl("ReceivedTime"));
            map.Add("DATETIME_SENT", new SearchValueObjectImpl("SentOn"));
            map.Add("IS_UNREAD", new SearchValueObjectImpl("UnRead"));
            map.Add("SENDER", new SearchValueObjectImpl(Consts.Outlook.SMTPSenderAddressName));
            map.Add("SEND_TO", new SearchValueObjectImpl("To"));
            map.Add("COPY_TO", new SearchValueObjectImpl("CC"));
            map.Add("BLINDCOPY_TO", new SearchValueObjectImpl("BCC"));
            return map;
        }

        public static SearchCriteria getSearchCriteria(LogicalOperator logicalOperator)
        {
            return new SearchCriteriaImpl(logicalOperator);
        }

        /// <summary>
        /// The value text is made at once, so one property can stand in a list several times.
        /// </summary>
        public static SearchCriteria getSearchCriteria(ConfigurationPart cp, string propertyKey, Operator op, object value)
        {
            // A missing property map and an unknown key end in the same VxoException.
            SearchValueObject svo = null;
            if (cp.getSearchCriteriaProperties() == null || !cp.getSearchCriteriaProperties().TryGetValue(propertyKey, out svo))
            {
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_ERROR, new ArgumentException("Unknown search property " + propertyKey));
            }
            // setValue changes the SearchValueObject held by the configuration part itself, not a
            // copy.
            svo.setValue(value);
            return new SearchCriteriaImpl(svo.getPropertyName(), op, svo.toValueString(), value);
        }

        /// <summary>
        /// Value text of a filter: 'text' (quotes doubled), 'yyyy-MM-dd HH:mm:ss', True/False, numbers.
        /// </summary>
        public static string ToFilterValue(object value)
        {
            // Null becomes an empty quoted string, not a null literal.
            if (value == null)
            {
                return "''";
            }
            if (value is DateTime)
            {
                return "'" + ((DateTime)value).ToString(FilterDateFormat, CultureInfo.InvariantCulture) + "'";
            }
            if (value is bool)
            {
                return (bool)value ? "True" : "False";
            }
            // Numbers use the invariant culture, so 1.5 is written as 1.5 in any locale; enums are
            // excluded and fall through to their quoted name.
            if (value is IFormattable && !(value is Enum))
            {
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            }
            // Example: O'Brien becomes 'O''Brien'.
            return "'" + value.ToString().Replace("'", "''") + "'";
        }

        /// <summary>
        /// Restriction: lowerDate &lt;= delivery time &lt;= upperDate [AND unread] AND (sender = senderAddresses[0] OR ...).
        /// </summary>
        public static void generateMapiTableFilter(TableFilter filter, ActiveXSearchObjects axso, string lowerDate, string upperDate)
        {
            // The top-level AND always holds the two delivery-time bounds; the other parts are
            // added only when needed.
            RestrictionAnd and = (RestrictionAnd)filter.SetKind(RestrictionKind.RES_AND);
            SetProperty(and.Add(RestrictionKind.RES_PROPERTY), PR_MESSAGE_DELIVERY_TIME, PropsRelop.RELOP_GE, ParseFilterDate(lowerDate));
            SetProperty(and.Add(RestrictionKind.RES_PROPERTY), PR_MESSAGE_DELIVERY_TIME, PropsRelop.RELOP_LE, ParseFilterDate(upperDate));
            // Unread is detected by finding this exact substring in the Find filter text, so other
            // spacing or "[UnRead] = False" adds no read restriction.
            if (axso.filter != null && axso.filter.Contains("[UnRead] = True"))
            {
                // PR_READ equal to false selects unread messages.
                SetProperty(and.Add(RestrictionKind.RES_PROPERTY), PR_READ, PropsRelop.RELOP_EQ, false);
            }
            if (axso.senderAddresses != null && axso.senderAddresses.Count > 0)
            {
                RestrictionOr or = (RestrictionOr)and.Add(RestrictionKind.RES_OR);
                foreach (string address in axso.senderAddresses)
                {
                    // Keeps the property id half of propId and forces the Unicode string type: a
                    // propId of 0x8001001E becomes 0x8001001F.
                    SetProperty(or.Add(RestrictionKind.RES_PROPERTY), (axso.propId & unchecked((int)0xFFFF0000)) | PT_UNICODE, PropsRelop.RELOP_EQ, address);
                }
            }
        }

        /// <summary>
        /// Each child restriction comes back as object and is cast to RestrictionProperty before
        /// its tag, relation and value are set.
        /// </summary>
        private static void SetProperty(object restriction, int propTag, PropsRelop relop, object value)
        {
            RestrictionProperty property = (RestrictionProperty)restriction;
            property.ulPropTag = propTag;
            property.relop = relop;
            property.lpProp = value;
        }

        private static DateTime ParseFilterDate(string date)
        {
            // Throws FormatException when the text does not match FilterDateFormat exactly.
            return DateTime.ParseExact(date, FilterDateFormat, CultureInfo.InvariantCulture);
        }
    }
}
