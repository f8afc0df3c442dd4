using System;
using de.c1.valrelio.jxo.core;

namespace de.c1.valrelio.jxo.contact
{
	/// <summary> 
	/// Contact document.
	/// </summary>
	public interface ContactDocument : ATMCDocument
	{
		/// <summary> 
		/// Returns body.<br> 
		/// 
		/// @return  the body 
		/// </summary>
		string getBody();

		/// <summary> 
		/// Sets body.<br> 
		/// 
		/// @param body  the body to set 
		/// </summary>
		void setBody(string body);

		/// <summary> 
		/// @return Returns the businessAddressCity.<br>
		/// </summary>
		string getBusinessAddressCity();

		/// <summary>
		/// @param businessAddressCity The businessAddressCity to set.
		/// </summary>
		void setBusinessAddressCity(string businessAddressCity);

		/// <summary>
		/// @return Returns the businessAddressPostCode.
		/// </summary>
		string getBusinessAddressPostCode();

		/// <summary>
		/// @param businessAddressPostCode The businessAddressPostCode to set.
		/// </summary>
		void setBusinessAddressPostCode(string businessAddressPostCode);

		/// <summary>
		/// @return Returns the businessAddressState.
		/// </summary>
		string getBusinessAddressState();

		/// <summary>
		/// @param businessAddressState The businessAddressState to set.
		/// </summary>
		void setBusinessAddressState(string businessAddressState);

		/// <summary>
		/// @return Returns the businessAddressCountry.
		/// </summary>
		string getBusinessAddressCountry();

		/// <summary>
		/// @param businessAddressCountry The businessAddressCountry to set.
		/// </summary>
		void setBusinessAddressCountry(string businessAddressCountry);

		/// <summary>
		/// @return Returns the businessAddressStreet.
		/// </summary>
		string getBusinessAddressStreet();

		/// <summary>
		/// @param businessAddressStreet The businessAddressStreet to set.
		/// </summary>
		void setBusinessAddressStreet(string businessAddressStreet);

		/// <summary>
		/// @return Returns the privateAddressCity.
		/// </summary>
		string getPrivateAddressCity();

		/// <summary>
		/// @param privateAddressCity The privateAddressCity to set.
		/// </summary>
		void setPrivateAddressCity(string privateAddressCity);

		/// <summary>
		/// @return Returns the privateAddressPostCode.
		/// </summary>
		string getPrivateAddressPostCode();

		/// <summary>
		/// @param privateAddressPostCode The privateAddressPostCode to set.
		/// </summary>
		void setPrivateAddressPostCode(string privateAddressPostCode);

		/// <summary>
		/// @return Returns the privateAddressState.
		/// </summary>
		string getPrivateAddressState();

		/// <summary>
		/// @param privateAddressState The privateAddressState to set.
		/// </summary>
		void setPrivateAddressState(string privateAddressState);

		/// <summary>
		/// @return Returns the privateAddressCountry.
		/// </summary>
		string getPrivateAddressCountry();

		/// <summary>
		/// @param privateAddressCountry The privateAddressCountry to set.
		/// </summary>
		void setPrivateAddressCountry(string privateAddressCountry);

		/// <summary>
		/// @return Returns the privateAddressStreet.
		/// </summary>
		string getPrivateAddressStreet();

		/// <summary>
		/// @param privateAddressStreet The privateAddressStreet to set.
		/// </summary>
		void setPrivateAddressStreet(string privateAddressStreet);

		/// <summary>
		/// @return Returns the otherAddressCity.
		/// </summary>
		string getOtherAddressCity();

		/// <summary>
		/// @param otherAddressCity The otherAddressCity to set.
		/// </summary>
		void setOtherAddressCity(string otherAddressCity);

		/// <summary>
		/// @return Returns the otherAddressPostCode.
		/// </summary>
		string getOtherAddressPostCode();

		/// <summary>
		/// @param otherAddressPostCode The otherAddressPostCode to set.
		/// </summary>
		void setOtherAddressPostCode(string otherAddressPostCode);

		/// <summary>
		/// @return Returns the otherAddressState.
		/// </summary>
		string getOtherAddressState();

		/// <summary>
		/// @param otherAddressState The otherAddressState to set.
		/// </summary>
		void setOtherAddressState(string otherAddressState);

		/// <summary>
		/// @return Returns the otherAddressCountry.
		/// </summary>
		string getOtherAddressCountry();

		/// <summary>
		/// @param otherAddressCountry The otherAddressCountry to set.
		/// </summary>
		void setOtherAddressCountry(string otherAddressCountry);

		/// <summary>
		/// @return Returns the otherAddressStreet.
		/// </summary>
		string getOtherAddressStreet();

		/// <summary>
		/// @param otherAddressStreet The otherAddressStreet to set.
		/// </summary>
		void setOtherAddressStreet(string otherAddressStreet);

		/// <summary> 
		/// Returns business fax number.<br> 
		/// 
		/// @return  business fax number 
		/// </summary>
		string getBusinessFax();

		/// <summary> 
		/// Sets business fax number.<br> 
		/// 
		/// @param businessFax  business fax number to set 
		/// </summary>
		void setBusinessFax(string businessFax);

		/// <summary> 
		/// Returns business phone.<br> 
		/// 
		/// @return  the businessPhone 
		/// </summary>
		string getBusinessPhone();

		/// <summary> 
		/// Sets business phone.<br> 
		/// 
		/// @param businessPhone  the businessPhone to set 
		/// </summary>
		void setBusinessPhone(string businessPhone);

		/// <summary> 
		/// Returns company name.<br> 
		/// 
		/// @return  the companyName 
		/// </summary>
		string getCompanyName();

		/// <summary> 
		/// Sets company name.<br> 
		/// 
		/// @param companyName  the companyName to set 
		/// </summary>
		void setCompanyName(string companyName);

		/// <summary> 
		/// Returns email.<br> 
		/// 
		/// @return  the email 
		/// </summary>
		string getEmail();

		/// <summary> 
		/// Sets email.<br> 
		/// 
		/// @param email  the email to set 
		/// </summary>
		void setEmail(string email);

		/// <summary> 
		/// Returns another email.<br> 
		/// 
		/// @return  the email2 
		/// </summary>
		string getEmail2();

		/// <summary> 
		/// Sets another email.<br> 
		/// 
		/// @param email2  the email2 to set 
		/// </summary>
		void setEmail2(string email2);

		/// <summary> 
		/// Returns another email.<br> 
		/// 
		/// @return  the email3 
		/// </summary>
		string getEmail3();

		/// <summary> 
		/// Sets another email.<br> 
		/// 
		/// @param email3  the email3 to set 
		/// </summary>
		void setEmail3(string email3);

		/// <summary> 
		/// Returns first name.<br> 
		/// 
		/// @return  the firstName 
		/// </summary>
		string getFirstName();

		/// <summary> 
		/// Sets first name.<br> 
		/// 
		/// @param firstName  the firstName to set 
		/// </summary>
		void setFirstName(string firstName);

		/// <summary> 
		/// Returns homepage externalUrl.<br> 
		/// 
		/// @return  the homepage 
		/// </summary>
		string getHomepage();

		/// <summary> 
		/// Sets homepage externalUrl.<br> 
		/// 
		/// @param homepage  the homepage to set 
		/// </summary>
		void setHomepage(string homepage);

		/// <summary> 
		/// Returns job title.<br> 
		/// 
		/// @return  the jobTitle 
		/// </summary>
		string getJobTitle();

		/// <summary> 
		/// Sets job title.<br> 
		/// 
		/// @param jobTitle  the jobTitle to set 
		/// </summary>
		void setJobTitle(string jobTitle);

		/// <summary> 
		/// Returns last name.<br> 
		/// 
		/// @return  the lastName 
		/// </summary>
		string getLastName();

		/// <summary> 
		/// Sets last name.<br> 
		/// 
		/// @param lastName  the lastName to set 
		/// </summary>
		void setLastName(string lastName);

		/// <summary> 
		/// Returns mobile phone.<br> 
		/// 
		/// @return  the mobilePhone 
		/// </summary>
		string getMobilePhone();

		/// <summary> 
		/// Sets mobile phone.<br> 
		/// 
		/// @param mobilePhone  the mobilePhone to set 
		/// </summary>
		void setMobilePhone(string mobilePhone);

		/// <summary> 
		/// Returns private fax.<br> 
		/// 
		/// @return  the privateFax 
		/// </summary>
		string getPrivateFax();

		/// <summary> 
		/// Sets private fax.<br> 
		/// 
		/// @param privateFax  the privateFax to set 
		/// </summary>
		void setPrivateFax(string privateFax);

		/// <summary> 
		/// Returns private phone.<br> 
		/// 
		/// @return  the privatePhone 
		/// </summary>
		string getPrivatePhone();

		/// <summary> 
		/// Sets private phone.<br> 
		/// 
		/// @param privatePhone  the privatePhone to set 
		/// </summary>
		void setPrivatePhone(string privatePhone);

		/// <summary> 
		/// Returns title.<br> 
		/// 
		/// @return  the title 
		/// </summary>
		string getTitle();

		/// <summary> 
		/// Sets title.<br> 
		/// 
		/// @param title  the title to set 
		/// </summary>
		void setTitle(string title);

		/// <summary> 
		/// Returns dt birthday.<br> 
		/// 
		/// @return  the dtBirthday 
		/// </summary>
		DateTime getDtBirthday();

		/// <summary> 
		/// Sets dt birthday.<br> 
		/// 
		/// @param dtBirthday  the dtBirthday to set 
		/// </summary>
		void setDtBirthday(DateTime dtBirthday);

		/// <summary>
		/// Gender is an int code; no values are defined here.
		/// </summary>
		int getGender();

		void setGender(int gender);

		/// <summary>
		/// Picks which of the business, private or other addresses is used for mailing, as an int
		/// code.
		/// </summary>
		int getSelectedMailingAddress();

		void setSelectedMailingAddress(int selectedMailingAddress);
	}

}
