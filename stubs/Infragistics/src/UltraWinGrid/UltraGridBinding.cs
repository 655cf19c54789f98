// Stand-in for Infragistics' UltraGrid (Infragistics is not available here): its binding. The
// DataMember stays when the DataSource is set after it (Mono's DataGridView clears it then), and a
// DataSet bound with a member naming none of its tables shows its first table, as the UltraGrid
// shows a DataSet's first table as its root band. Columns of the same key keep their settings when
// the source is set again.
using System.Data;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinGrid
{
    public partial class UltraGrid
    {
        string m_dataMember = "";

        public new object DataSource
        {
            get { return base.DataSource; }
            set
            {
                RememberColumns();
                base.DataSource = value;
                Bind();
                m_columnsBefore = null;
            }
        }

        public new string DataMember
        {
            get { return base.DataMember; }
            set
            {
                RememberColumns();
                m_dataMember = value ?? "";
                Bind();
                m_columnsBefore = null;
            }
        }

        void Bind()
        {
            DataSet data = base.DataSource as DataSet;
            string member = m_dataMember;
            if (data != null && data.Tables.Count > 0 && !data.Tables.Contains(member.Split('.')[0]))
                member = data.Tables[0].TableName;
            if (base.DataMember != member)
                base.DataMember = member;
        }
    }
}
