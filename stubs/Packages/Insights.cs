// Stand-in for the Xamarin.Insights package, whose crash-report service can't be had: a report is
// one line on standard error, the exception's type and message.
using System;

namespace Xamarin
{
    public static class Insights
    {
        public static void Report(Exception exception)
        {
            Console.Error.WriteLine("{0}: {1}", exception.GetType().FullName, exception.Message.Replace(Environment.NewLine, " "));
        }
    }
}
