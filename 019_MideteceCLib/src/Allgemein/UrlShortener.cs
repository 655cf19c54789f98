/*
 * Turns long URLs into short ones stored in the database and resolves them back. GenerateShortUrl
 * returns its input unchanged unless the "UseShortUrlsForMails" setting (default "true") is "true"
 * in any letter case. Otherwise it builds host + "ShortUrl/" + the code returned by the stored
 * procedure, taking the host either from the long URL or from the default web project.
 * GetLongUrlFromShortUrl turns a 22-character code back into a Guid key and reads the stored URL.
 */
using System;
using Midetec.Core.Data;

namespace Midetec.eCLib.Allgemein
{
    public class UrlShortener : eCDataLib
    {
        public enum ShortUrlSource
        {
            FromLongUrl,                    // used in mail triggers
            FromDefaultWebProject           // used in DataAction generated pdf/html
        }

        public UrlShortener()
        {
        }

        public string GenerateShortUrl(string longUrl, ShortUrlSource shortUrlSource = ShortUrlSource.FromLongUrl, DateTime? validUntil = null)
        {
            // Check if ShortUrls should really be used in general
            bool use = LoadEinstellung("UseShortUrlsForMails", "true").ToLower() == "true";
            if (!use)
                return longUrl;

            string result = null;

            switch(shortUrlSource)
            {
                case ShortUrlSource.FromLongUrl:
                    {
                        // The text before the first "VController.aspx" becomes the host prefix,
                        // and the rest, from the marker on, is what gets stored. Without the
                        // marker, result stays null and the method returns null.
                        if (longUrl.Contains("VController.aspx"))
                        {
                            int pos = longUrl.IndexOf("VController.aspx");

                            string host = longUrl.Substring(0, pos);
                            string path = longUrl.Substring(pos);

                            result = host + "ShortUrl/" + CallShortUrlProcedure(path, validUntil);
                        }
                    }
                    break;

                case ShortUrlSource.FromDefaultWebProject:
                    {
                        var dt = getDataAccessObject("DefaultWebProject").GetDaten();
                        if (dt.Rows.Count == 0)
                            throw new Exception("Could not find default web project!");

                        string host = dt.Rows[0]["UrlWeb"].ToString();
                        if (string.IsNullOrEmpty(host))
                            throw new Exception("Web project url is empty!");

                        // A trailing slash is added so that "ShortUrl/" joins as its own path
                        // segment.
                        if (!host.EndsWith("/"))
                            host += "/";

                        result = host + "ShortUrl/" + CallShortUrlProcedure(longUrl, validUntil);
                    }
                    break;

                default:
                    throw new Exception("Unknown url source");
            }

            return result;
        }

        private string CallShortUrlProcedure(string longUrl, DateTime? validUntil = null)
        {
            return (string)ExecuteProcedurScalar("eCert_GenerateShortUrl@Sel", new[] {
                                                    new IDataAccessLayerBase.ProzedurParameter("@longUrl", longUrl),
                                                    new IDataAccessLayerBase.ProzedurParameter("@shortUrlGueltigBis", Midetec.Core.ConvertEx.ToDBValue(validUntil)) });
        }

        public string GetLongUrlFromShortUrl(string shortUrl)
        {
            if (shortUrl == null)
            {
                throw new ArgumentNullException("ShortUrl is NULL");
            }

            if (shortUrl.Length != 22)
            {
                throw new System.FormatException("ShortUrl has to be 22 characters long!");
            }

            // The code is a URL-safe Base64 form of the 16-byte Guid: "_" and "-" map back to "/"
            // and "+", and "==" restores the padding to 24 characters, which decode to exactly 16
            // bytes.
            var guid = new Guid(Convert.FromBase64String(shortUrl.Replace("_", "/").Replace("-", "+") + "=="));
            var dt = FillDaten("GetUrlFromPK", guid);

            var url = dt.FieldWithCheck<string>("Url");
            return url;
        }
    }
}
