/*
 * Base document holding a file name, a DocumentState and a last-modified time, kept as
 * milliseconds since 1970-01-01. The Dt methods convert between that number and DateTime. Equals
 * and GetHashCode compare all three fields.
 */
namespace de.c1.valrelio.jxo.core
{
	using System;

	public class DocumentImpl : Document
	{

		private string filename;
		private long lastModified;
		private DocumentState documentState;

		public string getFilename()
		{
			return filename;
		}

		public void setFilename(string filename)
		{
			this.filename = filename;
		}

		public long getLastModified()
		{
			return lastModified;
		}

		public void setLastModified(long lastModified)
		{
			this.lastModified = lastModified;
		}

		public DateTime? getDtLastModified()
		{
			return TimeFromUnixTimestamp(this.lastModified);
		}

		/// <summary>
		/// Converts the milliseconds to ticks and adds them to the 1970-01-01 epoch. For example,
		/// 86400000 gives 1970-01-02 00:00. The result has DateTimeKind.Unspecified, and a value
		/// outside DateTime's range makes the constructor throw ArgumentOutOfRangeException.
		/// </summary>
		private static DateTime TimeFromUnixTimestamp(long unixTimestamp)
		{
			DateTime epoch = new DateTime(1970, 1, 1);
			long ticks = unixTimestamp * TimeSpan.TicksPerMillisecond;
			return new DateTime(epoch.Ticks + ticks);
		}

		public void setDtLastModified(DateTime dtLastModified)
		{
			TimeSpan sinceEpoch = dtLastModified - new DateTime(1970, 1, 1);

			// The cast drops any fraction of a millisecond, so a DateTime with sub-millisecond
			// ticks does not survive a set-then-get round trip exactly.
			this.lastModified = (long) sinceEpoch.TotalMilliseconds;
		}

		public DocumentState getDocumentState()
		{
			return documentState;
		}

		public void setDocumentState(DocumentState documentState)
		{
			this.documentState = documentState;
		}


		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			result = prime * result + documentState.GetHashCode();
			result = prime * result + (filename == null ? 0 : filename.GetHashCode());
			// Folds the 64-bit value into 32 bits by XORing its high half into its low half.
			result = prime * result + (int)(lastModified ^ (lastModified >> 32));
			return result;
		}


		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			if (this.GetType() != obj.GetType())
			{
				return false;
			}
			DocumentImpl other = (DocumentImpl) obj;
			if (documentState != other.documentState)
			{
				return false;
			}
			if (filename == null)
			{
				if (other.filename != null)
				{
					return false;
				}
			}
			else if (!filename.Equals(other.filename))
			{
				return false;
			}
			if (lastModified != other.lastModified)
			{
				return false;
			}
			return true;
		}


		public override string ToString()
		{
			return "DocumentImpl [filename=" + filename + ", lastModified=" + lastModified + ", documentState=" + documentState + "]";
		}

	}

}
