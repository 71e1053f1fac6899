// Starts the SMS web service stand-in: dotnet run --project stubs/SmsGateway -- PORT ACCOUNTS_FILE
using System;
using System.IO;
using System.Threading;
using SmsGateway;

if (args.Length != 2 || !int.TryParse(args[0], out var port))
{
    Console.Error.WriteLine("usage: SmsGateway PORT ACCOUNTS_FILE");
    return 2;
}
using var gateway = new Gateway(port, File.ReadAllLines(args[1]), Console.Out);
gateway.Start();
Console.WriteLine($"SMS gateway listening on http://127.0.0.1:{port}/");
Thread.Sleep(Timeout.Infinite);
return 0;
