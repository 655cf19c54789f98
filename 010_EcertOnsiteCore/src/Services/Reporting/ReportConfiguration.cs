/*
 * Describes one report: its name, file, loader type, document key and subject, plus a parameter
 * list that callers fill in place. The list is created in the constructor and can't be replaced,
 * so it is never null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ecert.Onsite.Core.Services.Reporting
{
    public class ReportConfiguration
    {
        public ReportConfiguration()
        {
            Parameters = new List<ReportParameter>();
        }

        public string Name { get; set; }

        public string Filename { get; set; }

        public string LoaderType { get; set; }

        public int? FilemanagerFormKey { get; set; }

        public int? Systemfileart { get; set; }

        public Guid PK_Document { get; set; }

        public string Subject { get; set; }

        public List<ReportParameter> Parameters { get; private set; }

        /// <summary>
        /// Returns all parameters which have the flag "Visible" set to true.
        /// </summary>
        /// <returns></returns>
        public ReportParameter[] GetVisibleParameters()
        {
            // FindAll copies the matching entries into a new list, so adding or removing
            // parameters later doesn't change the returned array. An empty list yields an empty
            // array.
            return Parameters.FindAll(rp => rp.Visible).ToArray();
        }
    }
}
