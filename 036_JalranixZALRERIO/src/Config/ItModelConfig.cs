using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;
using System.Xml.Linq;
using Autodesk.Revit.DB;
using Jalranix.ZALRERIO.UserInterface;
using Panel = System.Windows.Forms.Panel;

namespace Jalranix.ZALRERIO.Config
{
    // Class governing how XML is read, write and cleaned up
    // Create/save a new config
    public class ItCfgNode
    {
        // Wraps <see cref="System.Xml.XmlNode"/> with (interesting) methods to build config XML
        private XmlNode m_node;
        /// <summary>
        /// Kept private so every wrapper starts with an XmlNode; reflection or serializers that
        /// call it get an exception.
        /// </summary>
        private ItCfgNode()
        {
            throw (new Exception("Cannot be created directly. Needs a node parameter"));
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="node">XmlNode to encapsulate</param>
        public ItCfgNode(XmlNode node)
        {
            m_node = node;
        }

        /// <summary>
        /// Number of children
        /// </summary>
        public int childCount
        {
            get
            {
                // Counts distinct names, not nodes: three "Rebar" children give 1, and a node with
                // only text has one "#text" child.
                IList<String> childrenList = this.childrenNames;
                return childrenList != null ? childrenList.Count : 0;
            }
        }

        /// <summary>
        /// List of distinct children names
        /// </summary>
        public IList<String> childrenNames
        {
            get
            {
                // Returns null rather than an empty list when there are no children; callers must
                // check for null, as childCount does.
                if (m_node.ChildNodes.Count == 0)
                {
                    return null;
                }
                List<String> childrenList = new List<String>();
                foreach (XmlNode child in m_node.ChildNodes)
                {
                    String sNodeName = child.Name;
                    if (!childrenList.Contains(sNodeName))
                        childrenList.Add(sNodeName);
                }
                // Sorted ordinally by the default comparer, so the order does not follow document
                // order.
                childrenList.Sort();
                return childrenList;
            }
        }

        /// <summary>
        /// List of children, wrapped in <see cref="ItCfgNode"/> instances
        /// </summary>
        /// <returns>List of children</returns>
        public IList<ItCfgNode> children()
        {
            // childCount is 0 only when there are no child nodes at all, so text-only nodes still
            // yield their "#text" child here.
            if (childCount == 0)
            {
                return new List<ItCfgNode>();
            }
            List<ItCfgNode> childrenNodes = new List<ItCfgNode>();
            foreach (XmlNode child in m_node.ChildNodes)
            {
                childrenNodes.Add(new ItCfgNode(child));
            }
            return childrenNodes;
        }

        /// <summary>
        /// Return children nodes with a given name
        /// </summary>
        /// <param name="sName">Name</param>
        /// <returns>List of nodes, wrapped in <see cref="ItCfgNode"/> instances</returns>
        public IList<ItCfgNode> getNamedChildren(String sName)
        {
            // The name is used as an XPath expression, so the check limits it to a plain child
            // name with no axes, predicates or slashes.
            if (!isValidName(sName))
            {
                throw (new Exception("Name MUST be alphanumerical!"));
            }
            XmlNodeList children = this.m_node.SelectNodes(sName);
            List<ItCfgNode> ret = new List<ItCfgNode>();
            foreach (XmlNode child in children)
            {
                ret.Add(new ItCfgNode(child));
            }
            return ret;
        }

        /// <summary>
        /// Number of children with this name
        /// </summary>
        /// <param name="sName">Name of children</param>
        /// <returns>Number of children</returns>
        public int getNamedChildrenCount(String sName)
        {
            if (!isValidName(sName))
            {
                throw (new Exception("Name MUST be alphanumerical!"));
            }
            XmlNodeList children = this.m_node.SelectNodes(sName);
            return children.Count;
        }

        /// <summary>
        /// Value (as string) of the node
        /// </summary>
        public String value
        {
            get
            {
                // Trimmed on read but not on write, so a value set with surrounding spaces reads
                // back without them.
                return m_node.InnerText.Trim();
            }
            set
            {
                // Setting InnerText replaces every child node, so any element children under this
                // node are lost.
                m_node.InnerText = value;
                // hide this node and its children by default as soon as we set a value
                hideThisAndChildren = true;
            }
        }

        /// <summary>
        /// Value of the node as int
        /// </summary>
        public int valueAsInt
        {
            get
            {
                Int32 i = 0;
                // Unparsable or empty text gives 0, so a missing value cannot be told apart from a
                // stored zero.
                Int32.TryParse(this.value, out i);
                return i;
            }
            set
            {
                this.value = value.ToString();
            }

        }

        /// <summary>
        /// Value of the node as bool
        /// Default: false
        /// </summary>
        public bool valueAsBool
        {
            get
            {
                bool b = false;
                // Only "True"/"False" in any letter case parse; anything else, including "1",
                // reads as false.
                Boolean.TryParse(this.value, out b);
                return b;
            }
            set 
            {
                this.value = value.ToString();
            }
        }

        /// <summary>
        /// Value of the node as double
        /// Culture invariant
        /// </summary>
        public double valueAsDouble
        {
            get
            {
                return (Double)value.asDoubleCfg();
            }
            set
            {
                this.value = value.toStringCfg();
            }
        }

        /// <summary>
        /// Name of the node
        /// </summary>
        public String name
        {
            get
            {
                return m_node.Name;
            }
        }

        /// <summary>
        /// Parse an attribute, and return current value
        /// </summary>
        /// <param name="sAttribName">Attribute name</param>
        /// <returns>Value</returns>
        public String getAttribute(String sAttribName)
        {
            if (this.m_node.Attributes == null)
                return string.Empty;
            // Returns an empty string for a missing attribute, so an absent attribute and an empty
            // one look the same.
            XmlNode sa = (this.m_node.Attributes.GetNamedItem(sAttribName));
            if (sa == null)
            {
                return string.Empty;
            }
            return sa.Value;
        }
        /// <summary>
        /// Change the value of an attribute on a node
        /// </summary>
        /// <param name="sAttribName">Attribute name</param>
        /// <param name="sAttribValue">New value</param>
        public void setAttribute(String sAttribName, String sAttribValue)
        {
            // Attributes is null on non-element nodes such as the document, so this throws there,
            // unlike getAttribute.
            XmlNode sa = m_node.Attributes.GetNamedItem(sAttribName);
            // does the value exist ? is it empty ?
            if (sAttribValue != string.Empty)
            {
                if (sa == null)
                {
                    sa = m_node.Attributes.Append(m_node.OwnerDocument.CreateAttribute(sAttribName));
                }
                sa.Value = sAttribValue;
            } // value exists but is empty -> remove the attribute
            else if (sa != null)
            {
                m_node.Attributes.RemoveNamedItem(sAttribName);
            }
        }

        /// <summary>
        /// utility methods to insert birthDate, version,... attributes
        /// </summary>
        public void createAttributes()
        {
            this.version = ItCfgVersion.currentVersion.ToString();
            // Local time in day-first format with unpadded seconds, for example "05.03.2024
            // 9:07:4"; it is not meant to be parsed back.
            this.birthDate = System.DateTime.Now.ToString("dd.MM.yyyy H:mm:s");
            this.currentDate = this.birthDate;
        }

        /// <summary>
        /// never changed node attribute
        /// </summary>
        public String birthDate
        {
            set { this.setAttribute("BirthDate", value); }
            get { return (this.getAttribute("BirthDate")); }
        }

        /// <summary>
        /// node attribute updated on node changed attribute
        /// </summary>
        public String currentDate
        {
            set { this.setAttribute("CurrentDate", value); }
            get { return (this.getAttribute("CurrentDate")); }
        }

        /// <summary>
        /// config version
        /// </summary>
        public String version
        {
            set { this.setAttribute("Version", value); }
            get { return (this.getAttribute("Version")); }
        }

        /// <summary>
        /// panel containing the node
        /// </summary>
        public String panelName
        {
            set { this.setAttribute("PanelName", value); }
            get { return (this.getAttribute("PanelName")); }
        }

        /// <summary>
        /// user can choose visible or not a node on the configuration
        /// </summary>
        public Boolean hideThisAndChildren
        {
            set
            {
                String toSet = String.Empty;
                // False is stored by removing the attribute, so only hidden nodes carry
                // ShowOnPage.
                if (value)
                    toSet = value.ToString();
                this.setAttribute("ShowOnPage", toSet);
            }
            get
            {
                String n = this.getAttribute("ShowOnPage");
                bool b;
                Boolean.TryParse(n, out b);
                return b;
            }
        }
        public void hideChildren(Boolean hide)
        {
            foreach (ItCfgNode subnode in this.children())
            {
                // Only direct children are changed; grandchildren keep their own ShowOnPage.
                subnode.hideThisAndChildren = hide;
            }
        }

        /// <summary>
        /// node of configuration recent
        /// </summary>
        public Boolean isNew
        {
            set
            {
                String toSet = String.Empty;
                if (value)
                    toSet = value.ToString();
                this.setAttribute("IsNew", toSet);
            }
            get
            {
                String n = this.getAttribute("IsNew");
                bool b;
                Boolean.TryParse(n, out b);
                return b;
            }
        }

        public Boolean valueChanged
        {
            set
            {
                // Unlike hideThisAndChildren and isNew, false is written out as "False" rather
                // than removing the attribute.
                String toSet = value.ToString();
                this.setAttribute("ValueChanged", toSet);
            }
            get
            {
                String n = this.getAttribute("ValueChanged");
                bool b;
                Boolean.TryParse(n, out b);
                return b;
            }
        }

        /// <summary>
        /// Return child at XPath based index
        /// </summary>
        /// <param name="sXPath">Child name</param>
        /// <returns></returns>
        public ItCfgNode this[String sXPath]
        {
            get
            {
                // The key is an arbitrary XPath relative to this node; the first match is
                // returned, or null when nothing matches.
                XmlNode child = m_node.SelectSingleNode(sXPath);
                if (child == null)
                {
                    return null;
                }
                return new ItCfgNode(child);
            }
        }

        /// <summary>
        /// Checks every element name recursively; "#text" fails the character rule, so a node
        /// holding a text value makes its parent invalid.
        /// </summary>
        public bool validate()
        {
            // Sanitize children name
            if (!isValidName(m_node.Name))
            {
                return false;
            }
            if (childCount == 0)
            {
                return true;
            }
            foreach (ItCfgNode child in this.children())
            {
                if (!child.validate())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Clean-up : removes nodes that are empty, recursively
        /// </summary>
        public void clean()
        {
            // Children are cleaned first so a parent emptied by their removal can itself be
            // removed in the same pass.
            if (childCount != 0)
            {
                // children() returns a snapshot list, so removing nodes during the loop does not
                // disturb iteration.
                foreach (ItCfgNode child in this.children())
                {
                    child.clean();
                }
            }
            // Remove nodes with no value and no child 
            if (childCount == 0 && value == String.Empty)
            {
                // Ignores attributes, so a node with only BirthDate or Version attributes still
                // counts as empty and is removed.
                remove();
            }
        }

        /// <summary>
        /// Remove this node only
        /// </summary>
        public void remove()
        {
            // A detached node or the document itself has no parent and is left as is.
            if (m_node.ParentNode == null)
            {
                return;
            }
            m_node.ParentNode.RemoveChild(m_node);
        }

        /// <summary>
        /// Remove all children under this node
        /// Difference with cleanup : removes children even if they have value
        /// </summary>
        public void removeChildren()
        {
            // RemoveAll on an element also drops its attributes, including the date and version
            // ones.
            m_node.RemoveAll();
        }

        public void removeChildren(String nodeName)
        {
            var subNodes = m_node.SelectNodes(nodeName);
            if (subNodes == null) return;
            // Copied to a list first because removing nodes from a live selection while iterating
            // would skip entries.
            var nodes = subNodes.OfType<XmlNode>().ToList();
            foreach (var node in nodes)
            {
                m_node.RemoveChild(node);
            }
        }

        /// <summary>
        /// Return the node's parent as ItCfgNode
        /// </summary>
        public ItCfgNode parent
        {
            get
            {
                // Never returns null; at the document the wrapper holds a null node, which is why
                // the loops below test m_node as well.
                return new ItCfgNode(m_node.ParentNode);
            }
        }

        /// <summary>
        /// Get the product type the node belongs to
        /// </summary>
        /// <returns>One of <see cref="ProductType"/></returns>
        public ProductType getProductType(out ItCfgNode prodTypeNode)
        {
            prodTypeNode = null;
            ProductType p = ProductType.None;

            // Loop until the root node is reached
            for (ItCfgNode parentNode = this.parent; parentNode.isNotNull() && parentNode.m_node != null; parentNode = parentNode.parent)
            {
                // Verify if it's an hollowcoreslab before a solidslab, as one is included into the other
                if (parentNode.name == "HollowcoreSlab")
                {
                    p = ProductType.ProductTypeHollowcoreFloor;
                }
                // Same for solid and girder
                if (parentNode.name == "SolidSlab")
                {
                    p = ProductType.ProductTypeSolidFloor;
                }
                if (parentNode.name == "GirderSlab")
                {
                    p = ProductType.ProductTypeGirderFloor;
                }
                // Wall types
                if (parentNode.name == "SolidWall")
                {
                    p = ProductType.ProductTypeSolidWall;
                }
                if (parentNode.name == "SandwichWall")
                {
                    p = ProductType.ProductTypeSandwichWall;
                }
                if (parentNode.name == "DoubleWall")
                {
                    p = ProductType.ProductTypeDoubleWall;
                }
                // As soon as we get a value, stop
                if (p != ProductType.None)
                {
                    prodTypeNode = parentNode;
                    break;
                }
            }
            return (p);
        }

        /// <summary>
        /// A valid full path of existing nodes going to root, starting with main node (with requested name)
        /// </summary>
        /// <returns>full path in a string</returns>
        public String fullPath()
        {
            String res = null;
            ItCfgNode parentNode = this.parent;
            // List all node to root and reverse it to get full path
            List<String> list = new List<String>();
            while (parentNode.isNotNull() && parentNode.m_node != null)
            {
                // exclude the first node
                if (parentNode.name.Contains("#document"))
                    break;
                list.Add(parentNode.name);
                parentNode = parentNode.parent;
            }
            // Collected from the inside out, so reversed to read from the root down; null is
            // returned for a node with no element ancestors.
            list.Reverse();
            foreach (String str in list)
            {
                res = res.isNotNull() ? res + "\\" + str : "\\" + str;
            }
            return (res);
        }

        /// <summary>
        /// Product type of node
        /// </summary>
        public ProductType getProductType()
        {
            return getProductType(out _);
        }

        /// <summary>
        /// Only letters, digits and underscore are valid in node names
        /// </summary>
        /// <param name="c">Character</param>
        /// <returns>Validity (bool)</returns>
        public bool isValidChar(Char c)
        {
            // Only letters, digits and underscore
            if (Char.IsLetterOrDigit(c) || c.CompareTo('_') == 0)
            {
                return (true);
            }
            return (false);
        }

        public bool isValidName(String sName)
        {
            foreach (var c in sName)
            {
                if (!isValidChar(c))
                {
                    return (false);
                }
            }
            return (true);
        }

        public ItCfgNode appendChild(String sNameChild)
        {
            if (!isValidName(sNameChild))
            {
                return (null);
            }
            // When this wraps the document itself OwnerDocument is null, so the document is its
            // own factory.
            XmlDocument ownDoc = m_node.OwnerDocument ?? (m_node as XmlDocument);
            XmlElement newChild = ownDoc.CreateElement(sNameChild);

            ItCfgNode newNode = new ItCfgNode(m_node.AppendChild(newChild));
            // Every new child gets Version, BirthDate and CurrentDate attributes.
            newNode.createAttributes();
            return (newNode);
        }

        public ItCfgNode appendChild(ItCfgNode childNode)
        {
            // Refuses nodes that already have a parent and returns null rather than moving them.
            if (childNode.m_node.ParentNode != null)
                return null;

            m_node.AppendChild(childNode.m_node);
            return childNode;
        }

        public ItCfgNode insertAfter(String sNameChild, ItCfgNode refChild)
        {
            if (!isValidName(sNameChild))
            {
                return (null);
            }
            // OwnerDocument is null when this wraps the document, so unlike appendChild this
            // throws there.
            XmlElement newChild = m_node.OwnerDocument.CreateElement(sNameChild);
            ItCfgNode newNode = new ItCfgNode(m_node.InsertAfter(newChild, refChild.m_node));
            newNode.createAttributes();
            return (newNode);
        }

        public ItCfgNode insertBefore(String sNameChild, ItCfgNode refChild)
        {
            if (!isValidName(sNameChild))
            {
                return (null);
            }
            XmlElement newChild = m_node.OwnerDocument.CreateElement(sNameChild);
            ItCfgNode newNode = new ItCfgNode(m_node.InsertBefore(newChild, refChild.m_node));
            newNode.createAttributes();
            return (newNode);
        }

        /// <summary>
        /// Force the creation of a valid path of existing nodes, 
        /// Creating missing ones on the way
        /// Expensive if whole path doesn't exist
        /// </summary>
        /// <param name="sPath">Split by /</param>
        /// <returns>Last accessed node in path (or null if invalid path)</returns>
        public ItCfgNode forcePath(String sPath)
        {
            if (String.IsNullOrEmpty(sPath))
            {
                return (this);
            }
            // ReSharper disable once StringLiteralTypo
            String[] path = sPath.Split('/');
            if (path.none())
            {
                return (this);
            }
            // Get child or create it
            ItCfgNode child = this[path[0]] ?? appendChild(path[0]);
            if (path.Length == 1)
            {
                return (child);
            }
            // Drops the first segment and its slash, e.g. "A/B/C" continues with "B/C".
            sPath = sPath.Substring(path[0].Length + 1);
            return (child.forcePath(sPath));
        }

        public void save(String sFileName)
        {
            StringWriter outp = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(outp);
            // Written out and reparsed into a new document so only this subtree is saved, with its
            // own declaration, without touching the live tree.
            m_node.WriteTo(writer);

            XmlDocument doc = new XmlDocument();
            doc.LoadXml(outp.ToString());

            XmlDeclaration xmldecl;
            xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
            xmldecl.Encoding = "UTF-8";
            xmldecl.Standalone = "yes";

            XmlElement root = doc.DocumentElement;
            doc.InsertBefore(xmldecl, root);

            doc.Save(sFileName);
        }

        public void load(String sFileName)
        {
            // Use LINQ to XML to allow comparison of document and load modified preferences	
            XmlTextReader textReader = new XmlTextReader(sFileName);
            // No resolver, so external entities and DTDs in the file are not fetched.
            textReader.XmlResolver = null;
            XDocument documentVanilla = XDocument.Load(textReader);
            textReader.Close();
            XmlNodeReader nodeReader = new XmlNodeReader(m_node);
            XDocument documentSelectedStructure = XDocument.Load(nodeReader);
            // Joins leaf elements of the file and the current tree by their element path; only
            // paths present in both are considered, so nodes in the file that are absent here are
            // ignored.
            var differences = from e1 in documentVanilla.Descendants()
                               join e2 in documentSelectedStructure.Descendants()
                               on e1.xElemPath() equals e2.xElemPath()
                               select new { E1 = e1, E2 = e2 } into a
                               where !a.E1.HasElements && !a.E2.HasElements && a.E1.Value != a.E2.Value
                               select new { a.E1, a.E2 };
            // Transfer values from the file to the selected structure
            foreach (var d in differences)
            {
                // Only values are copied; the current tree keeps its structure and attributes, so
                // a file cannot add or remove nodes this way.
                d.E2.Value = d.E1.Value;
            }
            // Copy XML tree from XDocument to XmlDocument for n-level nodes
            var root = documentSelectedStructure.Root.ToXmlNode(m_node.OwnerDocument);
            // Replaces the children of this node with the merged copy, so earlier ItCfgNode
            // wrappers on its children no longer point into the tree.
            m_node.InnerXml = root.InnerXml;
        }
    }

    public class ItCfgVersion : ItVersion
    {
        public ItCfgVersion()
        {
        }
        public ItCfgVersion(int iMainVersion, int iSubVersion) : base(iMainVersion, iSubVersion)
        {
        }
        public ItCfgVersion(String sVersion)
            : base(sVersion)
        {
        }
        /// <summary>
        /// Hides the base currentVersion; it is the version written by createAttributes on each new
        /// node.
        /// </summary>
        public static readonly new ItCfgVersion currentVersion = new ItCfgVersion(6,0);
    }

    public class ItComboboxItemCfg: ItComboboxItem
    {
        private static readonly string _lclStrNoSelection = RalraNia.Localisation.Localise("cfgNoSelection");
        public ItComboboxItemCfg(String sNodeName)
        {
            this.text = RalraNia.Localisation.Localise(sNodeName);
            this.value = sNodeName;
        }
        public String val()
        {
            if (this.value is String)
            {
                String v = this.value as String;
                // Compares against the localised "no selection" text, so that entry maps to an
                // empty value in whatever language is loaded.
                if (v == _lclStrNoSelection)
                {
                    return (String.Empty);
                }
                else
                {
                    return v;
                }
            }
            return (String.Empty);
        }
    }

    /// Class governing how config data are stored in the precast document
    [DataContract]
    public class ItConfigData : ItBase
    {
        /// <summary>
        /// Key under which the configuration is stored on the project information and offered in
        /// project standards transfer; changing it orphans stored data.
        /// </summary>
        public static Guid guid { get; } = new Guid("{B8B3ADED-9A77-478C-AC7E-05A7D8B8BD15}");
        [DataMember]
        [Obsolete]
        // ReSharper disable once UnusedMember.Global
        public string Language { get; set; } = "en-US";

        [DataMember]
        // ReSharper disable once UnusedMember.Global
        public string xmlData { get; set; }

        public ItConfigData()
        {
        }
    }
    ////////////////////////////////////////////////////////////
    ///
    public class ItObjectDescriptionGridData
    {
        private readonly Document m_doc;
        public ItCategoryComboBoxData category { get; set; }
        public ItFamilyComboBoxData family { get; set; }
        public ItObjectDescriptionGridData()
        {

        }
        public ItObjectDescriptionGridData(Document doc)
        {
            m_doc = doc;
        }
        private object column(int col)
        {
            switch (col)
            {
                case 0:
                    return (this.category);
                case 1:
                    return (this.family);
                default:
                    ItDebug.assert(false, "wrong row index!");
                    return (null);
            }
        }
        public object this[int key]
        {
            get
            {
                return (this.column(key));
            }
        }
        public object columnValues(int col)
        {
            switch (col)
            {
                case 0:
                    return (this.category);
                case 1:
                {
                    var families = ItFamilyComboBoxData.values(m_doc);
                    // Picks the first available family when none is set; this.family must not be
                    // null here.
                    if (!families.none() && this.family.id.isNull())
                    {
                        this.family.id = (families[0].Id);
                    }
                    return (families);
                }
                default:
                    ItDebug.assert(false, "wrong row index!");
                    return (null);
            }
        }
    }
    ////////////////////////////////////////////////////////////
    ///
    public class ItPanelData
    {
        public Panel panel { get; set; }
        public ItCfgNode node { get; set; }
        public Boolean panelLoaded { get; set; }
        public ItPanelData()
        {
            panel = null;
            node = null;
            panelLoaded = false;
        }
        public ItPanelData(Panel panel, ItCfgNode node, Boolean bLoaded)
        {
            this.panel = panel;
            this.node = node;
            panelLoaded = bLoaded;
        }
        public ItPanelData(ItPanelData panelData)
        {
            this.panel = panelData.panel;
            this.node = panelData.node;
            this.panelLoaded = panelData.panelLoaded;
        }
    }
    /// <summary>
    /// Encapsulates a .NET <see cref="System.Xml.XmlDocument"/>
    /// and provides utility methods to read and write configuration
    /// </summary>
    public class ItXmlConfig : IDisposable
    {
        private XmlDocument m_xmlDoc;
        private String m_sOriginalFile;
        /// <summary>
        /// True by default, so Dispose and every load write the current document back to its
        /// original file.
        /// </summary>
        private Boolean m_bCommitOnUnload = true;
        private Boolean m_bCleanupOnSave;
        /// <summary>
        /// File that the current configuration has been read from
        /// Automatically set when calling load method
        /// </summary>
        public String originalFile
        {
            set { this.m_sOriginalFile = value; }
            get { return (this.m_sOriginalFile); }
        }
        internal ItXmlConfig()
        {
            m_xmlDoc = new XmlDocument();
            // Called before m_sOriginalFile is set, so the commit inside writes nothing.
            loadXmlFromString("<ElementTypes></ElementTypes>");
            setXmlEncoding();
        }
        internal ItXmlConfig(String sLoadFromFile, Boolean bCreate)
        {
            m_xmlDoc = new XmlDocument();
            loadXmlFromFile(sLoadFromFile, bCreate);
        }

        public Boolean validateXML()
        {
            return rootNode.validate();
        }
        public void clean()
        {
            rootNode.clean();
        }
        public Boolean cleanUpOnSave
        {
            get { return (this.m_bCleanupOnSave); }
            set { this.m_bCleanupOnSave = value; }
        }

        /// <summary>
        /// Before unloading the XML content, should the configuration be saved to the original file ?
        /// <see cref="Dispose"/>
        /// </summary>
        public Boolean commitOnUnload
        {
            get { return (this.m_bCommitOnUnload); }
            set { this.m_bCommitOnUnload = value; }
        }
        public void Dispose()
        {
            if (this.commitOnUnload)
            {
                commit();
            }
        }
        /// <summary>
        /// Load config from file
        /// </summary>
        /// <param name="sFileName">Name of file</param>
        /// <param name="bCreate">true : create config file if it doesn't exist or is invalid</param>
        /// <returns>Success</returns>
        public Boolean loadXmlFromFile(String sFileName, Boolean bCreate = false)
        {
            // Saves the current document to its previous file before replacing it.
            if (this.commitOnUnload)
            {
                commit();
            }
            void doValidate()
            {
                // The result of validateXML is ignored, so an invalid document still loads.
                validateXML();
                m_sOriginalFile = sFileName;
            }

            // create file if it doesn't exist
            bool ret()
            {
                if (bCreate != true)
                    return (false);
                m_xmlDoc.LoadXml("<Concrete></Concrete>");
                setXmlEncoding();
                save(sFileName);
                doValidate();
                return (true);
            }

            try
            {
                // A missing file or one that fails to parse (SystemException) falls back to
                // creating a fresh "<Concrete>" file when bCreate is true, overwriting the bad
                // file.
                if (File.Exists(sFileName))
                {
                    m_xmlDoc.Load(sFileName);
                    doValidate();
                }
                else
                {
                    return (ret());
                }
            }
            catch (SystemException)
            {
                return (ret());
            }
            return (true);
        }

        public void loadXmlFromString(String sXml)
        {
            if (this.commitOnUnload)
            {
                commit();
            }
            m_xmlDoc.LoadXml(sXml);
            m_sOriginalFile = null;
            validateXML();
        }

        /// <summary>
        /// Create new XML document from scratch. elementbehaviour doesn't act on this
        /// </summary>
        /// <param name="sRootElement">Element to create document from</param>
        public void newXml(String sRootElement)
        {
            if (this.commitOnUnload)
            {
                commit();
            }

            loadXmlFromString("<" + sRootElement + ">" + "</" + sRootElement + ">");
            setXmlEncoding();
        }

        public void save(String sFileName)
        {
            // Validation does not block saving; with cleanUpOnSave, empty nodes are removed from
            // the live document too, not only from the output.
            validateXML();
            if (cleanUpOnSave)
            {
                clean();
            }
            m_xmlDoc.Save(sFileName);
            m_sOriginalFile = sFileName;
        }
        public void save(Stream stream)
        {
            validateXML();
            if (cleanUpOnSave)
            {
                clean();
            }
            m_xmlDoc.Save(stream);
        }

        /// <summary>
        /// Serializes the current XML document as a string
        /// </summary>
        /// <returns></returns>
        public String saveToString()
        {
            StringWriter stringWriter = new StringWriter();
            XmlTextWriter writer = new XmlTextWriter(stringWriter);
            m_xmlDoc.WriteTo(writer);
            return (stringWriter.ToString());
        }

        /// <summary>
        /// Save to same file it was created from (works well with autosave)
        /// </summary>
        public Boolean commit()
        {
            if (m_sOriginalFile != null)
            {
                save(m_sOriginalFile);
                return (true);
            }
            return (false);
        }
        public Boolean reload()
        {
            if (m_sOriginalFile != null)
            {
                // Commits first when commitOnUnload is set, so unsaved edits are written before
                // reading the file back, and the reload changes nothing.
                loadXmlFromFile(m_sOriginalFile);
                return (true);
            }
            return (false);
        }

        /// <summary>
        /// Return <see cref="ItCfgNode"/> corresponding to XPath query
        /// XPath examples :        "MyElement" or "MyElement[text()='attribute value']"
        /// 								"/MyReinforcements/Rebar"  is root element and node
        ///                 "MyReinforcements/Rebar"    same thing
        /// </summary>
        /// <param name="sXPath">XPath compatible request</param>
        /// <returns></returns>
        public ItCfgNode node(String sXPath)
        {
            return (this.rootNode[sXPath]);
        }

        /// <summary>
        /// Return document root element
        /// </summary>
        public ItCfgNode rootNode
        {
            get
            {
                ItCfgNode nodeRoot = new ItCfgNode(m_xmlDoc.DocumentElement);
                // Configurations with an ElementTypes child under the root are addressed from that
                // child; otherwise from the root itself.
                ItCfgNode child = nodeRoot["ElementTypes"];
                return (child == null ? nodeRoot : child);
            }
        }
        /// <summary>
        /// Get root node for Cam exporter settings. Does not check if CAM config exists
        /// </summary>
        public ItCfgNode CamRootNode => new ItCfgNode(m_xmlDoc.DocumentElement)["CAMExport"];

        private void setXmlEncoding()
        {
            if (m_xmlDoc.FirstChild.NodeType == XmlNodeType.XmlDeclaration)
            {
                XmlDeclaration xmldecl = (XmlDeclaration)m_xmlDoc.FirstChild;
                // Only the encoding is rewritten on an existing declaration; standalone stays as
                // it was.
                xmldecl.Encoding = "utf-8";
            }
            else
            {
                XmlDeclaration xmldecl = m_xmlDoc.CreateXmlDeclaration("1.0", null, null);
                xmldecl.Encoding = "UTF-8";
                xmldecl.Standalone = "yes";
                XmlElement root = m_xmlDoc.DocumentElement;
                m_xmlDoc.InsertBefore(xmldecl, root);
            }
        }

        public ItXmlConfig clone()
        {
            // Deep copy by string round-trip; the clone has no original file, so it never commits
            // to disk.
            String str = this.saveToString();
            ItXmlConfig config = new ItXmlConfig();
            config.loadXmlFromString(str);

            return config;
        }
    }

    public class PrecastConfigTransferHandler
    {
        private static readonly string _lclPrecastConfigName = RalraNia.Localisation.Localise("idPrecastConfiguration");
        private static readonly string _lclTransferError = RalraNia.Localisation.Localise("idTransferError");
        private static readonly string _lclFailedToTransfer = RalraNia.Localisation.Localise("idFailedToTransferPrecastConfig");
        public static void OnTransferringProjectStandards(object sender, Autodesk.Revit.UI.Events.TransferringProjectStandardsEventArgs args)
        {
            try
            {
                if (HasPrecastConfiguration(args.SourceDocument))
                {
                    // Reset data
                    var data = args.GetExternalItems();
                    // Copied into a new dictionary before adding, so items other handlers
                    // registered are kept.
                    data = data == null ?  new Dictionary<Guid, string>() : new Dictionary<Guid, string>(data);
                    // Add Precast-related guid
                    data[ItConfigData.guid] = _lclPrecastConfigName;
                    args.SetExternalItems(data);
                }
            }
            catch (Exception e)
            {
                ItLogging.printException(e);
            }
        }
        public static void OnTransferredProjectStandards(object sender, Autodesk.Revit.UI.Events.TransferredProjectStandardsEventArgs args)
        {
            try
            {
                var externalItemData = args.GetSelectedExternalItems();
                // Only runs when the user ticked the precast configuration in the transfer dialog.
                if (externalItemData == null || !externalItemData.ContainsKey(ItConfigData.guid)) return;

                TransferPrecastConfiguration(args.SourceDocument, args.TargetDocument);
            }
            catch (Exception e)
            {
                ItLogging.printException(e);
                MivoVel.ModalDialog.Show(_lclTransferError, _lclFailedToTransfer + "\\n" + e.Message,
                    MivoVel.ModalDialogButtons.Ok, MivoVel.ModalDialogResult.Ok);
            }
        }

        private static bool HasPrecastConfiguration(Document document) => GetPrecastConfiguration(document) != null;

        private static void TransferPrecastConfiguration(Document sourceDoc, Document targetDoc)
        {
            // Load configuration from the source document
            var sourceConfig = new ItConfig(sourceDoc);
            var config = sourceConfig.GetOrCreate(true);
            if (config == null) return;

            // Open a transaction on the target document
            using (var trans = ItTransactionManager.Instance.start(targetDoc, "Transfer Precast Configuration", null))
            {
                try
                {
                    var targetConfig = new ItConfig(targetDoc);
                    targetConfig.setConfigData(config);

                    trans.commit();
                }
                catch (System.Exception e)
                {
                    // Rolled back and rethrown so the caller logs it and shows the error dialog.
                    trans.rollback($"Failed to write configuration to target document: {e.Message}");
                    throw;
                }
            }
        }


        private static ItConfigData GetPrecastConfiguration(Document document)
        {
            try
            {
                // Any failure to read the stored data counts as no configuration, so the item is
                // simply not offered.
                var pInfo = document?.ProjectInformation;
                if (pInfo == null)
                    return null;

                var data = pInfo.load<ItConfigData>(ItConfigData.guid);
                return data;
            }
            catch (System.Exception e)
            {
                ItLogging.printException(e);
                return null;
            }
        }
    }
}
