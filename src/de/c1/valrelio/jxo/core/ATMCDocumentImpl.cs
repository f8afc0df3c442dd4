/*
 * Adds an id, an externalId, an owner, a folder and a private flag on top of DocumentImpl, and is
 * the base of the contact, mail and task documents. Two instances are equal only when
 * DocumentImpl's fields match and externalId and isPrivate also match. The id, owner and folder
 * are not compared, and subclasses that add no override of their own inherit this rule.
 */
namespace de.c1.valrelio.jxo.core
{

	public class ATMCDocumentImpl : DocumentImpl, ATMCDocument
	{
		private string id;
		private string externalId;
		private string owner;
		private string folder;
		private bool isPrivate;

		public string getId()
		{
			return id;
		}

		public void setId(string id)
		{
			this.id = id;
		}

		public string getExternalId()
		{
			return externalId;
		}

		public void setExternalId(string externalId)
		{
			this.externalId = externalId;
		}

		public string getOwner()
		{
			return owner;
		}

		public void setOwner(string owner)
		{
			this.owner = owner;
		}

		public string getFolder()
		{
			return folder;
		}

		public void setFolder(string folder)
		{
			this.folder = folder;
		}

		public bool getPrivate()
		{
			return isPrivate;
		}

		public void setPrivate(bool isPrivate)
		{
			this.isPrivate = isPrivate;
		}

		public override int GetHashCode()
		{
			int prime = 31;
			int result = base.GetHashCode();
			result = prime * result + (externalId == null ? 0 : externalId.GetHashCode());
			// Each flag value adds its own fixed constant, so true and false lead to different
			// hashes.
			result = prime * result + (isPrivate ? 1231 : 1237);
			return result;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			// base.Equals already rejects null and a different runtime type, so obj is non-null
			// past this point. The type check below repeats that test before the cast.
			if (!base.Equals(obj))
			{
				return false;
			}
			if (this.GetType() != obj.GetType())
			{
				return false;
			}
			ATMCDocumentImpl other = (ATMCDocumentImpl) obj;
			if (externalId == null)
			{
				if (other.externalId != null)
				{
					return false;
				}
			}
			else if (!externalId.Equals(other.externalId))
			{
				return false;
			}
			if (isPrivate != other.isPrivate)
			{
				return false;
			}
			return true;
		}

		public override string ToString()
		{
			return "ATMCDocumentImpl [id=" + id + ", externalId=" + externalId + ", owner=" + owner + ", folder=" + folder + ", toString()=" + base.ToString() + "]";
		}
	}
}
