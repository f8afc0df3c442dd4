/*
 * Holds one recurrence exception: its deleted flag, the non-recurring document, an identifier and
 * the original occurrence date kept as a string. The constructors format that date with the
 * invariant culture, while setDtOriginalDate and getDtOriginalDate go through DateTimeUtils with
 * its de-DE formatting and the same pattern.
 */
using System;
using eu.valrelio.vxo.utils;

namespace de.c1.valrelio.jxo.core
{
	public class RecurrenceExceptionImpl : RecurrenceException
	{
		private NonRecurringDocument nonRecurringDocument;
		private bool deleted;
		/// <summary>
		/// Text in the pattern yyyy-MM-dd HH:mm:ss zzz, and null until a date-taking constructor or
		/// setDtOriginalDate sets it.
		/// </summary>
		private string originalDate;
		private string exceptionId;
		
		public RecurrenceExceptionImpl() : base()
		{
		}
		
		public RecurrenceExceptionImpl(DateTime dtOriginalDateTime, NonRecurringDocument nonRecurringDocument)
: base()
		{ this.originalDate= dtOriginalDateTime.ToString("yyyy-MM-dd HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture);;
		this.nonRecurringDocument= nonRecurringDocument;;
		}
		
		public RecurrenceExceptionImpl(DateTime dtOriginalDateTime, NonRecurringDocument nonRecurringDocument, bool deleted)
: base()
		{ this.originalDate= dtOriginalDateTime.ToString("yyyy-MM-dd HH:mm:ss zzz", System.Globalization.CultureInfo.InvariantCulture);;
		this.nonRecurringDocument= nonRecurringDocument;;
		this.deleted= deleted;;
		}
		
		public virtual bool isDeleted()
		{return deleted;
		}
		
		public virtual void setDeleted(bool deleted)
		{this.deleted= deleted;
		}
		
		/// <summary>
		/// Returns the same stored document as getNonRecurringDocument.
		/// </summary>
		public virtual NonRecurringDocument getNewNonRecurringDocument()
		{return nonRecurringDocument;
		}
		
		public virtual NonRecurringDocument getNonRecurringDocument()
		{return nonRecurringDocument;
		}
		
		public virtual void setNonRecurringDocument(NonRecurringDocument nonRecurringDocument)
		{this.nonRecurringDocument= nonRecurringDocument;
		}
		
		public virtual DateTime getDtOriginalDate()
		{
		    DateTime temp;
		    // A null string gives default(DateTime). Otherwise the string is parsed, and text that
		    // does not match the pattern makes ParseExact throw.
		    if (DateTimeUtils.ToDateTime(this.originalDate) == null)
		        temp = new DateTime();
		    else
		        temp = (DateTime)DateTimeUtils.ToDateTime(this.originalDate);
		    return temp;
		    
		}
		
		/// <summary>
		/// DateTimeUtils.ToString maps two fixed date-times to null, which leaves originalDate
		/// null, so the getter then returns default(DateTime).
		/// </summary>
		public virtual void setDtOriginalDate(DateTime originalDate)
		{this.originalDate = DateTimeUtils.ToString(originalDate);}
		
		public virtual string getExceptionId()
		{return exceptionId;
		}
		
		public virtual void setExceptionId(string exceptionId)
		{this.exceptionId= exceptionId;
		}
	}
}
