/*
 * End-to-end tests of the main add-on, run against an SAP client through UserActions and
 * ProgramStart. They cover the encrypted report user, the licence request file and its mail, a
 * segment upgrade and its data-action counter, a company the add-on refuses, and the VAT check.
 * Two nested servers replace the network. SmtpCatcher accepts one SMTP session on a loopback port
 * and keeps its lines. ViesStandIn answers SOAP checkVat calls and points the process's
 * VatServiceUrl setting at itself until it is disposed. Most tests note UserActions.Log.Count
 * first, so that they check only the entries their own clicks add.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using SAPbouiCOM;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The main add-on's own jobs on an upgraded company: the report user, the licence request with its e-mail, the upgrade of a
    /// segment whose stored version is older with the data actions that follow it, a refused start and the VAT check.
    /// </summary>
    [Collection("SAP client")]
    public class MainAddOnJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets its own
        /// ProgramStart, and Dispose releases it after that test.
        /// </summary>
        private readonly ProgramStart start = new ProgramStart();

        [Fact]
        public void TheReportUserIsSavedEncryptedShownAgainAndItsTestEndsInTheCodesMessage()
        {
            start.StartUpgraded();
            UserActions.Menu("CALLAZA_AB_FDNASX");
            UserActions.Click("CALLAZA_BRPT");
            UserActions.Set("CALLAZA_CVYB", "(new user)");
            UserActions.Set("CALLAZA_ERPTN", "rptuser");
            UserActions.Set("CALLAZA_ERPTP", "secret1");
            UserActions.Set("CALLAZA_ERPTP1", "secret1");
            UserActions.Click("1");

            // The password column is read raw so that it can be compared with the typed text
            // below.
            string stored = start.Scalar("SELECT U_CALLAZA_RPTP FROM [@CALLAZA_XXNAS]");
            Assert.Equal("rptuser", start.Scalar("SELECT U_CALLAZA_RPTN FROM [@CALLAZA_XXNAS]"));
            // The stored value decrypts back to the typed password through the main add-on's
            // crypting object, while the next assertion shows that the raw column differs from it.
            Assert.Equal("secret1", ProgramStart.MainAddOn(start.Main).CALLAZA_p_Bussiness.CALLAZA_p_GlobalCrypting.CALLAZA_m_DecryptDataG("G", stored));
            Assert.NotEqual("secret1", stored);

            // the saved user tested at once: no SQL Server answers here
            int log = UserActions.Log.Count;
            UserActions.Click("CALLAZA_BTST");
            // Single() requires the test button to add exactly one log entry, and it must begin
            // with the connection-failure text.
            Assert.StartsWith("[msgbox] The user cannot connect or cannot read the settings of the add-on.\r\n", UserActions.Log.Skip(log).Single());

            // opened again: the login and the password as the user typed them
            UserActions.Click("1");
            UserActions.Click("CALLAZA_BRPT");
            Form form = start.App.Forms.ActiveForm;
            // All three fields are joined so that one assertion covers the login and both password
            // boxes after the form reopens.
            Assert.Equal("rptuser secret1 secret1", string.Join(" ", new[] { "CALLAZA_ERPTN", "CALLAZA_ERPTP", "CALLAZA_ERPTP1" }.Select(i => ((EditText)form.Items.Item(i).Specific).Value)));
        }

        [Fact]
        public void TheLicenceRequestOfASegmentIsWrittenWithItsOrderTextAndMailedToTheSupport()
        {
            start.StartUpgraded();
            // The company ID and print header set here are the values the request file later
            // carries as ClientID and ClientName, and Restart follows so that the add-on starts on
            // the changed company.
            start.Exec("UPDATE OADM SET AddIdNumber='12345678', PrintHeadr='Alfa s.r.o.'");
            start.Restart();
            string folder = Path.Combine(start.Folder, "Requests");
            Directory.CreateDirectory(folder);
            // The catcher's listener is stopped when the using block ends, after the mail has been
            // read.
            using (var smtp = new SmtpCatcher())
            {
                OpenRequest();
                // the modules of BANKA: none is free, so the request takes all or none of them
                UserActions.Click("CALLAZA_BS4M");
                UserActions.Click("CALLAZA_BF");
                UserActions.Click("CALLAZA_MMOD", 2, "CALLAZA_REQ");
                // The click on row 2 of the request column must leave the box unticked, so the
                // checkbox state is turned into "Y" or "N" for a plain string comparison.
                Assert.Equal("N", ((CheckBox)((Matrix)start.App.Forms.ActiveForm.Items.Item("CALLAZA_MMOD").Specific).Columns.Item("CALLAZA_REQ").Cells.Item(2).Specific).Checked ? "Y" : "N");
                UserActions.Click("CALLAZA_BT");
                UserActions.Click("CALLAZA_BREG");
                FillRequest("support@example.com");
                UserActions.Click("CALLAZA_BOBJ");
                string text = ((EditText)start.App.Forms.ActiveForm.Items.Item("CALLAZA_TTXT").Specific).Value;
                Assert.Contains("Objednávateľ: Alfa s.r.o.\nPartner: Partner Ltd\nVybavuje: manager, e-mail sender@example.com, telefón +421 900 111 222\n", text);
                Assert.Contains("- BANKA, nová licencia, s platenými modulmi, doterajšia licencia do " + DateTime.Now.ToString("dd.MM.yyyy") + "\n\nNová licencia", text);
                Assert.DoesNotContain("%", text);
                UserActions.Click("CALLAZA_BYES");
                UserActions.Click("CALLAZA_HSMYN");
                // The SMTP host and port point at the catcher on this machine, and the output
                // folder receives the request file before it is mailed.
                UserActions.Set("CALLAZA_ESMHO", "localhost");
                UserActions.Set("CALLAZA_ESMPO", smtp.Port.ToString());
                UserActions.Set("CALLAZA_EOD", folder);
                UserActions.Click("CALLAZA_BDFLR");

                // The message is only in the log once the form's sending thread has finished,
                // which WaitFor waits for.
                WaitFor("[msgbox] The licence request was sent to:\r\nsupport@example.com");
                // The file name is the add-on's code, an underscore and the company ID set above:
                // AB1A_12345678.dflr.
                string file = Path.Combine(folder, "AB1A_12345678.dflr");
                string request = File.ReadAllText(file);
                foreach (string part in new[] { "<ClientID>12345678</ClientID>", "<ClientName>Alfa s.r.o.</ClientName>", "<PartnerN>Partner Ltd</PartnerN>",
                    "<SegmentName>BANKA</SegmentName>", "<Lic>Y</Lic>", "<code>PLPR</code>", "<subcode>S01</subcode>", "Objednávka licencie doplnku AB1A" })
                {
                    Assert.Contains(part, request);
                }
                // Mail() blocks until the catcher's thread has ended, at most 30 seconds, so the
                // whole SMTP session has been received.
                string mail = smtp.Mail();
                Assert.Contains("RCPT TO:<support@example.com>", mail);
                Assert.Contains("Subject: SAP-CALLAZA_Licence Request: AB1A", mail);
                Assert.Contains("name=AB1A_12345678.dflr", mail);
            }
        }

        [Fact]
        public void ALicenceRequestWithoutTheSupportsEMailIsRefused()
        {
            start.StartUpgraded();
            string folder = Path.Combine(start.Folder, "Requests");
            Directory.CreateDirectory(folder);
            OpenRequest();
            // An empty support address is the one field left blank, and it alone must trigger the
            // refusal asserted below.
            FillRequest("");
            // The answer is given before the click whose dialog it serves, as everywhere in these
            // tests.
            UserActions.Answer(1);
            UserActions.Click("CALLAZA_BOBJ");
            UserActions.Click("CALLAZA_BYES");
            UserActions.Set("CALLAZA_EOD", folder);
            UserActions.Click("CALLAZA_BDFLR");

            WaitFor("[msgbox] Fill in the partner, the phones, the sender and the e-mails.");
            // The refusal comes before any writing: the folder created above stays empty.
            Assert.Empty(Directory.GetFiles(folder));
        }

        [Fact]
        public void ASegmentWhoseStoredVersionAloneIsOlderIsUpgradedOnStartItsDataActionsRunAndItsMenusLoad()
        {
            start.StartUpgraded();
            // BACT is set to 1 and the licence is left empty, so the licence-reading step can
            // succeed here.
            OlderBanka("");
            var main = start.Restart();

            Assert.True(main.CALLAZA_p_UpgradeNotCompleted);
            // While the upgrade is pending, the segment's menus are not loaded and the settings
            // form shows the segment as not up to date.
            Assert.False(start.App.Menus.Exists("CALLAZA_KB_BANKA"));
            Assert.Equal("Not up to date", ((EditText)start.App.Forms.Item("CALLAZA_DBGENERX").Items.Item("CALLAZA_ES4O").Specific).Value);
            int log = UserActions.Log.Count;
            UserActions.Set("CALLAZA_OS4A", "Y");
            UserActions.Click("1");
            // The upgrade runs off the UI thread, so the test waits for it before closing the form
            // with button 2.
            ProgramStart.WaitForUpgrade(main);
            UserActions.Click("2");

            Assert.Contains("[msgbox] The upgrade of the company finished successfully.", UserActions.Log.Skip(log));
            // The data-action counter goes from 1, set by OlderBanka, to 3 once every step has
            // run; compare 2 in the failing case below.
            Assert.Equal("3", start.Scalar("SELECT U_CALLAZA_BACT FROM [@WELRILIO_BNAS]"));
            Assert.Equal("9.1.4.670", start.Scalar("SELECT U_CALLAZA_VSG FROM [@CALLAZA_XXSEGM] WHERE U_CALLAZA_SGCODE='KB' ORDER BY U_CALLAZA_SEGM DESC"));
            // Only after a second restart do the flag clear and the BANKA menu appear.
            main = start.Restart();
            Assert.False(main.CALLAZA_p_UpgradeNotCompleted);
            Assert.True(start.App.Menus.Exists("CALLAZA_KB_BANKA"));
        }

        [Fact]
        public void AFailingDataActionOfTheUpgradeIsReportedAndNotCountedDone()
        {
            start.StartUpgraded();
            // a stored licence that its step cannot read
            OlderBanka("not a licence");
            var main = start.Restart();
            int log = UserActions.Log.Count;
            UserActions.Set("CALLAZA_OS4A", "Y");
            UserActions.Click("1");
            ProgramStart.WaitForUpgrade(main);

            var shown = UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")).ToList();
            Assert.Contains(shown, l => l.Contains("not a valid Base-64 string"));
            Assert.Contains(shown, l => l.StartsWith("[msgbox] The upgrade of the company finished with errors."));
            // The counter stops at 2: the step before the licence step is counted, the failing one
            // is not.
            Assert.Equal("2", start.Scalar("SELECT U_CALLAZA_BACT FROM [@WELRILIO_BNAS]"));
        }

        [Fact]
        public void ARefusedStartShowsOnlyTheRefusal()
        {
            // A DI API connection adds a user-defined object to the company before the program
            // starts, and with it the add-on refuses the company.
            var company = new SAPbobsCOM.Company();
            company.SetSboLoginContext(start.DbPath);
            Assert.Equal(0, company.Connect());
            ((SAPbobsCOM.Recordset)company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.BoRecordset))
                .DoQuery("INSERT INTO OUDO (Code, Name, TableName, ExtName) VALUES ('XBNK', 'Bank statements', 'XBNK', 'BANKA')");
            company.Disconnect();
            // Both logs are noted so that only boxes raised by this start are counted, whether
            // shown through UserActions or through WinForms.
            int log = UserActions.Log.Count, shown = WinFormsMessageBoxes.Shown.Count;

            // the program's start (AB1A.exe): its start form creates the add-on, which refuses the company
            typeof(CALLAZA.AB1A.CALLAZA_StartForm).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            var boxes = UserActions.Log.Skip(log).Where(l => l.StartsWith("[msgbox]")).ToList();
            // Exactly two boxes are allowed: the general start failure first, then the reason, and
            // nothing at all through WinForms.
            Assert.Equal(2, boxes.Count);
            Assert.StartsWith("[msgbox] The add-on AB1A cannot start.", boxes[0]);
            Assert.Equal("[msgbox] The add-on AB1A cannot run in this company.", boxes[1]);
            Assert.Empty(WinFormsMessageBoxes.Shown.Skip(shown));
        }

        [Fact]
        public void TheVatCheckReadsTheValidFlagTheRequestIdAndTheMatchCodesOfTheService()
        {
            using (var vies = new ViesStandIn())
            {
                string requestId, error;
                bool valid = new CALLAZA.Base.VatService.CALLAZA_VatService().m_CheckVatService("SK", "2020123456", "SK", "2020999999", out requestId, out error);

                Assert.Equal("", error);
                Assert.True(valid);
                Assert.Equal("WAPIAAAAW1", requestId);
                // Request holds the body of the last call, so this checks the number that was sent
                // in the first call.
                Assert.Contains("<countryCode>SK</countryCode><vatNumber>2020123456</vatNumber>", vies.Request);
                Assert.False(new CALLAZA.Base.VatService.CALLAZA_VatService().m_CheckVatService("SK", "2020000000", out error));
                Assert.Equal("", error);
            }
        }

        /// <summary>Licences, BANKA ticked, Licence Request.</summary>
        private void OpenRequest()
        {
            // Ticking BANKA before pressing the request button makes the request cover that
            // segment.
            UserActions.Menu("CALLAZA_AB_FDLICX");
            UserActions.Set("CALLAZA_OS4A", "Y");
            UserActions.Click("CALLAZA_BREQ");
        }

        /// <summary>
        /// Only the support address varies between tests, since an empty one is what makes the
        /// request refused.
        /// </summary>
        private static void FillRequest(string support)
        {
            UserActions.Set("CALLAZA_EPARN", "Partner Ltd");
            UserActions.Set("CALLAZA_ETELF", "+421 2 1234 5678");
            UserActions.Set("CALLAZA_EEMO", "sender@example.com");
            UserActions.Set("CALLAZA_ETELO", "+421 900 111 222");
            UserActions.Set("CALLAZA_EEMP", support);
        }

        /// <summary>BANKA's stored version older than the program's, its data actions done up to the first (as an older version left them).</summary>
        private void OlderBanka(string licence)
        {
            // Only the KB segment's row is set back, so the program's newer version sees this one
            // segment as older.
            start.Exec("UPDATE [@CALLAZA_XXSEGM] SET U_CALLAZA_VSG='9.1.4.600' WHERE U_CALLAZA_SGCODE='KB'");
            // The counter 1 and the licence text apply to every row of the bank settings table.
            start.Exec("UPDATE [@WELRILIO_BNAS] SET U_CALLAZA_BACT=1, U_CALLAZA_LIC='" + licence + "'");
        }

        /// <summary>The request is sent by a thread of the form: the user waits for its message.</summary>
        private static void WaitFor(string message)
        {
            // Wait lets the form's sending thread finish before the log is searched.
            UserActions.Wait();
            Assert.Contains(message, UserActions.Log.ToArray());
        }

        public void Dispose()
        {
            start.Dispose();
        }

        /// <summary>An SMTP server on a free port of this machine that takes one mail and keeps what it was sent.</summary>
        private sealed class SmtpCatcher : IDisposable
        {
            /// <summary>
            /// Port 0 makes the system choose a free loopback port, which Port reads back once the
            /// listener has started.
            /// </summary>
            private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            private readonly StringBuilder received = new StringBuilder();
            private readonly Thread thread;
            public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

            public SmtpCatcher()
            {
                listener.Start();
                // As a background thread, it cannot keep the test process alive if no client ever
                // connects.
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            private void Serve()
            {
                // Only one connection is accepted, so one mail is the most the catcher can take.
                using (TcpClient client = listener.AcceptTcpClient())
                using (var reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                using (var writer = new StreamWriter(client.GetStream(), Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
                {
                    // Every reply uses CRLF line ends and is flushed at once, because the client
                    // waits for each reply before its next command.
                    writer.WriteLine("220 catcher");
                    bool data = false;
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        received.AppendLine(line);
                        // Inside DATA, every line is stored until a lone "." ends the message,
                        // which is then answered with 250.
                        if (data) { if (line == ".") { data = false; writer.WriteLine("250 queued"); } continue; }
                        // The command is the first space-separated word, upper-cased, so EHLO,
                        // MAIL and RCPT all fall through to "250 ok".
                        string verb = line.Split(' ')[0].ToUpperInvariant();
                        if (verb == "DATA") { data = true; writer.WriteLine("354 end with ."); }
                        else if (verb == "QUIT") { writer.WriteLine("221 bye"); break; }
                        else writer.WriteLine("250 ok");
                    }
                }
            }

            public string Mail()
            {
                // The join fails the test if the session has not ended within 30 seconds.
                Assert.True(thread.Join(TimeSpan.FromSeconds(30)), "no mail came");
                return received.ToString();
            }

            public void Dispose() { listener.Stop(); }
        }

        /// <summary>
        /// The EU VIES checkVat service on a free port of this machine (the app setting VatServiceUrl points at it): one company is
        /// registered; an approximate check compares the trader's data with it (match code 1 = matches, 2 = differs, 3 = not given).
        /// </summary>
        private sealed class ViesStandIn : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly Thread thread;
            public string Request { get; private set; }

            public ViesStandIn()
            {
                // A TcpListener on port 0 finds a free port and is stopped at once, so that
                // HttpListener can then claim that port.
                var free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                int port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                // HttpListener requires each prefix to end in a slash.
                string url = "http://localhost:" + port + "/vies/checkVatService/";
                listener.Prefixes.Add(url);
                listener.Start();
                Setting(url);
                thread = new Thread(Serve) { IsBackground = true };
                thread.Start();
            }

            private void Serve()
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a call arrives; closing the listener makes it
                        // throw, and the catches below end the thread quietly.
                        HttpListenerContext c = listener.GetContext();
                        Request = new StreamReader(c.Request.InputStream).ReadToEnd();
                        string vat = Element("vatNumber"), name = Element("traderName");
                        bool valid = vat == "2020123456";
                        // An approximate check is recognised by its operation name, and the name
                        // match is 3 when traderName is empty, 1 when it equals the registered
                        // name, and 2 otherwise.
                        string body = Request.Contains("checkVatApprox")
                            ? "<checkVatApproxResponse xmlns=\"urn:ec.europa.eu:taxud:vies:services:checkVat:types\"><countryCode>SK</countryCode><vatNumber>" + vat
                              + "</vatNumber><requestDate>" + DateTime.Today.ToString("yyyy-MM-dd") + "</requestDate><valid>" + (valid ? "true" : "false")
                              + "</valid><traderName>Alfa s.r.o.</traderName><traderCompanyType></traderCompanyType><traderAddress>Hlavna 1, 81101 Bratislava</traderAddress>"
                              + "<traderStreet>Hlavna 1</traderStreet><traderPostcode>81101</traderPostcode><traderCity>Bratislava</traderCity><traderNameMatch>"
                              + (name == "" ? "3" : name == "Alfa s.r.o." ? "1" : "2") + "</traderNameMatch><traderCompanyTypeMatch>3</traderCompanyTypeMatch>"
                              + "<traderStreetMatch>3</traderStreetMatch><traderPostcodeMatch>3</traderPostcodeMatch><traderCityMatch>3</traderCityMatch>"
                              + "<requestIdentifier>WAPIAAAAW1</requestIdentifier></checkVatApproxResponse>"
                            : "<checkVatResponse xmlns=\"urn:ec.europa.eu:taxud:vies:services:checkVat:types\"><countryCode>SK</countryCode><vatNumber>" + vat
                              + "</vatNumber><requestDate>" + DateTime.Today.ToString("yyyy-MM-dd") + "</requestDate><valid>" + (valid ? "true" : "false")
                              + "</valid><name>---</name><address>---</address></checkVatResponse>";
                        byte[] answer = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
                        c.Response.ContentType = "text/xml; charset=utf-8";
                        c.Response.OutputStream.Write(answer, 0, answer.Length);
                        c.Response.Close();
                    }
                }
                catch (HttpListenerException) { }
                catch (ObjectDisposedException) { }
            }

            private string Element(string name)
            {
                // Only the first occurrence of each tag is used, and a missing tag gives "". For
                // vatNumber (9 letters), the value starts 11 characters after the opening "<".
                int from = Request.IndexOf("<" + name + ">"), to = Request.IndexOf("</" + name + ">");
                return from < 0 || to < 0 ? "" : Request.Substring(from + name.Length + 2, to - from - name.Length - 2);
            }

            /// <summary>The app setting VatServiceUrl of this process (null: none), set in Mono's loaded configuration of the program.</summary>
            private static void Setting(string url)
            {
                // Reading AppSettings first makes ConfigurationManager load its configuration, so
                // the private fields read next are set.
                string loaded = System.Configuration.ConfigurationManager.AppSettings["VatServiceUrl"];
                object system = typeof(System.Configuration.ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var config = (System.Configuration.Configuration)system.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
                config.AppSettings.Settings.Remove("VatServiceUrl");
                if (url != null) config.AppSettings.Settings.Add("VatServiceUrl", url);
            }

            public void Dispose()
            {
                // Passing null only removes the key, so later code in the process finds no
                // VatServiceUrl.
                Setting(null);
                listener.Close();
            }
        }
    }
}
