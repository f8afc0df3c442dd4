namespace de.c1.valrelio.gwc.common.impl
{

	/// <summary>
	/// 
	/// This class is a data transfer class for carrying exceptions.
	/// 
	/// </summary>
	public class ExceptionDataImpl
	{

		private string message;

		/// <summary>
		/// 
		/// @return the message
		/// 
		/// </summary>
		public string getMessage()
		{
			return message;
		}

		/// <summary>
		/// 
		/// @param message
		///            the message to set
		/// 
		/// </summary>
		public void setMessage(string message)
		{
			this.message = message;
		}
	}

}
