namespace de.c1.valrelio.gwc.common.impl
{

	using Type = de.c1.valrelio.gwc.common.mapped.Type;

	/// <summary>
	/// 
	/// This class is a data transfer class for carrying commands.
	/// 
	/// </summary>
	public class CommandImpl
	{
		/// <summary>
		/// Any object can be held here, so the receiver must know from the type which concrete data
		/// to expect.
		/// </summary>
		private object commandData;
		private string transactionId;
		private Type type;
		/// <summary>
		/// Name of the script callback to run when the result of this command arrives. It is stored
		/// unchanged and never checked.
		/// </summary>
		private string jsCallbackFunction;

		/// <summary>
		/// 
		/// @return the commandData
		/// 
		/// </summary>
		public object getCommandData()
		{
			return commandData;
		}

		/// <summary>
		/// 
		/// @return the transactionId
		/// 
		/// </summary>
		public string getTransactionId()
		{
			return transactionId;
		}

		/// <summary>
		/// 
		/// @return the type
		/// 
		/// </summary>
		public Type getType()
		{
			return type;
		}

		/// <summary>
		/// 
		/// @param commandData
		///            the commandData to set
		/// 
		/// </summary>
		public void setCommandData(object commandData)
		{
			this.commandData = commandData;
		}

		/// <summary>
		/// 
		/// @param transactionId
		///            the transactionId to set
		/// 
		/// </summary>
		public void setTransactionId(string transactionId)
		{
			this.transactionId = transactionId;
		}

		/// <summary>
		/// 
		/// @param type
		///            the type to set
		/// 
		/// </summary>
		public void setType(Type type)
		{
			this.type = type;
		}

		/// <summary>
		/// 
		/// @param jsCallbackFunction
		///            the jsCallbackFunction to set
		/// 
		/// </summary>
		public void setJsCallbackFunction(string jsCallbackFunction)
		{
			this.jsCallbackFunction = jsCallbackFunction;
		}

		/// <summary>
		/// 
		/// @return the jsCallbackFunction
		/// 
		/// </summary>
		public string getJsCallbackFunction()
		{
			return jsCallbackFunction;
		}
	}
}
