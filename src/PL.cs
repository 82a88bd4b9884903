using System;
using System.Xml;

namespace CS {
    public class PL {


        //过期判断
        public static bool DateCan(DateTime date) {
            // Compares calendar dates only, so the expiry day itself still counts as valid.
            if (DateTime.Now.Date <= date.Date)
                return true;
            return false;
        }
        public static string DateText(DateTime date) {
            if (DateTime.Now.Date <= date.Date) {
                return date.ToString("yyyy-MM-dd") + " 到期";
            }
            else {
                // A past date of exactly 1800-01-01 gets its own text instead of the expired text.
                if (date.ToString("yyyy-MM-dd") == "1800-01-01")
                    return "未开通";
                else
                    return "已过期";
            }
        }


        //ini文件值
        public static string DataSet(string docStr,string k,string v) {

            // docStr is a run of sibling elements. Wrapping it in one root makes it a loadable
            // document.
            string inp = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root>" + docStr + "</root>";

            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(inp);
                XmlNode root = xmlDoc.SelectSingleNode("root");
                // k is used as an XPath, so only the first match is updated. A k that is not a
                // valid element name lands in the catch.
                XmlNode node = root.SelectSingleNode(k);
                if (node != null) {
                    node.InnerText = PT.Str_B64(v);
                } else {
                    XmlElement elem = xmlDoc.CreateElement(k);
                    elem.InnerText = PT.Str_B64(v);
                    root.AppendChild(elem);
                }
                // Only the inner elements are returned, so the result can be passed back in as
                // docStr.
                return root.InnerXml;
            }
            catch {
                // On any parse or name error the input comes back unchanged.
                return docStr;
            }
        }
        public static string DataGet(string docStr, string k) {

            string inp = "<?xml version=\"1.0\" encoding=\"utf-8\"?><root>" + docStr + "</root>";

            try {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(inp);
                XmlNode root = xmlDoc.SelectSingleNode("root");
                XmlNode node = root.SelectSingleNode(k);
                if (node != null) {
                    return PT.B64_Str(node.InnerText);
                } else {
                    return "";
                }
            }
            catch {
                // A missing key and unparsable input both give "".
                return "";
            }
        }

    }
}
