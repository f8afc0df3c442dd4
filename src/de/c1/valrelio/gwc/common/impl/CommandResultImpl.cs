/*
 * Carries one command's outcome: a result object, a transaction id, a Type and a ResultState. The
 * fields are public and also have setters, so either path can fill them. Equals and GetHashCode
 * compare by value over these four fields, so two separately built results match when all four
 * agree.
 */
namespace de.c1.valrelio.gwc.common.impl
{

	using Type = de.c1.valrelio.gwc.common.mapped.Type;


	/// <summary>
	/// 
	/// The implementation for the CommandResult structure
	/// 
	/// </summary>
	public class CommandResultImpl : CommandResult
	{

		/// <summary>
		/// GetHashCode reads these public, mutable fields. Changing one after the object is placed
		/// in a hash-based collection leaves it under its old hash, and lookups then miss it.
		/// </summary>
		public object result;
		public string transactionId;
		public Type type;
		public ResultState state;

		public object getResult()
		{
			return result;
		}


		public ResultState getState()
		{
			return state;
		}


		public string getTransactionId()
		{
			return transactionId;
		}


		public Type getType()
		{
			return type;
		}

		/// <summary>
		/// 
		/// @param result
		///            the result to set
		/// 
		/// </summary>
		public void setResult(object result)
		{
			this.result = result;
		}

		/// <summary>
		/// 
		/// @param state
		///            the state to set
		/// 
		/// </summary>
		public void setState(ResultState state)
		{
			this.state = state;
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

		public override int GetHashCode()
		{
			int prime = 31;
			int hash = 1;
			// The fields are folded in by multiplying by 31 at each step. A null result or
			// transactionId adds 0, so two results with nulls in the same places hash alike.
			hash = prime * hash + (this.result == null ? 0 : this.result.GetHashCode());
			hash = prime * hash + this.state.GetHashCode();
			hash = prime * hash + (transactionId == null ? 0 : transactionId.GetHashCode());
			hash = prime * hash + type.GetHashCode();
			return hash;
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
			// The runtime types must match exactly, so an instance of a subclass never equals a
			// plain CommandResultImpl, even when all field values are the same.
			if (this.GetType() != obj.GetType())
			{
				return false;
			}
			CommandResultImpl other = (CommandResultImpl) obj;
			if (result == null)
			{
				if (other.result != null)
				{
					return false;
				}
			}
			else if (!result.Equals(other.result))
			{
				return false;
			}
			if (!state.Equals(other.state))
			{
				return false;
			}
			if (transactionId == null)
			{
				if (other.transactionId != null)
				{
					return false;
				}
			}
			else if (!transactionId.Equals(other.transactionId))
			{
				return false;
			}
			if (!type.Equals(other.type))
			{
				return false;
			}
			return true;
		}
	}
}
