/*
 * Sets the WPF mouse override cursor for the lifetime of a using block, defaulting to the wait
 * cursor. A static stack lets nested blocks restore the outer cursor when they are disposed.
 */
using System.Collections.Generic;
using System.Windows.Input;


namespace MileDex
{
    /// <summary>
    /// Helper class for using:
    /// using(new OverrideCursor()){ /*do something*/ }
    /// </summary>
    public class OverrideCursor : System.IDisposable
    {
        private static readonly Stack<Cursor> CursorStack = new Stack<Cursor>();

        public OverrideCursor( Cursor changeToCursor = null )
        {
            if ( changeToCursor == null )
                changeToCursor = Cursors.Wait;

            CursorStack.Push( changeToCursor );
            if ( Mouse.OverrideCursor != changeToCursor )
            {
                Mouse.OverrideCursor = changeToCursor;
            }
        }


        #region Implementation of IDisposable

        public void Dispose()
        {
            // This pops the top entry whichever instance is disposed, so instances must be
            // disposed in reverse order of creation. An empty stack sets null, which clears the
            // override.
            CursorStack.Pop();
            Mouse.OverrideCursor = CursorStack.Count > 0 ? CursorStack.Peek() : null;
        }

        #endregion
    }


}
