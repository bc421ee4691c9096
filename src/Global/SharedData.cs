using System;

namespace CalroRo.Mobile.Global
{
    /// <summary>
    /// The web API's addresses, all built on baseUri, which the setting CALRORO_API gives.
    /// </summary>
    public static class SharedData
    {
        public static readonly string baseUri = Environment.GetEnvironmentVariable("CALRORO_API") ?? "http://localhost:5080/";

        public static readonly string LoginApi = baseUri + "api/login";
        public static readonly string AddClientApi = baseUri + "api/register";
        // The e-mail is appended to this address.
        public static readonly string ForgotPasswordApi = baseUri + "api/forgotpassword/";
        public static readonly string UpdatePwdApi = baseUri + "api/updatepassword";
        public static readonly string UpdateClientApi = baseUri + "api/updateclient";
        public static readonly string UpdateUserPicture = baseUri + "api/updatepicture";
        public static readonly string AllRubriquesApi = baseUri + "api/rubriques";
        // A task's id is appended to this address.
        public static readonly string WebServiceUrl = baseUri + "api/tasks/";

        // A blank 1x1 PNG, in Base64, for a client with no picture.
        public const string DefaultUserPicture = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg==";
    }
}
