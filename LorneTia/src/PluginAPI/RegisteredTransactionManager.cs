/*
 * Pairs a TransactionManager with the DotNetMagic docking Content pane it belongs to; both are
 * null in a default value.
 */
using Crownwood.DotNetMagic.Docking;

namespace LorneTia.PluginAPI
{
    public struct RegisteredTransactionManager
    {
        /// <summary>
        /// The manager.
        /// </summary>
        public TransactionManager Manager { get; set; }

        /// <summary>
        /// The content pane
        /// this manager belongs with.
        /// </summary>
        public Content Pane { get; set; }
    }
}
