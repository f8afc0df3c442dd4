namespace de.c1.valrelio.gwc.common
{
	using Type = de.c1.valrelio.gwc.common.mapped.Type;

	/// <summary>
	/// Represents the result of executing command. The result may be used to:
	/// <ol>
	/// <li>Indicate the outcome of executing the command
	/// <li>Return to the caller the value resulting from executing the command,
	/// in the case of commands performing a processing which produces
	/// an output, such as retrieving emails matching some criteria
	/// <li>Inform the caller of an exception which may have occurred
	/// during the processing of the command
	/// </ol>
	/// </summary>
	public interface CommandResult
	{
		/// <summary>
		/// @return unique identifier of the command
		/// </summary>
		string getTransactionId();

		/// <param name="transactionId">
		///            unique identifier of the command </param>
		void setTransactionId(string transactionId);

		/// <summary>
		/// @return value indicating the outcome of the command 
		/// </summary>
		ResultState getState();

		/// <param name="state">
		///            value indicating the outcome of the command </param>
		void setState(ResultState state);

		/// <summary>
		/// @return type of the command 
		/// </summary>
		Type getType();

		/// <param name="type">
		///            type of the command </param>
		void setType(Type type);

		/// <summary>
		/// @return object returned as a result of performing the command, e.g.
		/// set of emails matching some matching criteria etc.
		/// </summary>
		object getResult();

		/// <param name="result">
		///            object returned as result of performing the command, e.g.
		///            set of emails matching some matching criteria etc. </param>
		void setResult(object result);
	}

}
