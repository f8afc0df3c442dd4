/*
 * Internal record of a pending command: its data as a string, a job id, a transaction id and a
 * Type. Unset fields read as null, or as 0 for jobId, and no setter checks its input.
 */
namespace de.c1.valrelio.gwc.common.mapped.impl
{
	internal class PendingCommandsImpl
	{
		private string commandData;
		private long jobId;
		private string transactionId;
		private Type type;

		public string getCommandData()
		{
			return commandData;
		}

		public void setCommandData(string commandData)
		{
			this.commandData = commandData;
		}

		public long getJobId()
		{
			return jobId;
		}

		public void setJobId(long jobId)
		{
			this.jobId = jobId;
		}

		public string getTransactionId()
		{
			return transactionId;
		}

		public void setTransactionId(string transactionId)
		{
			this.transactionId = transactionId;
		}

		public Type getType()
		{
			return type;
		}

		public void setType(Type type)
		{
			this.type = type;
		}
	}

}
