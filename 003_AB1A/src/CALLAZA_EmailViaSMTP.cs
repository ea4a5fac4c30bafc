/*
 * Sends one mail message over SMTP. Callers set the sender, a single recipient, subject, body, an
 * optional attachment path, the server, port, SSL and credential options through write-only
 * properties. They then call CALLAZA_m_SendEmail, which builds a MailMessage and an SmtpClient
 * from those fields and sends synchronously. Any failure comes back as an error text instead of an
 * exception.
 */
using System;
using System.Net.Mail;
using System.Net;

namespace CALLAZA.AB1A
{
    public class CALLAZA_EmailViaSMTP
    {
        #region Class variables

        private bool callaza_i_bEnableSsl;
        private string callaza_i_sFrom = "";
        private string callaza_i_sTo = "";
        private string callaza_i_sSubject = "";
        private string callaza_i_sBody = "";
        private string callaza_i_sAttachmentFile = "";
        private string callaza_i_sHost = "";
        /// <summary>
        /// A port of 0 or 25 leaves the client's own port unchanged; only other values are applied.
        /// </summary>
        private int callaza_i_iPort = 25;
        /// <summary>
        /// When true, the server sees the process's default credentials; user, password and domain
        /// are read only when this is false.
        /// </summary>
        private bool callaza_i_bUseDefaultCredentials = true;
        private string callaza_i_sUser = "";
        private string callaza_i_sPassword = "";
        private string callaza_i_sDomain = "";

        #endregion

        #region Constructors

        public CALLAZA_EmailViaSMTP()
        {
        }

        #endregion

        #region Properties

        public string CALLAZA_p_From
        {
            set
            {
                callaza_i_sFrom = value;
            }
        }

        public string CALLAZA_p_To
        {
            set
            {
                callaza_i_sTo = value;
            }
        }

        public string CALLAZA_p_Subject
        {
            set
            {
                callaza_i_sSubject = value;
            }
        }

        public string CALLAZA_p_Body
        {
            set
            {
                callaza_i_sBody = value;
            }
        }

        public string CALLAZA_p_AttachmentFile
        {
            set
            {
                callaza_i_sAttachmentFile = value;
            }
        }

        public string CALLAZA_p_Host
        {
            set
            {
                callaza_i_sHost = value;
            }
        }

        public int CALLAZA_p_Port
        {
            set
            {
                callaza_i_iPort = value;
            }
        }

        public bool CALLAZA_p_EnableSsl
        {
            set
            {
                callaza_i_bEnableSsl = value;
            }
        }

        public bool CALLAZA_p_UseDefaultCredentials
        {
            set
            {
                callaza_i_bUseDefaultCredentials = value;
            }
        }

        public string CALLAZA_p_User
        {
            set
            {
                callaza_i_sUser = value;
            }
        }

        public string CALLAZA_p_Password
        {
            set
            {
                callaza_i_sPassword = value;
            }
        }

        public string CALLAZA_p_Domain
        {
            set
            {
                callaza_i_sDomain = value;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The error text is empty after a successful send and holds the exception message
        /// otherwise.
        /// </summary>
        public void CALLAZA_m_SendEmail(out string callaza_a_sErrMsg)
        {
            callaza_a_sErrMsg = "";

            MailMessage callaza_l_oMessage = new MailMessage();
            Attachment callaza_l_oAttachment = null;
            SmtpClient callaza_l_clsSmtp = new SmtpClient();
            NetworkCredential callaza_l_oCredentials = null;

            try
            {
                // The attachment file is opened only when a path was given; a missing file throws
                // and is reported through the error text.
                if (!string.IsNullOrEmpty(callaza_i_sAttachmentFile))
                {
                    callaza_l_oAttachment = new Attachment(callaza_i_sAttachmentFile);
                }

                // Sender and recipient must each be one valid address; an empty or malformed one
                // makes MailAddress throw, and the catch below reports it.
                callaza_l_oMessage.From = new MailAddress(callaza_i_sFrom);
                callaza_l_oMessage.To.Add(new MailAddress(callaza_i_sTo));
                callaza_l_oMessage.Subject = callaza_i_sSubject;
                callaza_l_oMessage.Body = callaza_i_sBody;

                if (callaza_l_oAttachment != null)
                {
                    callaza_l_oMessage.Attachments.Add(callaza_l_oAttachment);
                }

                callaza_l_clsSmtp = new SmtpClient(callaza_i_sHost);

                if (callaza_i_iPort != 0 && callaza_i_iPort != 25)
                {
                    callaza_l_clsSmtp.Port = callaza_i_iPort;
                }

                // Mono has no default (Windows logon) credentials and refuses to be asked for them
                if (Type.GetType("Mono.Runtime") == null) callaza_l_clsSmtp.UseDefaultCredentials = callaza_i_bUseDefaultCredentials;

                if (!callaza_i_bUseDefaultCredentials)
                {
                    // The domain is added to the credential only when one was given; otherwise
                    // just user and password are sent.
                    if (!string.IsNullOrEmpty(callaza_i_sDomain))
                    {
                        callaza_l_oCredentials = new NetworkCredential(callaza_i_sUser, callaza_i_sPassword, callaza_i_sDomain);
                    }
                    else
                    {
                        callaza_l_oCredentials = new NetworkCredential(callaza_i_sUser, callaza_i_sPassword);
                    }

                    callaza_l_clsSmtp.Credentials = callaza_l_oCredentials;
                }

                // Network delivery is set explicitly, and SSL follows the caller's setting.
                callaza_l_clsSmtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                callaza_l_clsSmtp.EnableSsl = callaza_i_bEnableSsl;

                callaza_l_clsSmtp.Send(callaza_l_oMessage);
            }
            catch (Exception ex)
            {
                callaza_a_sErrMsg = ex.Message;
            }
            finally
            {
                // The message and attachment are disposed whether or not the send succeeded, which
                // releases the attachment file.
                callaza_l_oMessage.Dispose();

                if (callaza_l_oAttachment != null)
                {
                    callaza_l_oAttachment.Dispose();
                }

                callaza_l_clsSmtp = null;
                callaza_l_oCredentials = null;
            }
        }

        #endregion
    }
}
