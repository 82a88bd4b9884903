/*
 * Sends HTML mail from settings held in a PX_Net_Email instance, which each method takes as object
 * so it fits delegates with one object argument. Send uses System.Net.Mail; Send2 uses
 * System.Web.Mail with CDO configuration fields. Apart from the initial cast, both report "ok" or
 * "ex:" plus the exception message instead of throwing.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace CS
{
    /// <summary>
    /// 邮件
    /// </summary>
    public class PX_Net_Email
    {
        public string title;
        public string body;
        /// <summary>
        /// File paths; Send needs a non-null array, so use an empty one for no attachments, since a
        /// null array ends in an ex: result.
        /// </summary>
        public string[] attachs;
        public string server;
        public int port;
        public string name;
        /// <summary>
        /// Used both as the sender address and as the SMTP user name.
        /// </summary>
        public string account;
        public string pwd;
        public bool ssl;
        /// <summary>
        /// Addresses separated by semicolons.
        /// </summary>
        public string toEmails;
        private static object smtpLock = new object();

        public static string Send(object o)
        {
            PX_Net_Email o2 = (PX_Net_Email)o;
            MailMessage mm = new MailMessage();
            try
            {
                mm.Subject = o2.title;
                mm.SubjectEncoding = Encoding.UTF8;
                mm.Body = o2.body;
                mm.BodyEncoding = Encoding.UTF8;
                mm.IsBodyHtml = true;
                mm.Priority = MailPriority.High;
                mm.From = new MailAddress(o2.account, o2.name, Encoding.UTF8);
                for (int i = 0; i < o2.attachs.Length; i++)
                {
                    mm.Attachments.Add(new Attachment(o2.attachs[i]));
                }
                // "a@x;;b@y;" trims to "a@x;;b@y", splits into three parts, and the empty middle
                // part is skipped.
                var toEmails = o2.toEmails.TrimEnd(';');
                var arr = toEmails.Split(';');
                for (int i = 0; i < arr.Length; i++)
                {
                    var email = arr[i];
                    if (email != "")
                    {
                        mm.To.Add(email);
                    }
                }
                // A new client is made and disposed for each send, waiting up to 60 seconds.
                using (SmtpClient smtp = new SmtpClient
                {
                    Timeout = 60 * 1000,
                    Credentials = new NetworkCredential(o2.account, o2.pwd),
                    Port = o2.port,
                    Host = o2.server,
                    EnableSsl = o2.ssl
                })
                    smtp.Send(mm);
                return "ok";
            }
            catch (Exception ex)
            {
                return "ex:" + ex.Message;
            }
            finally
            {
                // The message and its attachment files are released whether it was sent or not.
                mm.Dispose();
            }
        }

        public static string Send2(object o)
        {
            PX_Net_Email o2 = (PX_Net_Email)o;
            try
            {
                System.Web.Mail.MailMessage mail = new System.Web.Mail.MailMessage();
                mail.Subject = o2.title;
                mail.Body = o2.body;
                mail.BodyEncoding = Encoding.UTF8;
                mail.BodyFormat = System.Web.Mail.MailFormat.Html;
                mail.Priority = System.Web.Mail.MailPriority.High;
                mail.From = o2.account;
                // Send2 passes the semicolon list as is, without the trimming Send does.
                mail.To = o2.toEmails;
                // These fields turn on SMTP authentication with the account and password and set
                // the port and SSL; the SSL flag is written as lowercase true or false.
                mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpauthenticate", "1");
                mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendusername", mail.From);
                mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/sendpassword", o2.pwd);
                mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpserverport", o2.port);
                mail.Fields.Add("http://schemas.microsoft.com/cdo/configuration/smtpusessl", o2.ssl.ToString().ToLower());
                // SmtpServer is static, so it applies to every caller in the process: it is set and
                // used under one lock.
                lock (smtpLock)
                {
                    System.Web.Mail.SmtpMail.SmtpServer = o2.server;
                    System.Web.Mail.SmtpMail.Send(mail);
                }
                return "ok";
            }
            catch (Exception ex)
            {
                return "ex:" + ex.Message;
            }
        }
    }
}
