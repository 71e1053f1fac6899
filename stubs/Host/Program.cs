// Starts the stand-in phone with the app and feeds it the lines read from standard input.
using System;
using Host;

var phone = new Phone(Console.Out);
phone.Start();
phone.WaitIdle(TimeSpan.FromSeconds(0.5));
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    phone.Input(line);
}
// At the end of input, queued work finishes before the phone is switched off.
phone.WaitIdle(TimeSpan.FromSeconds(2));
Console.Write(phone.Screen());
