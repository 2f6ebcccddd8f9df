/*
 * Shows the wait cursor for the life of a using block.
 */
using System;
using System.Windows.Forms;

namespace LorneTia
{
    public sealed class TORMERENWaitCursor : IDisposable
    {
        private readonly Cursor m_previous;

        public TORMERENWaitCursor()
        {
            m_previous = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
        }

        public void Dispose()
        {
            Cursor.Current = m_previous;
        }
    }
}
