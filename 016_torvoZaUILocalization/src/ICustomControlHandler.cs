/*
 * Contract for handlers that claim control types via Accepts and add their tree items under a
 * parent using an XML map.
 */
using System;
using System.Xml;

namespace torvoZa.UI.Localization
{
    public interface ICustomControlHandler
    {
        bool Accepts(Type type);

        void BuildTreeItem(LocalizationTreeBuilder builder, LocalizationTreeItemContainer parent, XmlNode map, object control);
    }
}
