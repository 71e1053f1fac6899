/*
 * Holds app-wide settings: the gateway base address, read on every access from an environment
 * variable with a fixed fallback, plus endpoint paths and other constant values.
 */
using System.Net.NetworkInformation;
using Mobile.Services;
using Xamarin.Forms;

namespace Mobile.Utility
{
    public class Constant
    {
        public static string APIBaseAddress => System.Environment.GetEnvironmentVariable("SMS_GATEWAY_URL") ?? "http://sms-gateway.example";
        public const string SendEndpoint = @"SmartSMS.asmx/SendXsms";
        public const string BalanceEndpoint = @"SmartSMS.asmx/BalanceX";
        public const string Domain = "xmx";
        #region Insights Info 
        public const string InsightsKey = "YOUR_INSIGHTS_KEY";

        #endregion 
    }
}
