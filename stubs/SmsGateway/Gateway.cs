// Stand-in for the SMS web service that the app posts to, which can't be had here. It serves the
// two methods the app calls, SmartSMS.asmx/SendXsms and SmartSMS.asmx/BalanceX, on 127.0.0.1, for
// the accounts it is given (user name, password, balance in units, kept in memory), and answers
// as an ASMX service does: an XML string element.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace SmsGateway
{
    public class Gateway : IDisposable
    {
        const int SmsLength = 160;
        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, (string Password, int Balance)> accounts;
        readonly TextWriter console;

        /// <summary>
        /// Each account line is "UserName Password Balance".
        /// </summary>
        public Gateway(int port, IEnumerable<string> accountLines, TextWriter console)
        {
            this.console = console;
            accounts = accountLines.Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Where(fields => fields.Length == 3)
                .ToDictionary(fields => fields[0], fields => (fields[1], int.Parse(fields[2])));
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        }

        public void Start()
        {
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                // One request at a time, so a balance is never spent twice.
                Answer(context);
            }
        }

        void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                body = reader.ReadToEnd();
            var form = HttpUtility.ParseQueryString(body);
            var status = 200;
            string text, missing;
            switch (context.Request.Url.AbsolutePath)
            {
                case "/SmartSMS.asmx/SendXsms":
                    missing = Missing(form, "UserName", "Password", "Sender", "Message", "Numbers", "Signature", "Domain");
                    text = missing ?? Send(form);
                    break;
                case "/SmartSMS.asmx/BalanceX":
                    missing = Missing(form, "UserName", "Password", "Sender", "Signature", "Domain");
                    text = missing ?? Balance(form);
                    break;
                default:
                    missing = null;
                    status = 404;
                    text = "Not found";
                    break;
            }
            if (missing != null) status = 500;
            var reply = status == 200
                ? $"<?xml version=\"1.0\" encoding=\"utf-8\"?><string xmlns=\"http://tempuri.org/\">{SecurityElement.Escape(text)}</string>"
                : text;
            var bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = status == 200 ? "text/xml; charset=utf-8" : "text/plain; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        static string Missing(NameValueCollection form, params string[] fields)
        {
            var missing = fields.FirstOrDefault(field => form[field] == null);
            return missing == null ? null : $"Missing form field: {missing}";
        }

        bool SignIn(NameValueCollection form, out int balance)
        {
            balance = 0;
            if (!accounts.TryGetValue(form["UserName"], out var account) || account.Password != form["Password"])
                return false;
            balance = account.Balance;
            return true;
        }

        string Balance(NameValueCollection form)
        {
            return SignIn(form, out var balance) ? $"Balance: {balance} units" : "Invalid username or password";
        }

        string Send(NameValueCollection form)
        {
            if (!SignIn(form, out var balance)) return "Invalid username or password";
            var message = form["Message"];
            var numbers = form["Numbers"].Split(',').Select(n => n.Trim()).Where(n => n.Length > 0).ToList();
            // One unit per recipient for each started 160 characters.
            var cost = numbers.Count * ((message.Length + SmsLength - 1) / SmsLength);
            if (cost > balance) return $"Insufficient balance: {balance} units";
            balance -= cost;
            accounts[form["UserName"]] = (form["Password"], balance);
            foreach (var number in numbers)
                console.WriteLine($"{form["Sender"]} -> {number}: {message}");
            return $"Message sent to {numbers.Count} recipient(s). Balance: {balance} units";
        }
    }
}
