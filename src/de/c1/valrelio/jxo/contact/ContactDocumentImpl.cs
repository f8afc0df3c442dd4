/*
 * Contact record built on ATMCDocumentImpl: names, company, phone and fax numbers, three
 * addresses, three e-mail slots, homepage, notes body, birthday, gender and a mailing-address
 * selector. Each value has its own field and a plain getter and setter that neither checks nor
 * transforms it. The birthday is the exception: it is kept as a string and converted by
 * DateTimeUtils in the Dt accessors. No Equals or GetHashCode override is added, so two contacts
 * compare by ATMCDocumentImpl's rule alone, whatever their names or addresses.
 */
namespace de.c1.valrelio.jxo.contact
{
	using System;
	using ATMCDocumentImpl = de.c1.valrelio.jxo.core.ATMCDocumentImpl;
	using DateTimeUtils = eu.valrelio.vxo.utils.DateTimeUtils;

	public class ContactDocumentImpl : ATMCDocumentImpl, ContactDocument
	{
		/// <summary>
		/// Every string field starts null, so a getter returns null rather than an empty string for
		/// anything never assigned.
		/// </summary>
		private string title;
		private string firstName;
		private string lastName;
		private string jobTitle;
		private string companyName;
		private string businessPhone;
		private string businessFax;
		private string privatePhone;
		private string privateFax;
		private string mobilePhone;
		// BusinessAddress
		private string businessAddressStreet;
		/// <summary>
		/// The business, private and other address groups each hold a street, post code, city,
		/// state and country as independent strings. Nothing keeps a group complete or copies one
		/// group into another.
		/// </summary>
		private string businessAddressPostCode;
		private string businessAddressCity;
		private string businessAddressState;
		private string businessAddressCountry;
		// private Address
		private string privateAddressStreet;
		private string privateAddressPostCode;
		private string privateAddressCity;
		private string privateAddressState;
		private string privateAddressCountry;
		// otherAdress
		private string otherAddressStreet;
		private string otherAddressPostCode;
		private string otherAddressCity;
		private string otherAddressState;
		private string otherAddressCountry;
		/// <summary>
		/// The three e-mail fields are separate slots with no ordering rule, so email2 can be set
		/// while email is still null.
		/// </summary>
		private string email;
		private string email2;
		private string email3;
		private string homepage;
		private string body;
		/// <summary>
		/// birthday holds the string form. getBirthday and setBirthday pass it through unchanged,
		/// while the Dt accessors convert it.
		/// </summary>
		private string birthday;
		/// <summary>
		/// gender is an int that starts at 0 and has no range check; the meaning of its values is
		/// not defined here.
		/// </summary>
		private int gender;
		// Mailing-Address
		private int selectedMailingAddress;

		/// <summary>
		/// The body is returned exactly as stored, with no conversion step, unlike
		/// MailDocumentImpl's body.
		/// </summary>
		public string getBody()
		{
			return body;
		}

		public void setBody(string body)
		{
			this.body = body;
		}

		public string getBusinessAddressCity()
		{
			return businessAddressCity;
		}

		public void setBusinessAddressCity(string businessAddressCity)
		{
			this.businessAddressCity = businessAddressCity;
		}

		public string getBusinessAddressPostCode()
		{
			return businessAddressPostCode;
		}

		public void setBusinessAddressPostCode(string businessAddressPostCode)
		{
			this.businessAddressPostCode = businessAddressPostCode;
		}

		public string getBusinessAddressState()
		{
			return businessAddressState;
		}

		public void setBusinessAddressState(string businessAddressState)
		{
			this.businessAddressState = businessAddressState;
		}

		public string getBusinessAddressCountry()
		{
			return businessAddressCountry;
		}

		public void setBusinessAddressCountry(string businessAddressCountry)
		{
			this.businessAddressCountry = businessAddressCountry;
		}

		public string getBusinessAddressStreet()
		{
			return businessAddressStreet;
		}

		public void setBusinessAddressStreet(string businessAddressStreet)
		{
			this.businessAddressStreet = businessAddressStreet;
		}

		public string getPrivateAddressStreet()
		{
			return privateAddressStreet;
		}

		public void setPrivateAddressStreet(string privateAddressStreet)
		{
			this.privateAddressStreet = privateAddressStreet;
		}

		public string getPrivateAddressPostCode()
		{
			return privateAddressPostCode;
		}

		public void setPrivateAddressPostCode(string privateAddressPostCode)
		{
			this.privateAddressPostCode = privateAddressPostCode;
		}

		public string getPrivateAddressCity()
		{
			return privateAddressCity;
		}

		public void setPrivateAddressCity(string privateAddressCity)
		{
			this.privateAddressCity = privateAddressCity;
		}

		public string getPrivateAddressState()
		{
			return privateAddressState;
		}

		public void setPrivateAddressState(string privateAddressState)
		{
			this.privateAddressState = privateAddressState;
		}

		public string getPrivateAddressCountry()
		{
			return privateAddressCountry;
		}

		public void setPrivateAddressCountry(string privateAddressCountry)
		{
			this.privateAddressCountry = privateAddressCountry;
		}

		public string getOtherAddressStreet()
		{
			return otherAddressStreet;
		}

		public void setOtherAddressStreet(string otherAddressStreet)
		{
			this.otherAddressStreet = otherAddressStreet;
		}

		public string getOtherAddressPostCode()
		{
			return otherAddressPostCode;
		}

		public void setOtherAddressPostCode(string otherAddressPostCode)
		{
			this.otherAddressPostCode = otherAddressPostCode;
		}

		public string getOtherAddressCity()
		{
			return otherAddressCity;
		}

		public void setOtherAddressCity(string otherAddressCity)
		{
			this.otherAddressCity = otherAddressCity;
		}

		public string getOtherAddressState()
		{
			return otherAddressState;
		}

		public void setOtherAddressState(string otherAddressState)
		{
			this.otherAddressState = otherAddressState;
		}

		public string getOtherAddressCountry()
		{
			return otherAddressCountry;
		}

		public void setOtherAddressCountry(string otherAddressCountry)
		{
			this.otherAddressCountry = otherAddressCountry;
		}

		public string getBusinessFax()
		{
			return businessFax;
		}

		public void setBusinessFax(string businessFax)
		{
			this.businessFax = businessFax;
		}

		public string getBusinessPhone()
		{
			return businessPhone;
		}

		public void setBusinessPhone(string businessPhone)
		{
			this.businessPhone = businessPhone;
		}

		public string getCompanyName()
		{
			return companyName;
		}

		public void setCompanyName(string companyName)
		{
			this.companyName = companyName;
		}

		public string getEmail()
		{
			return email;
		}

		public void setEmail(string email)
		{
			this.email = email;
		}

		public string getEmail2()
		{
			return email2;
		}

		public void setEmail2(string email2)
		{
			this.email2 = email2;
		}

		public string getEmail3()
		{
			return email3;
		}

		public void setEmail3(string email3)
		{
			this.email3 = email3;
		}

		public string getFirstName()
		{
			return firstName;
		}

		public void setFirstName(string firstName)
		{
			this.firstName = firstName;
		}

		public string getHomepage()
		{
			return homepage;
		}

		public void setHomepage(string homepage)
		{
			this.homepage = homepage;
		}

		public string getJobTitle()
		{
			return jobTitle;
		}

		public void setJobTitle(string jobTitle)
		{
			this.jobTitle = jobTitle;
		}

		/// <summary>
		/// First and last names are stored separately and are never combined here into a display
		/// name.
		/// </summary>
		public string getLastName()
		{
			return lastName;
		}

		public void setLastName(string lastName)
		{
			this.lastName = lastName;
		}

		public string getMobilePhone()
		{
			return mobilePhone;
		}

		public void setMobilePhone(string mobilePhone)
		{
			this.mobilePhone = mobilePhone;
		}

		public string getPrivateFax()
		{
			return privateFax;
		}

		public void setPrivateFax(string privateFax)
		{
			this.privateFax = privateFax;
		}

		public string getPrivatePhone()
		{
			return privatePhone;
		}

		public void setPrivatePhone(string privatePhone)
		{
			this.privatePhone = privatePhone;
		}

		/// <summary>
		/// title is a free string, kept apart from jobTitle; neither is derived from the other.
		/// </summary>
		public string getTitle()
		{
			return title;
		}

		public void setTitle(string title)
		{
			this.title = title;
		}

		public string getBirthday()
		{
			return birthday;
		}

		public void setBirthday(string birthday)
		{
			this.birthday = birthday;
		}

		public DateTime getDtBirthday()
		{
			// When DateTimeUtils.ToDateTime yields null, this returns default(DateTime), i.e.
			// DateTime.MinValue. A missing birthday and one that parses to that value therefore
			// look the same here; call getBirthday to see the raw string.
			DateTime? temp = DateTimeUtils.ToDateTime(birthday);
			return (temp == null) ? default(DateTime) : temp.Value;
		}

		public void setDtBirthday(DateTime dtBirthday)
		{
			// Overwrites the string form with whatever DateTimeUtils.ToString produces, so the
			// stored text then follows that utility's format, not any format set earlier through
			// setBirthday.
			this.birthday = DateTimeUtils.ToString(dtBirthday);
		}

		public int getGender()
		{
			return gender;
		}

		public void setGender(int gender)
		{
			this.gender = gender;
		}

		public int getSelectedMailingAddress()
		{
			return selectedMailingAddress;
		}

		/// <summary>
		/// Any int is accepted and stored as is; nothing here ties the value to one of the three
		/// address groups.
		/// </summary>
		public void setSelectedMailingAddress(int selectedMailingAddress)
		{
			this.selectedMailingAddress = selectedMailingAddress;
		}
	}

}
