/*
 * Turns a Windows Forms control hierarchy into a localization tree driven by an XML map embedded
 * in the assembly. The constructor loads the map, creates the default resolver and path builder
 * named on its root element, and indexes maps that also apply to derived types. BuildTree seeds a
 * root tree and calls Process. Process finds the map entry for each object's type and either lets
 * a matching custom handler take over or creates a tree item with its name, flags, services and
 * localizable properties. It then descends through the map's Navigate entries or else through the
 * child controls. ComponentWrapper pairs a component with the name to give it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using torvoZa.UI.Localization.PropertyAccessor;
using torvoZa.UI.Localization.PathBuilder;
using torvoZa.UI.Localization.Navigator;
using torvoZa.UI.Localization.Tooltips;
using torvoZa.UI.Localization.Resolver;

namespace torvoZa.UI.Localization.Windows
{
    /// <summary>
    /// Builds the <see cref="LocalizationTree"/> for windows forms.
    /// </summary>
    /// <remarks>
    /// The WindowsLocalizationTreeBuilder is the default implementation of the <see cref="LocalizationTreeBuilder"/> for window forms.
    /// The internal algorithm to build the tree uses XPath query to find localized objects, collects all properties and
    /// privately scans for sub-object to locaize recursively.
    /// </remarks>
    public class WindowsLocalizationTreeBuilder : LocalizationTreeBuilder
    {
        /// <summary>
        /// The map loaded from the embedded resource; Process queries it for each object, and the
        /// constructor queries it for derived-type entries.
        /// </summary>
        XmlDocument m_LocalizationMap = null;

        IPathBuilder m_defaultPathBuilder = null;

        ILocalizationDataResolver m_defaultResolver = null;

        /// <summary>
        /// Per-type cache of the getter that yields an object's name; types with no usable name
        /// property are never added, so they are searched again on every visit.
        /// </summary>
        Dictionary<Type, MethodInfo> m_reflectionDelgateObjectNames = new Dictionary<Type, MethodInfo>();

        /// <summary>
        /// Dictionary with String-Representation of type information and the matching type object
        /// </summary>
        Dictionary<string, Type> m_deriveTypes = new Dictionary<string, Type>();

        /// <summary>
        /// Dictionary of Instances of type and their associated Xml Node
        /// </summary>
        Dictionary<Type, XmlNode> m_deriveTypeNodes = new Dictionary<Type, XmlNode>();

        /// <summary>
        /// Builds a new instace of the <see cref="WindowsLocalizationTreeBuilder"/> type.
        /// </summary>
        public WindowsLocalizationTreeBuilder()
        {
            // A resource name that does not match makes construction fail, since no map stream is
            // found.
            m_LocalizationMap = new XmlDocument();
            m_LocalizationMap.Load(typeof(WindowsLocalizationTreeBuilder).Assembly.GetManifestResourceStream("torvoZa.UI.Localization.LocalizationMap.xml"));

            // The root attributes Resolver and PathBuilder hold type names resolved with
            // Type.GetType; empty or absent attributes fall back to the default implementations.
            // Every item without its own override shares these instances.
            if (m_LocalizationMap.DocumentElement.GetAttribute("Resolver") != "")
            {
                m_defaultResolver = (ILocalizationDataResolver)Activator.CreateInstance(
                        Type.GetType(m_LocalizationMap.DocumentElement.GetAttribute("Resolver")));
            }
            else
            {
                m_defaultResolver = new DefaultLocalizationResolver();
            }

            if (m_LocalizationMap.DocumentElement.GetAttribute("PathBuilder") != "")
            {
                m_defaultPathBuilder = (IPathBuilder)Activator.CreateInstance(
                        Type.GetType(m_LocalizationMap.DocumentElement.GetAttribute("PathBuilder")));
            }
            else
            {
                m_defaultPathBuilder = new DefaultPathBuilder();
            }

            // Indexes maps flagged IncludeDerived by assembly-qualified type name so Process can
            // apply them to subclasses; entries whose type does not resolve are skipped, and for a
            // duplicate name the first map wins.
            foreach (XmlNode nodeMap in m_LocalizationMap.SelectNodes("//Map[@IncludeDerived='True']"))
            {
                Type t = ReflectionOptimizer.GetType(GetAssemblyQualifiedName(nodeMap), false);
                if ((t != null) && (!m_deriveTypes.ContainsKey(GetAssemblyQualifiedName(nodeMap))))
                {
                    m_deriveTypes.Add(GetAssemblyQualifiedName(nodeMap), t);
                    m_deriveTypeNodes.Add(t, nodeMap);
                }
            }
        }

        /// <summary>
        /// Recursive function to collect the localization metadata of the specified object and its children.
        /// </summary>
        /// <param name="tree">The global <see cref="LocalizationTree"/> instance needed due to side effects of recursive execution.</param>
        /// <param name="parent">The parent <see cref="LocalizationTreeItem"/> instance</param>
        /// <param name="source">The source object (a System.Windows.Forms.Control instance)</param>
        public override void Process(LocalizationTree tree, LocalizationTreeItemContainer parent, object source)
        {
            // Wrapped components are unwrapped so type lookup and reflection work on the component
            // itself, while the wrapper still supplies the name below.
            object ui = (source is ComponentWrapper ? ((ComponentWrapper)source).Component : source);
            Type t = ui.GetType();

            String assemblyName = t.Assembly.GetName().Name;
            String namspaceName = t.Namespace;
            String typeName = t.Name;

            // Exact lookup by assembly, namespace and type name: for a TextBox it looks for
            // Assembly System.Windows.Forms, then Namespace System.Windows.Forms, then Map Type
            // TextBox.
            XmlNode nodeAssembly = m_LocalizationMap.SelectSingleNode("//Assembly[@Name='" + assemblyName + "']");
            XmlNode nodeNamespace = null;
            XmlNode nodeMap = null;

            if (nodeAssembly != null)
            {
                nodeNamespace = nodeAssembly.SelectSingleNode("./Namespace[@Name='" + namspaceName + "']");

                if (nodeNamespace != null)
                {
                    nodeMap = nodeNamespace.SelectSingleNode("./Map[@Type='" + typeName + "']");
                }
            }

            // Without an exact entry, the derived maps are tried. The loop does not stop at the
            // first match, so when several registered base types fit, the last one enumerated is
            // used.
            if (nodeMap == null)
            {
                foreach (Type deriveType in m_deriveTypes.Values)
                {
                    if (deriveType.IsAssignableFrom(t))
                    {
                        nodeMap = m_deriveTypeNodes[deriveType];
                    }
                }
            }

            // A detached empty Map stands in when nothing matches: its attributes read as empty
            // and it has no Property or Navigate children, so the object gets a name, default
            // settings and a walk over its child controls.
            if (nodeMap == null)
            {
                nodeMap = m_LocalizationMap.CreateElement("Map");
                ((XmlElement)nodeMap).SetAttribute("Type", typeName);
            }

            XmlElement el = (XmlElement)nodeMap;

            // The first custom handler that accepts the type builds the item itself and ends
            // processing here, so none of the steps below run, including recursion into child
            // controls.
            foreach (ICustomControlHandler handler in UIObjectHandlers)
            {
                if (handler.Accepts(ui.GetType()))
                {
                    handler.BuildTreeItem(this, parent, nodeMap, ui);
                    return;
                }
            }

            LocalizationTreeItem item = null;

            // Forms and user controls start a nested LocalizationTree, which always has
            // IncludePath set below.
            if ((typeof(Form).IsAssignableFrom(t)) ||
                    (typeof(UserControl).IsAssignableFrom(t)))
            {
                item = new LocalizationTree();
            }
            else
            {
                item = new LocalizationTreeItem();
            }


            /*
             * Get Unique Name
             */
            if (source is Control)
            {
                item.Name = ((Control)source).Name;
            }
            else if (source is ComponentWrapper)
            {
                item.Name = ((ComponentWrapper)source).Name;
            }
            else
            {
                // Other objects take their name from the property named in the map's NameProperty
                // attribute, else Name, else Key; ToString is used when none exists.
                if (!m_reflectionDelgateObjectNames.ContainsKey(t))
                {
                    PropertyInfo propInfo = null;

                    if (!String.IsNullOrEmpty(el.GetAttribute("NameProperty")))
                    {
                        propInfo = t.GetProperty(el.GetAttribute("NameProperty"));
                    }

                    if (propInfo == null)
                    {
                        propInfo = t.GetProperty("Name");
                    }

                    if (propInfo == null)
                    {
                        propInfo = t.GetProperty("Key");
                    }

                    if (propInfo != null)
                    {
                        m_reflectionDelgateObjectNames.Add(t, propInfo.GetGetMethod());
                    }
                }

                if (m_reflectionDelgateObjectNames.ContainsKey(t) && (m_reflectionDelgateObjectNames[t] != null))
                {
                    item.Name = m_reflectionDelgateObjectNames[t].Invoke(ui, null).ToString();
                }
                else {
                    item.Name = ui.ToString();
                }
            }

            // A flag is on only when the attribute text is exactly "True"; any other value or
            // casing counts as false.
            item.IsNamingContainer = (el.GetAttribute("IsNamingContainer") == "True");

            item.IncludePath = (item is LocalizationTree || (el.GetAttribute("IncludePath") == "True"));

            item.IsControlContainer = (el.GetAttribute("IsControlContainer") == "True");

            item.PathBuilder = this.m_defaultPathBuilder;

            item.Resolver = this.m_defaultResolver;

            item.Source = (ui is ComponentWrapper ? ((ComponentWrapper)ui).Component : ui);

            // Type names on the map replace the builder-wide path builder and resolver for this
            // item; a tooltip handler is set only through the map.
            if (!String.IsNullOrEmpty(el.GetAttribute("PathBuilder")))
            {
                item.PathBuilder = ReflectionOptimizer.GetOrCreateInstance<IPathBuilder>(el.GetAttribute("PathBuilder"), null, true);
            }

            if (!String.IsNullOrEmpty(el.GetAttribute("Resolver")))
            {
                item.Resolver = ReflectionOptimizer.GetOrCreateInstance<ILocalizationDataResolver>(el.GetAttribute("Resolver"), null, true);
            }

            if (!String.IsNullOrEmpty(el.GetAttribute("ToolTipHandler")))
            {
                item.ToolTipHandler = ReflectionOptimizer.GetOrCreateInstance<ITooltipHandler>(el.GetAttribute("ToolTipHandler"), null, true);
            }

            item.Parent = (LocalizationTreeItem)parent;


            parent.Items.Add(item);

            // Each Property element becomes a LocalizableProperty; a missing Alias attribute
            // yields an empty alias, and a non-empty Accessor attribute names the
            // IPropertyAccessor type to use.
            foreach (XmlNode node in nodeMap.SelectNodes("Property"))
            {
                LocalizableProperty prop = new LocalizableProperty(item, node.Attributes["Name"].Value);

                string accessorTypeName = ((XmlElement)node).GetAttribute("Accessor");
                string alias = ((XmlElement)node).GetAttribute("Alias");

                prop.Alias = alias;

                if (!String.IsNullOrEmpty(accessorTypeName))
                {
                    prop.Accessor = ReflectionOptimizer.GetOrCreateInstance<IPropertyAccessor>(accessorTypeName, null, true);
                }

                item.LocalizableProperties.Add(prop);
            }

            bool isNavigatable = false;

            // Each Navigate element adds an item named after the property with IncludePath set.
            // The navigator, DefaultPropertyNavigator unless NavigatorType names another, fills
            // it, and the item is kept only if it received children.
            foreach (XmlNode node in nodeMap.SelectNodes("Navigate"))
            {
                string property = (node.Attributes["Property"].Value);
                LocalizationTreeItem subitem = new LocalizationTreeItem();
                subitem.Name = property;
                subitem.Parent = item;
                subitem.IncludePath = true;

                ISubObjectNavigator navigator = ReflectionOptimizer.GetOrCreateInstance<ISubObjectNavigator>(typeof(DefaultPropertyNavigator).FullName, null, true);

                if (!String.IsNullOrEmpty(((XmlElement)node).GetAttribute("NavigatorType")))
                {
                    navigator = ReflectionOptimizer.GetOrCreateInstance<ISubObjectNavigator>(((XmlElement)node).GetAttribute("NavigatorType"), null, true);
                }

                navigator.Navigate(this, node, property, ui, tree, subitem);
                if (subitem.Items.Count > 0)
                {
                    item.Items.Add(subitem);
                }

                isNavigatable = true;
            }

            // Any Navigate element, even one that yields no children, stops the walk over
            // Controls; otherwise every child control is processed with this item as parent.
            if (!isNavigatable && (ui is Control))
            {
                Control c = (Control)ui;
                foreach (Control cc in c.Controls)
                {
                    Process(tree, item, cc);
                }
            }
        }

        /// <summary>
        /// Rebuilds a type name from a Map's position under its Namespace and Assembly elements.
        /// For Map Type "Grid" under Namespace Name "Sample.Controls" under Assembly Name
        /// "Sample.UI", the result is "Sample.Controls.Grid, Sample.UI". A Version attribute on the
        /// Namespace, or else on the Assembly, is appended as is after another comma.
        /// </summary>
        string GetAssemblyQualifiedName(XmlNode nodeMap)
        {
            string typeName = nodeMap.Attributes["Type"].Value;
            string namespacename = nodeMap.ParentNode.Attributes["Name"].Value;
            string assemblyname = nodeMap.ParentNode.ParentNode.Attributes["Name"].Value;
            string version = "";

            if (((XmlElement)nodeMap.ParentNode).HasAttribute("Version"))
            {
                version = ((XmlElement)nodeMap.ParentNode).GetAttribute("Version");
            }

            if (version == "" && nodeMap.ParentNode != null && nodeMap.ParentNode.ParentNode != null && nodeMap.ParentNode != null && ((XmlElement)nodeMap.ParentNode.ParentNode).HasAttribute("Version"))
            {
                version = ((XmlElement)nodeMap.ParentNode.ParentNode).GetAttribute("Version");
            }


            string result = namespacename + "." + typeName + ", " + assemblyname + (version != "" ? ", " + version : "");

            return result;
        }

        /// <summary>
        /// Builds the tree for the spcifed windows form class instance.
        /// </summary>
        /// <param name="control">The windows forms class instance</param>
        /// <returns>A <see cref="LocalizationTree"/> containing metadata to handle localization</returns>
        public override LocalizationTree BuildTree(object control)
        {
            // The root tree gets the builder's defaults and then serves as both tree and parent,
            // so the control passed in becomes a child item of the root rather than the root
            // itself.
            LocalizationTree t = new LocalizationTree();
            t.Resolver = m_defaultResolver;
            t.PathBuilder = m_defaultPathBuilder;
            Process(t, t, control);
            return t;
        }
    }

    /// <summary>
    /// Lets a non-control component be processed under a chosen name: Process unwraps it for type
    /// lookup and uses Name as the item name.
    /// </summary>
    class ComponentWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentWrapper"/> class.
        /// </summary>
        public ComponentWrapper(string name, Component component)
        {
            this.Name = name;
            this.Component = component;
        }
        /// <summary>
        /// Gets or sets the name of the component.
        /// </summary>
        /// <value>the name of the component.</value>
        public string Name
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the component.
        /// </summary>
        /// <value>A instance of <see cref="Component"/></value>
        public Component Component
        {
            get;
            set;
        }
    }
}
