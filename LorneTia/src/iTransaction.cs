/*
 * Abstract base for an undoable action: subclasses supply Execute, Undo, Redo, a description and a
 * type; the manager reads Status after Execute and stamps ExecutionTime.
 */
using System;

namespace LorneTia
{
	public abstract class ITransaction
	{
		public abstract void Execute();

		public abstract void Undo();

		public abstract void Redo();

		public abstract string ToString();

		public abstract TransactionType GetTransactionType
		{
			get;
		}

		public TransactionStatus Status
		{
			get
			{
				return m_status;
			}

			set
			{
				m_status = value;
			}
		}

		public DateTime ExecutionTime
		{
			get
			{
				return m_executionTime;
			}

			set
			{
				m_executionTime = value;
			}
		}

		private TransactionStatus m_status;
		private DateTime m_executionTime;
	}
}
