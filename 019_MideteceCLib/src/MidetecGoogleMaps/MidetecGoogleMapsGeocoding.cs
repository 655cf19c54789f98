/*
 * Geocodes a postal address with one synchronous HTTP request. FindAddress joins the non-empty
 * parts with '+', inserts them into the URL template and sends two-letter language preferences in
 * Accept-Language. It deserialises the JSON reply into MidetecGoogleMapsAddressObject and keeps
 * the raw text in ResponseJsonData. Any failure is swallowed and returned as an object whose
 * status is "error".
 */
using System;
using System.Net;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using System.Web;
using System.IO;

namespace Midetec.eCLib.MidetecGoogleMaps
{
    public class MidetecGoogleMapsGeocoding
    {
        /// <summary>
        /// the response as a Json format
        /// </summary>
        public string ResponseJsonData { get; protected set; }

        /// <summary>
        /// Template with an {Address} placeholder, built once in the constructor, so a key changed
        /// later in the settings only takes effect for new instances.
        /// </summary>
        public string Url { get; protected set; }

        /// <summary>
        /// GoogleMaps API Key returned from eCert-Einstellungen (SysEinstellungen-Table), if key is empty returns a fallback
        /// </summary>
        public string GoogleMapsKey
        {
            get
            {
                var sysKey = EinstellungenProModul.SysEinstellungen["GoogleMapsKey"];
                // An empty or null setting yields a fixed literal instead, and requests are still
                // sent with that literal as the key.
                if(string.IsNullOrEmpty(sysKey))
                    return "YOUR_GOOGLE_MAPS_API_KEY";
                return sysKey;
            }
        }

        /// <summary>initializes a new instance of the MidetecGoogleMapsGeocoding class.</summary>
        public MidetecGoogleMapsGeocoding()
        {
            /* https://developers.google.com/maps/documentation/geocoding/#Types */
            Url = "https://maps.googleapis.com/maps/api/geocode/json?address={Address}&key=" + GoogleMapsKey;
        }

       



        /// <summary>
        /// Finds an address given all parameters condition.
        /// </summary>
        /// <param name="streetCode">The street code - house number.</param>
        /// <param name="street">The street.</param>
        /// <param name="city">The city.</param>
        /// <param name="country">The country.</param>
        /// <param name="personLanguage">The person language.</param>
        /// <param name="userLanguage">The user language.</param>
        /// <returns>MidetecGoogleMapsAddressObject.</returns>
        public MidetecGoogleMapsAddressObject FindAddress(string streetCode, string street, string city, string country, string personLanguage = "en-gb", string userLanguage = "en-gb")
        {
            // Example: streetCode "12", street "Main St", an empty city and country "CH" give
            // "12+Main St+CH". This code does not URL-encode the parts; in a query string '+'
            // reads as a space.
            StringBuilder sbAddress = new StringBuilder();

            if (!string.IsNullOrEmpty(streetCode))
            {
                sbAddress.Append(streetCode);
            }

            if (!string.IsNullOrEmpty(street))
            {
                // A '+' is added only when something precedes it, so skipped parts leave no
                // leading or doubled separators.
                if (!string.IsNullOrEmpty(sbAddress.ToString())) sbAddress.Append("+");
                sbAddress.Append(street);
            }

            if (!string.IsNullOrEmpty(city))
            {
                if (!string.IsNullOrEmpty(sbAddress.ToString())) sbAddress.Append("+");
                sbAddress.Append(city);
            }

            if (!string.IsNullOrEmpty(country))
            {
                if (!string.IsNullOrEmpty(sbAddress.ToString())) sbAddress.Append("+");
                sbAddress.Append(country);
            }

            string sUrl = this.Url.Replace("{Address}", sbAddress.ToString());

            HttpWebRequest interactRequest = (HttpWebRequest)WebRequest.Create(sUrl);
            interactRequest.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            // Non-empty language values must have at least two characters, because Substring(0, 2)
            // below runs outside the try block.
            if (string.IsNullOrEmpty(userLanguage))
            {
                userLanguage = "en-gb";
            }

            if (string.IsNullOrEmpty(personLanguage))
            {
                personLanguage = "en-gb";
            }

            // Example: userLanguage "de-ch" and personLanguage "fr-fr" give
            // "de,fr,en-US;q=0.7,en;q=0.3", with the user's language first.
            var langString = string.Format("{0},{1},en-US;q=0.7,en;q=0.3", userLanguage.Substring(0, 2).ToLower(), personLanguage.Substring(0, 2).ToLower());

            interactRequest.Headers.Add("Accept-Language",langString);
         
           
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            MidetecGoogleMapsAddressObject iresult = new MidetecGoogleMapsAddressObject(); 

            // Network errors, HTTP error statuses (GetResponse throws WebException for those) and
            // malformed JSON all end in the catch.
            try
            {
                using (HttpWebResponse _response = (HttpWebResponse)interactRequest.GetResponse())  //get and returns Response here
                {
                    using (StreamReader responseStream = new StreamReader(_response.GetResponseStream()))
                    {
                        var googleJSONData = responseStream.ReadToEnd();
                        var bytes = Encoding.UTF8.GetBytes(googleJSONData);
                        var json = Encoding.UTF8.GetString(bytes);
                        // Stored before deserialising, so the raw reply is kept even when
                        // Deserialize throws.
                        this.ResponseJsonData = json;
                        iresult = serializer.Deserialize<MidetecGoogleMapsAddressObject>(ResponseJsonData);          /* ... and deserialize to the MidetecGoogleMapsAddresObject */
                    }
                }
            }
            catch
            {
                // Only exceptions produce "error", and results is null then; otherwise status
                // carries the service's own status text.
                iresult.status = "error";
            }

            return iresult;
        }
    }
}
