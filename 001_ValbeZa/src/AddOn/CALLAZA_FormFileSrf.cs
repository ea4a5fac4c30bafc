/*
 * Wraps a form definition XML file held in memory so a caller can read and change the visible flag
 * and the left, top, width and height attributes of its first form element, then write the
 * document back. The constructor loads the file once. Every property looks the form element up
 * again, so edits stay in memory until Save is called.
 */
using System;
using System.Xml;
using System.ServiceModel;
using SAPbouiCOM;
using Microsoft.Win32;

namespace CALLAZA.Base.AddOn
{
    public class CALLAZA_FormFileSrf
    {
        System.Xml.XmlDocument callaza_i_clsDocument;
        string callaza_i_sFileName;

        public CALLAZA_FormFileSrf(string callaza_a_sFileName)
        {
            callaza_i_sFileName = callaza_a_sFileName;
            callaza_i_clsDocument = new XmlDocument();
            // Load throws here if the path is missing or the XML is malformed, so a constructed
            // instance always holds a parsed document.
            callaza_i_clsDocument.Load(this.callaza_i_sFileName);
        }
        
        public bool Visible 
        {
            get 
            {
                // If there is no form element the indexer yields null and this throws; a missing
                // visible attribute fails the same way.
                XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes;
                // Only the exact text "1" counts as visible; "0", "true" or empty all read as
                // false.
                return clsXmlNodeMap["visible"].InnerText == "1";
            }
            set 
            {
                XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes;
                clsXmlNodeMap["visible"].InnerText = value ? "1" : "0";
            }
        }
        /// <summary>
        /// Convert.ToInt32 throws on non-numeric text such as "10px"; the setters write the plain
        /// decimal form, so 250 becomes "250".
        /// </summary>
        public int Left { get { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; return Convert.ToInt32(clsXmlNodeMap["left"].InnerText); } set { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; clsXmlNodeMap["left"].InnerText = Convert.ToString(value); } }
        public int Top { get { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; return Convert.ToInt32(clsXmlNodeMap["top"].InnerText); } set { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; clsXmlNodeMap["top"].InnerText = Convert.ToString(value); } }
        public int Width { get { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; return Convert.ToInt32(clsXmlNodeMap["width"].InnerText); } set { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; clsXmlNodeMap["width"].InnerText = Convert.ToString(value); } }
        public int Height { get { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; return Convert.ToInt32(clsXmlNodeMap["height"].InnerText); } set { XmlAttributeCollection clsXmlNodeMap = callaza_i_clsDocument.GetElementsByTagName("form")[0].Attributes; clsXmlNodeMap["height"].InnerText = Convert.ToString(value); } }
        /// <summary>
        /// Overwrites the file loaded by the constructor; the overload writes to another path
        /// without changing which file this one targets.
        /// </summary>
        public void Save() { Save(callaza_i_sFileName); }
        public void Save(string callaza_a_sFileName)
        {
            callaza_i_clsDocument.Save(callaza_a_sFileName);
        }
    }
}
