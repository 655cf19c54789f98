/*
 * Turns a string of XML elements into name and value pairs after wrapping it in a parameter root,
 * so "<a>1</a><b>2</b>" gives a=1 and b=2. Nested elements are listed too, and empty or null text
 * gives none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Midetec.eCLib.Reminder
{
  public class PrepareParameter
  {
    public ParameterInfo[] Prepare(string parameters)
    {
      XDocument document = XDocument.Parse("<parameter>" + parameters + "</parameter>");


      List<ParameterInfo> listParams = new List<ParameterInfo>();

      foreach (XElement element in document.Descendants().Elements().AsEnumerable())
      {
        ParameterInfo paramElement = new ParameterInfo();
        paramElement.ParameterName = element.Name.LocalName;
        paramElement.Value = element.Value;
        listParams.Add(paramElement);
      }

      return listParams.ToArray();
    }
  }
}
