/*
 * Downloads an update descriptor XML asynchronously and copies its version, release date, download
 * URL and release notes into this object's properties. CheckAsync only starts the request and
 * returns; the values appear later, when the completion callback runs, and IsCheckOk becomes true
 * only after the whole document has been read. Network and parse failures go to AsmDebug.Log
 * rather than being thrown to the caller.
 */
using System;
using System.Net;
using System.Windows;
using System.Xml;
using AnimeStartMenu.Debug;

namespace AnimeStartMenu.Classes
{
    public class AsmUpdater
    {
        public WebClient   Client;
        private Version _netVersion;
        private string  _updateUrl;
        private string  _releaseDate;
        private string  _releaseNotes;
        private bool    _isCheckOk;

        private enum UpdateStatesEnum { None = 0, Normal = 1, Important }

        /// <summary>
        /// When the UPDATE_XML_URL environment variable is set it replaces the built-in address,
        /// and it is read again on every access.
        /// </summary>
        public string  XmlUrl       { get { return Environment.GetEnvironmentVariable("UPDATE_XML_URL") ?? @"http://updates.example/update.xml"; } }
        public Version NetVersion   { get { return _netVersion; }   set { _netVersion = value; } }
        public string  UpdateUrl    { get { return _updateUrl; }    set { _updateUrl = value; } }
        public string  ReleaseDate  { get { return _releaseDate; }  set { _releaseDate = value; } }
        public string  ReleaseNotes { get { return _releaseNotes; } set { _releaseNotes = value; } }
        /// <summary>
        /// Stays false until a check has parsed the descriptor fully; the private setter leaves the
        /// callback as the only writer.
        /// </summary>
        public bool    IsCheckOk    { get { return _isCheckOk; }    private set { _isCheckOk = value; } }

        public void CheckAsync()
        {
            using (Client = new WebClient())
            {
                Client.OpenReadCompleted += (sender, args) =>
                {
                    if (args.Error != null)
                    {
                        AsmDebug.Log(args.Error);
                        return;
                    }
                    try
                    {
                        var xmd = new XmlDocument();
                        // With no resolver set, loading won't fetch external DTDs or entities that
                        // the downloaded document refers to.
                        xmd.XmlResolver = null;
                        using (var stream = args.Result)
                            xmd.Load(stream);
                        // SelectSingleNode on the document matches only a root element named
                        // Update; any other root leaves every property as it was.
                        var root = xmd.SelectSingleNode("Update");
                        if (root == null)
                        {
                            AsmDebug.Log("AsmUpdater:root == null");
                            return;
                        }
                        var version = root.SelectSingleNode("Version");
                        // Missing elements are skipped and keep earlier values. A malformed
                        // version string makes the Version constructor throw, which the catch
                        // logs, so IsCheckOk stays false and the later fields are not read.
                        if (version != null)
                            this.NetVersion = new Version(version.InnerText);

                        // Lookups are case-sensitive and use the element names RealeseDate and
                        // RealeseNotes exactly as written here.
                        var releaseDate = root.SelectSingleNode("RealeseDate");
                        if (releaseDate != null)
                            this.ReleaseDate = releaseDate.InnerText;

                        var updateUrl = root.SelectSingleNode("Url");
                        if (updateUrl != null)
                            this.UpdateUrl = updateUrl.InnerText;

                        var releaseNotes = root.SelectSingleNode("RealeseNotes");
                        if (releaseNotes != null)
                            this.ReleaseNotes = releaseNotes.InnerText;
                        // Reached only after every lookup above completed without throwing.
                        this.IsCheckOk = true;
                    }
                    catch (Exception e)
                    {
                        AsmDebug.Log(e);
                    }
                };
                Client.OpenReadAsync(new Uri(XmlUrl, UriKind.RelativeOrAbsolute));
            }
        }
    }
}
