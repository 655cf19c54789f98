/*
 * Signature settings passed to Signatur.SignDocument: visibility, descriptive text fields, a
 * timestamp flag and a System.Drawing rectangle that may be left null.
 */
using System;
using System.Drawing;
using System.Windows;

namespace ValnoVio.CypherLib.Signatur
{
    public class SignationInformation
    {
        public bool Visible { get; set; }
        public string SignationReason { get; set; }
        public string SignationContact { get; set; }
        public string SignationLocation { get; set; }
        public Nullable<Rectangle> SignationRectangePosition { get; set; }
        public bool IncludeTimeStamp { get; set; }
    }
}
