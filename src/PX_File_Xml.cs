/*
 * Keeps records in an XML file as item elements under root, each with attributes k1, k2, k3 and a
 * create timestamp. Ini must create the file first, because every other method loads the whole
 * file through GetDoc, changes it in memory and saves it back. Lookups by k1 go through Literal so
 * the value can be placed in an XPath query.
 */
using System;
using System.Linq;
using System.Xml;

namespace CS
{
    /// <summary>
    /// xml存储
    /// </summary>
    public class PX_File_Xml
    {
        /// <summary>
        /// Shared by all methods and must be set to the file location before any call.
        /// </summary>
        public static string path = "";

        public static void Ini()
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("root");
            doc.AppendChild(root);
            doc.Save(path);
        }

        public static void Add(string v1, string v2, string v3)
        {
            XmlDocument doc = GetDoc();
            XmlNode root = doc.SelectSingleNode("root");
            XmlElement el = doc.CreateElement("item");
            el.SetAttribute("k1", v1);
            el.SetAttribute("k2", v2);
            el.SetAttribute("k3", v3);
            // Written in a format that DateTime.Parse in DeleteOld reads back to age the record.
            el.SetAttribute("create", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            root.AppendChild(el);
            doc.Save(path);
        }

        /// <summary>
        /// 删除
        /// </summary>
        public static void Delete(string v1)
        {
            XmlDocument doc = GetDoc();
            XmlNode root = doc.SelectSingleNode("root");
            // Matches elements at any depth whose k1 equals v1.
            XmlNodeList nls = doc.SelectNodes("//*[@k1=" + Literal(v1) + "]");
            for (int i = 0; i < nls.Count; i++)
            {
                root.RemoveChild(nls[i]);
            }
            doc.Save(path);
        }

        public static void DeleteAll()
        {
            XmlDocument doc = GetDoc();
            XmlNode root = doc.SelectSingleNode("root");
            root.InnerXml = "";
            doc.Save(path);
        }

        public static void DeleteOld()
        {
            XmlDocument doc = GetDoc();
            XmlNode root = doc.SelectSingleNode("root");
            // Walks backwards so removing a child does not shift the indexes still to visit.
            for (int i = root.ChildNodes.Count - 1; i >= 0; i--)
            {
                XmlNode node = root.ChildNodes[i];
                DateTime createDate = DateTime.Parse(node.Attributes["create"].Value);
                TimeSpan ts = DateTime.Now - createDate;
                // Items more than 30 days old are dropped; an item without a create attribute
                // makes this throw.
                if (ts.TotalDays > 30)
                {
                    root.RemoveChild(node);
                }
            }
            doc.Save(path);
        }

        public static void Update(string v1, string v2, string v3)
        {
            XmlDocument doc = GetDoc();
            XmlNodeList nls = doc.SelectNodes("//*[@k1=" + Literal(v1) + "]");
            // Only the first match is changed; if k1 is not found nothing is added, yet the file
            // is still saved.
            if (nls.Count > 0)
            {
                nls[0].Attributes["k2"].Value = v2;
                nls[0].Attributes["k3"].Value = v3;
            }
            doc.Save(path);
        }

        /// <summary>
        /// The returned element belongs to a freshly loaded document, so changing it does not touch
        /// the file.
        /// </summary>
        public static XmlElement SelectByKey(string v)
        {
            XmlDocument doc = GetDoc();
            XmlNodeList nls = doc.SelectNodes("//*[@k1=" + Literal(v) + "]");
            if (nls.Count > 0)
            {
                return (XmlElement)nls[0];
            }
            return null;
        }

        private static XmlDocument GetDoc()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path);
            return doc;
        }

        /// <summary>
        /// Builds an XPath string literal: single quotes if v has none, else double quotes, else
        /// concat pieces, e.g. a'b"c becomes concat('a',"'",'b"c'); null is treated as empty.
        /// </summary>
        private static string Literal(string v)
        {
            if (v == null)
            {
                v = "";
            }
            if (!v.Contains("'"))
            {
                return "'" + v + "'";
            }
            if (!v.Contains("\""))
            {
                return "\"" + v + "\"";
            }
            return "concat('" + v.Replace("'", "',\"'\",'") + "')";
        }
    }
}
