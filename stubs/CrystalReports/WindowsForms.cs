// Stand-in for Crystal Reports' CrystalDecisions.Windows.Forms viewer: a read-only text box that shows
// the report's data as the report document lists it.
using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

namespace CrystalDecisions.Windows.Forms
{
    public class ExceptionEventArgs : EventArgs
    {
        public ExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; private set; }
    }

    public delegate void ExceptionEventHandler(object source, ExceptionEventArgs e);

    public class CrystalReportViewer : UserControl
    {
        private readonly TextBox m_text = new TextBox
        {
            Multiline = true,
            ReadOnly = true,
            ScrollBars = ScrollBars.Both,
            WordWrap = false,
            Dock = DockStyle.Fill,
            Font = new Font(FontFamily.GenericMonospace, 9f)
        };

        private object m_reportSource;

        public CrystalReportViewer()
        {
            Controls.Add(m_text);
        }

        public event ExceptionEventHandler Error;

        public ParameterFields ParameterFieldInfo { get; set; }

        /// <summary>
        /// The report shown; setting it renders the report's lines, a failure is raised as Error.
        /// </summary>
        public object ReportSource
        {
            get { return m_reportSource; }
            set
            {
                m_reportSource = value;
                try
                {
                    ReportDocument document = value as ReportDocument;
                    m_text.Lines = document == null ? new string[0] : document.Render().ToArray();
                }
                catch (Exception ex)
                {
                    m_text.Lines = new string[0];
                    if (Error != null)
                        Error(this, new ExceptionEventArgs(ex));
                }
            }
        }
    }
}
