/*
 * Fetches a product's price over HTTP: GetProductId pulls the id out of a page URL, and GetPrice
 * sends it as the skuids query value and cuts the price out of the text reply.
 */
using System;
using System.Text;
using System.Net;

namespace CS
{
    /// <summary>
    /// 京东
    /// </summary>
    public class PX_Cpy_JD
    {
        public static string GetPrice(string productId)
        {
            string _url = string.Format("http://pm.3.cn/prices/pcpmgets?callback=jQuery3820568&skuids={0}&origin=2&source=1&area=1_2800_4134_0&_=1451370905656", productId);
            WebClient client = new WebClient();
            byte[] retVal = client.DownloadData(_url);
            string pageData = Encoding.GetEncoding("gb2312").GetString(retVal);
            // The price is the quoted value after the first colon in the fourth comma-separated
            // field of the reply.
            string str1 = pageData.Split(',')[3];
            string str2 = str1.Split(':')[1];
            return str2.Split('"')[1];
        }

        public static string GetProductId(string url)
        {
            int i = url.LastIndexOf('/');
            // Takes the last path segment up to its first dot, so ".../123.html" gives "123".
            return url.Substring(i + 1, url.Length - i - 1).Split('.')[0];
        }
    }
}
