/*
 * Event data that carries one column's header text and field name.
 */
using System;

namespace SydeBex.WpfControls.EventArgs
{
    public class ScreenColumnDetailEventArgs : System.EventArgs
    {
        public string Header { get; set; }
        public string FieldName { get; set; }
    }
}
