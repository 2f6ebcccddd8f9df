/*
 * Enums named by the message box, the transaction manager and the plug-in API.
 */
namespace LorneTia
{
    /// <summary>Icons that TORMERENMessageBox.UpdateIcon can show.</summary>
    public enum TORMERENMessageBoxIcon
    {
        None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Shield, Warning, WinLogo, Sync, CheckOut, AlreadyCheckedOut
    }

    /// <summary>Button sets of the Yes to All message box.</summary>
    public enum MessageBoxYesToAllButtons
    {
        YesToAll, NoToAll, YesToAllNoToAll
    }

    /// <summary>Answers of the Yes to All message box.</summary>
    public enum DialogResultYesToAll
    {
        Yes, No, YesToAll, NoToAll, Cancel
    }

    /// <summary>Outcome of ITransaction.Execute.</summary>
    public enum TransactionStatus
    {
        Success, Failed, Cancelled
    }

    /// <summary>How TransactionManager records an executed transaction.</summary>
    public enum TransactionType
    {
        Standard, NoDirty, Cleans, CleansUndoImpossible, UndoImpossible, NoUndoDirties, NoUndo
    }

    /// <summary>Editor menus a RegisteredMenuItem can be anchored to.</summary>
    public enum EditorMenu
    {
        File, Edit, View, Tools, Help
    }

    /// <summary>Sub menus of the View menu that a RegisteredPaneSet goes in.</summary>
    public enum ViewSubMenus
    {
        Art
    }

    /// <summary>Layers a RegisteredSerializer writes.</summary>
    [System.Flags]
    public enum LayersEnum
    {
        None = 0
    }
}
