namespace de.c1.valrelio.jxo.core
{
	/// <summary>
	/// Invitation and timing flags shared by an appointment and a single changed occurrence.
	/// </summary>
	public interface NonRecurringDocument
	{
		bool isSaveWithInvitations();

		void setSaveWithInvitations(bool withInvitations);

		bool getHasInvitations();

		void setHasInvitations(bool hasInvitations);

		/// <summary>
		/// Indicates whether the exception refers to a not past occurrence.
		/// </summary>
		bool isInFuture();

		/// <summary>
		/// Sets whether the exception refers to a not past occurrence.
		/// </summary>
		void setInFuture(bool inFuture);
	}
}
