// Stand-in for Infragistics' UltraGrid (Infragistics is not available here): its binding. The
// DataMember stays when the DataSource is set after it (Mono's DataGridView clears it then), and a
// DataSet bound with a member naming none of its tables shows its first table, as the UltraGrid
// shows a DataSet's first table as its root band.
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
                base.DataSource = value;
                Bind();
            }
        }

        public new string DataMember
        {
            get { return base.DataMember; }
            set
            {
                m_dataMember = value ?? "";
                Bind();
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
