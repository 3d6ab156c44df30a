/*
 * Declares a RestSharp-based wrapper that runs GETs for a list of URLs, with
 * maxGleichzeitigeAufrufe defaulting to 6, and exposes the answers and responses as lists.
 */
using System.Collections.Generic;
using GlobaleDefinitionen;
using RestSharp;

namespace ElvoNex.Tools
{
    public interface IRestWrapperMultiThread
    {
        IList<string> Antworten { get; }
        IList<IRestResponse> ResponseListe { get; }
        int TimeoutInMinuten { get; set; }

        void InitialisiereRestWrapperOhneAuthenticator(string basisUrl);
        void InitialisiereRestWrapper(string basisUrl, string benutzername, string passwort);
        FehlerObjekt FuehreGetsAus(List<string> urls, int maxGleichzeitigeAufrufe = 6);
    }
}
