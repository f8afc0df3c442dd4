/*
 * Possible outcomes a CommandResult reports for a command.
 */
namespace de.c1.valrelio.gwc.common
{
	public enum ResultState
	{
		COMPLETED,PENDING,FAILURE,CANCELED
	}
}
