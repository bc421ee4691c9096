namespace CalroRo.Mobile.Models
{
    /// <summary>
    /// The API's answer: an error flag and message, the reset code, and the client it carries.
    /// </summary>
    public class LoginModel
    {
        public bool error { get; set; }
        public string message { get; set; }
        public string code { get; set; }
        public Client client { get; set; }
    }

    public class RegisterModel : LoginModel { }

    public class Client
    {
        public string client_id { get; set; }
        public string first_name { get; set; }
        public string last_name { get; set; }
        public string email { get; set; }
        public string phone { get; set; }
        public string image { get; set; }
        public string api_key { get; set; }
    }
}
