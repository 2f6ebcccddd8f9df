/*
 * Keeps two lists of actions, undo and redo, each used as a stack whose last element is the top,
 * plus a marker recording which undo top counts as the saved state. ExecuteTransaction runs an
 * action, and if it succeeds its type decides whether it is pushed on the undo list, wipes
 * history, or moves the marker; Undo and Redo move actions between the lists. IsClean compares the
 * marker with the undo top, and ExecuteTransaction, Undo and Redo capture IsClean first and raise
 * OnCleanStateChanged only when it differs afterwards. Listeners also get TransactionExecuted and
 * OnMessage for each action.
 */
using System;
using System.Collections.Generic;

namespace LorneTia
{
	/// <summary>
	/// Runs action and dirty states
	/// danger Should be a one time global; can't handle multiple documents
	/// </summary>
	public class TransactionManager
	{
        /// <summary>
        /// bUndo is true when the action was just undone and false after Execute or Redo.
        /// </summary>
        public delegate void TransactionExecutedHandler(ITransaction cTransaction, bool bUndo);

        public event TransactionExecutedHandler TransactionExecuted;

        public event MessageEventHandler OnMessage;

        public event EventHandler OnCleanStateChanged;

        public TransactionManager()
        {
        }

        private List<ITransaction> m_undoCommands = new List<ITransaction>();
        private List<ITransaction> m_redoCommands = new List<ITransaction>();

        /// <summary>
        /// Undo-list entry that was on top at the last clean point; null means an empty undo list
        /// is clean.
        /// </summary>
        private ITransaction m_lastCleanCommand;
        /// <summary>
        /// Private and never pushed onto either list, so using it as the marker keeps IsClean false
        /// until the marker is moved again.
        /// </summary>
        private UndoImpossibleTransaction m_forcedDirtyTransaction = new UndoImpossibleTransaction();

        public int UndoCount
        {
            get { return m_undoCommands.Count; }
        }

        public int RedoCount
        {
            get { return m_redoCommands.Count; }
        }

        public bool IsClean
        {
            get
            {
                // Reference comparison: with no marker and an empty list both sides are null, so
                // the document counts as clean. If the marker entry is undone, the top differs and
                // the document reads dirty until it is redone.
                return m_lastCleanCommand == Top(m_undoCommands);
            }
        }


        /// <summary>
		/// Clear all undo/redo info
		/// </summary>
        public void Clear()
        {
            // The clean marker is left as is, so afterwards IsClean is true only if the marker was
            // null; no events are raised.
            m_undoCommands.Clear();
            m_redoCommands.Clear();            
        }

		/// <summary>
		/// Set so that redo can't happen
		/// </summary>
        public void ClearRedoCommands()
        {
            m_redoCommands.Clear();
        }

		/// <summary>
		/// Set so that IsClean() returns true
		/// </summary>
        public void CleanDirtyState()
        {
            // Raises no event by itself; the Cleans case in ExecuteTransaction gets its event from
            // the comparison after the switch.
            m_lastCleanCommand = Top(m_undoCommands);            
        }

		/// <summary>
		/// Execute the transaction, appropriately manage the redo buffer, etc.
		/// <returns>Execution status</returns>
		/// </summary>
        public TransactionStatus ExecuteTransaction(ITransaction transaction)
        {
            // Matches only the exact runtime type, so a subclass of a disabled type still runs. A
            // disabled action is never executed and leaves history untouched.
            if (m_disabledTransactions.Contains(transaction.GetType()))
            {
                MessageEventArgs cEventArgs = new MessageEventArgs("Transaction Type Disabled: " + transaction.GetType().ToString());
                if (OnMessage != null)
                    OnMessage(this, cEventArgs);
                return TransactionStatus.Cancelled;
            }

            transaction.Execute();
            // Stamped even when the action then reports a status other than Success.
            transaction.ExecutionTime = System.DateTime.Now;
            TransactionStatus cStatus = transaction.Status;

            // An unsuccessful action changes no history and fires no events.
            if (cStatus != TransactionStatus.Success)
                return cStatus;

            // Taken after Execute but before the switch, so only the history changes below decide
            // whether OnCleanStateChanged fires.
            bool bInitialCleanState = IsClean;

            switch (transaction.GetTransactionType)
            {
                case TransactionType.Standard:                    
                    // A new action makes the redo list stale.
                    m_redoCommands.Clear();
                    Push(transaction, m_undoCommands);                    
                    break;
                case TransactionType.NoDirty:
                    bool bWasClean = IsClean;
                    m_redoCommands.Clear();
                    Push(transaction, m_undoCommands);
                    // Example: marker on A, top A; pushing B moves the marker to B, so IsClean
                    // stays true. If the document was already dirty the marker stays put and it
                    // remains dirty.
                    if (bWasClean)
                        m_lastCleanCommand = Top(m_undoCommands);
                    break;
                // Not pushed: the current undo top becomes the clean point and history is kept.
                case TransactionType.Cleans:
                    CleanDirtyState();
                    break;
                // Sets the marker to null, which equals Top of the now empty list, so the document
                // ends clean.
                case TransactionType.CleansUndoImpossible:
                    m_redoCommands.Clear();
                    m_undoCommands.Clear();
                    m_lastCleanCommand = null;
                    break;
                // Empties history but points the marker at the private forced-dirty instance, so
                // the document ends dirty.
                case TransactionType.UndoImpossible:
                    m_redoCommands.Clear();
                    m_undoCommands.Clear();
                    m_lastCleanCommand = m_forcedDirtyTransaction;
                    break;
                // History is kept; the document reads dirty until something moves the marker.
                case TransactionType.NoUndoDirties:
                    m_lastCleanCommand = m_forcedDirtyTransaction;
                    break;
                // Runs without touching history or the clean state.
                case TransactionType.NoUndo:
                    break;
            }

            if ((OnCleanStateChanged != null) && (bInitialCleanState != IsClean))
                OnCleanStateChanged(this, null);

           // Notify any objects that care about global transactions occurring
            if (TransactionExecuted != null)
                TransactionExecuted(transaction, false);

            if (OnMessage != null)
            {
                MessageEventArgs cEventArgs = new MessageEventArgs(transaction.ToString());
                OnMessage(this, cEventArgs);
            }
            
            return cStatus;
        }

        public void SetTransactionTypeEnabled(Type transactionType, bool enabled )
        {
            // Adding is guarded so the list holds no duplicates; enabling an enabled type or
            // disabling a disabled one does nothing.
            if (enabled && m_disabledTransactions.Contains(transactionType))
            {
                m_disabledTransactions.Remove(transactionType);
                return;
            }

            if (!enabled && !m_disabledTransactions.Contains(transactionType))
                m_disabledTransactions.Add(transactionType);
        }

        private List<Type> m_disabledTransactions = new List<Type>() ;

        public string GetUndoCommandText(int index)
        {
            // Index 0 is the oldest entry and Count-1 the top; an out-of-range index makes List
            // throw ArgumentOutOfRangeException.
            return m_undoCommands[index].ToString();                 
        }

		/// <summary>
		/// Description, for an undo menu
		/// </summary>
        public string GetTopUndoCommandText()
        {
            // Returns the literal Empty when there is nothing to undo.
            if (Top(m_undoCommands) == null)
                return "Empty";

            return Top(m_undoCommands).ToString();           
        }

        public string GetRedoCommandText(int index)
        {
            return m_redoCommands[index].ToString();
        }

		/// <summary>
		/// Description, for a redo menu
		/// </summary>
        public string GetTopRedoCommandText()
        {
            if (Top(m_redoCommands) == null)
                return "Empty";

            return Top(m_redoCommands).ToString();            
        }

        /// <summary>
        /// Hidden from the designer property grid.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public ITransaction TopUndoCommand
        {
            get { return Top(m_undoCommands); }
        }

        [System.ComponentModel.Browsable(false)]
        public ITransaction TopRedoCommand
        {
            get { return Top(m_redoCommands); }
        }

		/// <summary>
		/// Execute undo
		/// Move it to the Redo buffer
		/// </summary>
        public void Undo(int depth)
        {
            bool bWasClean = IsClean;
            // depth is capped at the list size, so too large a depth undoes everything and zero or
            // a negative value undoes nothing.
            int loopMax = depth;
            if (loopMax > m_undoCommands.Count)
                loopMax = m_undoCommands.Count;

            for (int i = 0; i < loopMax; i++)
            {
                // Pop takes the newest entry, so actions are undone in reverse order of execution.
                ITransaction transaction = Pop(m_undoCommands);

                if (OnMessage != null)
                {
                    // The message is sent before Undo runs.
                    MessageEventArgs cEventArgs = new MessageEventArgs("Undo " + transaction.ToString());
                    OnMessage(this, cEventArgs);
                }

                transaction.Undo();
                Push(transaction, m_redoCommands);

                // Notify any objects that care about global transactions occurring
                if (TransactionExecuted != null)
                    TransactionExecuted(transaction, true);
            }

            // Compared once after the loop, so several steps raise at most one event, and none if
            // they end in the clean state they started in.
            if ((OnCleanStateChanged != null) && (bWasClean != IsClean))
                OnCleanStateChanged(this, null);
        }

		/// <summary>
		/// Execute Redo
		/// Move it to the Undo buffer
		/// </summary>
        public void Redo(int depth)
        {
            bool bWasClean = IsClean;
            int loopMax = depth;
            if (loopMax > m_redoCommands.Count)
                loopMax = m_redoCommands.Count;

            for (int i = 0; i < loopMax; i++)
            {
                // Takes the most recently undone action, so redo replays in the original order of
                // execution.
                ITransaction transaction = Pop(m_redoCommands);

                if (OnMessage != null)
                {
                    MessageEventArgs cEventArgs = new MessageEventArgs("Redo " + transaction.ToString());
                    OnMessage(this, cEventArgs);
                }

                transaction.Redo();
                Push(transaction, m_undoCommands);

                // Notify any objects that care about global transactions occurring
                if (TransactionExecuted != null)
                    TransactionExecuted(transaction, false);
            }
            if ((OnCleanStateChanged != null) && (bWasClean != IsClean))
                OnCleanStateChanged(this, null);
        }


        /// <summary>
        /// One cap shared by both lists; the default never trims.
        /// </summary>
        private int m_stackLimit = int.MaxValue ;

        public int StackLimit
        {
            get { return m_stackLimit; }
            set { m_stackLimit = value; }
        }


        private void Push(ITransaction transaction, List<ITransaction> to)
        {
            to.Add(transaction);

            // Drops from index 0, the oldest entries. If the marker entry is dropped, no undo can
            // reach the clean point again until the marker is moved.
            while (to.Count > m_stackLimit)
            {
                to.RemoveAt(0) ;
            }
        }

        private ITransaction Pop(List<ITransaction> from)
        {
            int nCount = from.Count;
            // Returns null on empty; Undo and Redo never reach this because they cap their loops
            // at the count.
            if (nCount == 0)
                return null;
            ITransaction transaction = from[nCount-1];
            from.RemoveAt(nCount-1);
            return transaction;
        }

        private ITransaction Top(List<ITransaction> from)
        {
            int nCount = from.Count;
            // Null on empty, which IsClean relies on to treat a null marker and an empty list as
            // equal.
            if (nCount == 0)
                return null;

            return from[nCount - 1];
        }
    }
}
