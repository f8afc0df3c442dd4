/*
 * Turns a list of criteria into an Outlook filter string in one pass. GROUP entries open a
 * parenthesised group, and its join operator is kept on a stack and placed between consecutive
 * terms inside it. CLOSE_GROUP removes that join again. Append handles spacing, so no blank
 * follows an opening parenthesis or precedes a closing one. Operator texts come from the
 * configuration part, and a missing text throws a VxoException.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace eu.valrelio.vxo.Core.Search
{
    /// <summary>
    /// Criteria in query order; the texts for operators come from the configuration part.
    /// </summary>
    public class SearchListImpl : List<SearchCriteria>, SearchList
    {
        private ConfigurationPart configurationPart;

        public SearchListImpl(ConfigurationPart configurationPart)
        {
            this.configurationPart = configurationPart;
        }

        /// <summary>
        /// Terms become "[Property] op value". GROUP takes the next two AND/OR entries as the link to
        /// what stands before and the join between its terms: "link (t1 join t2 ...)" up to CLOSE_GROUP.
        /// </summary>
        public string toQueryString()
        {
            StringBuilder sb = new StringBuilder();
            Stack<string> joins = new Stack<string>();
            // True right after a term or a closing parenthesis; a join is inserted only then,
            // never after an explicit operator entry.
            bool afterTerm = false;
            for (int i = 0; i < Count; i++)
            {
                SearchCriteria c = this[i];
                LogicalOperator lo = c.getLogicalOperator();
                if (c.getProperty() != null)
                {
                    // Outside any group the stack is empty and no join is inserted, so adjacent
                    // terms there need explicit operator entries.
                    if (afterTerm && joins.Count > 0)
                    {
                        Append(sb, joins.Peek());
                    }
                    Append(sb, "[" + c.getProperty() + "] " + Text(c.getOperator()) + " " + c.getValue());
                    afterTerm = true;
                }
                else if (lo == LogicalOperator.GROUP)
                {
                    // Each header found is consumed by ++i, and a missing one defaults to AND.
                    // Example with the texts of LogicalOperators(): a term followed by [GROUP, OR,
                    // AND, t1, t2, CLOSE_GROUP] yields "term OR (t1 AND t2)".
                    string link = Text(IsGroupHeader(i + 1) ? this[++i].getLogicalOperator() : LogicalOperator.AND);
                    string join = Text(IsGroupHeader(i + 1) ? this[++i].getLogicalOperator() : LogicalOperator.AND);
                    // The link is left out for a group that opens the query.
                    if (sb.Length > 0)
                    {
                        Append(sb, link);
                    }
                    Append(sb, Text(lo));
                    joins.Push(join);
                    // Reset so the first term in the group gets no join before it.
                    afterTerm = false;
                }
                else
                {
                    // A CLOSE_GROUP without an open group still writes its text but pops nothing.
                    if (lo == LogicalOperator.CLOSE_GROUP && joins.Count > 0)
                    {
                        joins.Pop();
                    }
                    Append(sb, Text(lo));
                    // After a closing parenthesis the next term gets the current join; after AND,
                    // OR, NOT or an opening parenthesis it does not.
                    afterTerm = lo == LogicalOperator.RIGHT_PARENTHESIS || lo == LogicalOperator.CLOSE_GROUP;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// True only for an operator-only entry holding AND or OR; an index past the end gives
        /// false.
        /// </summary>
        private bool IsGroupHeader(int i)
        {
            if (i >= Count || this[i].getProperty() != null)
            {
                return false;
            }
            LogicalOperator lo = this[i].getLogicalOperator();
            return lo == LogicalOperator.AND || lo == LogicalOperator.OR;
        }

        private static void Append(StringBuilder sb, string text)
        {
            // Example: "t1" after "(" gives "(t1", ")" after "t2" gives "t2)", and "AND" after
            // "t1" gives "t1 AND".
            if (sb.Length > 0 && sb[sb.Length - 1] != '(' && text != ")")
            {
                sb.Append(' ');
            }
            sb.Append(text);
        }

        private string Text(LogicalOperator lo)
        {
            string text = configurationPart.getSearchCriteriaLogicalOperatorStringFor(lo);
            if (text == null)
            {
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_ERROR, new ArgumentException("No query text for logical operator " + lo));
            }
            return text;
        }

        private string Text(Operator op)
        {
            string text = configurationPart.getSearchCriteriaOperatorStringFor(op);
            if (text == null)
            {
                throw new VxoException(Consts.MessageID.DOCUMENT_SERVICE_SEARCH_ERROR, new ArgumentException("No query text for operator " + op));
            }
            return text;
        }
    }
}
