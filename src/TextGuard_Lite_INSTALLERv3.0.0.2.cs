/*
 * Checks a remote XML file for a newer release before starting, offering to open its download link
 * and then exit. It then runs the main form only while a fixed trial cutoff has not passed. Any
 * failure while reading the update file is swallowed, so startup continues without an update
 * prompt. The update check runs first, so a user who accepts an update exits before the trial
 * check is reached.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using System.Diagnostics;
namespace TextGuard {
    static class Program {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main() {
            //Update Script Begins
            //Download location of the newer version, read from the remote file.
            string download_url = "";
            //Declaring remote_version for version information from remote file
            Version remote_version = null;
            //1st url
            string _update_url = @"http://www.updates.example/software/SoftwareUpdate.xml";


            //Main XML File to check for software updates
            XmlTextReader main_textReader = null;

            try {
                main_textReader = new XmlTextReader(_update_url);
                // Prohibiting DTDs and clearing the resolver stops the reader from processing DTDs
                // or fetching external resources named by the document.
                main_textReader.DtdProcessing = DtdProcessing.Prohibit;
                main_textReader.XmlResolver = null;
                main_textReader.MoveToContent();

                //Read the nodes
                string elementName = "";

                // Only a document whose root element is TextGuardLite is read; any other root
                // leaves both the version and the url unset.
                if ((main_textReader.NodeType == XmlNodeType.Element) && (main_textReader.Name == "TextGuardLite")) {
                    while (main_textReader.Read()) {
                        if (main_textReader.NodeType == XmlNodeType.Element) {
                            // Remembers the most recent element name so the next text node can be
                            // matched to it; if an element repeats, the text of the last one wins.
                            elementName = main_textReader.Name;
                        }
                        else {
                            if ((main_textReader.NodeType == XmlNodeType.Text) && (main_textReader.HasValue)) {
                                switch (elementName) {
                                    case "version":
                                        // A malformed version string throws here and is swallowed
                                        // by the catch below, leaving remote_version null.
                                        remote_version = new Version(main_textReader.Value);
                                        break;
                                    case "url":
                                        download_url = main_textReader.Value;
                                        break;
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception) {
                
            }
            finally {
                if (main_textReader != null)
                    main_textReader.Close();
            }
            //Get current version information.
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            //Compare version from application with remote xml files version number
            if (ver.CompareTo(remote_version) < 0) {

                DialogResult update_info = MessageBox.Show("You are currently running version " + ver.Major + "." + ver.Minor + "." + ver.Build + "." + ver.Revision +
                                                           "\nVersion " + remote_version.Major + "." + remote_version.Minor + "." + remote_version.Build + "." + remote_version.Revision + " of Text Guard lite is now available." +
                                                           "\n\nWould you like to download it?",
                                                           "Update Available", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);


                if (update_info == DialogResult.Yes) {

                    Uri download_uri;
                    // Only absolute http or https links are opened; an empty or invalid url skips
                    // the browser, but the program still exits.
                    if (Uri.TryCreate(download_url, UriKind.Absolute, out download_uri) &&
                        (download_uri.Scheme == Uri.UriSchemeHttp || download_uri.Scheme == Uri.UriSchemeHttps))
                        Process.Start(download_uri.AbsoluteUri);
                    Environment.Exit(1);

                }
            }

            //Update Script Ends
            
            
            //Program Starts
            //--------------
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);


           // Compare is negative once the current time is past the cutoff, so the program shows
           // the trial message and exits instead of running the form.
           if (DateTime.Compare(new DateTime(2010, 04, 9), DateTime.Now) < 0)
            {
                MessageBox.Show("Trial Expired!");
                Environment.Exit(1);
            }
            else
            {

                Application.Run(new Form1());
            }
        }
    }
}
