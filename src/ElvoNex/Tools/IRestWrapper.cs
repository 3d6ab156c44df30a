/*
 * Declares a stateful RestSharp wrapper in which credentials, URL, headers and body are set
 * through void methods and the client and request are initialised separately. Each execute method
 * returns a FehlerObjekt, and the result is read from Antwort, _Response and StatusCode.
 */
using System.Net;
using GlobaleDefinitionen;
using RestSharp;

namespace ElvoNex.Tools
{
    
    public interface IRestWrapper
    {
        void SetzeBenutzer(string benutzername, string passwort);
        void SetzeUrl(string url);
        void InitialisiereRestClient();
        void InitialisiereRestClientOhneAuthenticator();
        void InitialisiereRestRequest();
        void SetzeBody(string body);
        void SetzeJsonBody(string body);
        void SetzeHeader(string name, string wert);
        string Antwort { get; }
        FehlerObjekt FuehrePostAus(string login);
        FehlerObjekt FuehreGetAus(string resource);
        FehlerObjekt FuehreDeleteAus(string resource);
        int TimeoutInMinuten { get; set; }
        IRestResponse _Response { get; }
        HttpStatusCode StatusCode { get; }
    }
}
