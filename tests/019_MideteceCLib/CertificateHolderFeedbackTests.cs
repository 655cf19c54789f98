using System;
using System.Data;
using BusinessLayerBase;
using BusinessLayerBase.Authentication;
using DataAccessLayerBase;
using IDataAccessLayerBase;
using Midetec.eCLib;
using Xunit;

namespace Tests.ECLibTop
{
    /// <summary>Feedback of a certificate holder, loaded through a stand-in data access object.</summary>
    public class CertificateHolderFeedbackTests
    {
        class FeedbackDao : DataAccessBaseObject
        {
            public override DataTable GetDaten(params string[] param)
            {
                var dt = new DataTable("CertificateHolderFeedback");
                dt.Columns.Add("PK_CertificateHolderFeedback", typeof(Guid));
                return dt;
            }
        }

        class Feedback : CertificateHolderFeedback
        {
            protected override IDataAccessObject getDataAccessObject(string name) { return new FeedbackDao(); }
        }

        [Fact]
        public void A_second_feedback_opens_in_the_same_object()
        {
            ApplicationSettings.IsDesignMode = false;
            BusinessBaseObject.Ticket = new TicketExt(Guid.NewGuid(), "de-DE");
            var feedback = new Feedback();
            feedback.GetDaten(new[] { Guid.NewGuid().ToString() });

            feedback.GetDaten(new[] { Guid.NewGuid().ToString() });

            Assert.Single(feedback.DsDaten.Tables["CertificateHolderFeedback"].Rows);
        }
    }
}
