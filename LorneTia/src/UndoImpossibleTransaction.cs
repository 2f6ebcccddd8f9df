/*
 * A transaction that does nothing and, once executed, empties the undo history.
 */
namespace LorneTia
{
    public class UndoImpossibleTransaction : ITransaction
    {
        public UndoImpossibleTransaction()
        {
            Status = TransactionStatus.Success;
        }

        public override void Execute() { }

        public override void Undo() { }

        public override void Redo() { }

        public override string ToString() { return "Undo Impossible"; }

        public override TransactionType GetTransactionType
        {
            get { return TransactionType.UndoImpossible; }
        }
    }
}
