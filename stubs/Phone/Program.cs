// Stand-in for the phone: starts the app (`offline` as argument: with the network off) and reads
// commands from the terminal or a pipe until `quit` or the end of its input.
using System;
using System.Linq;

var phone = new CalroRo.Phone.Phone();
Console.WriteLine(CalroRo.Phone.Phone.Commands);
Console.WriteLine(phone.Start(online: !args.Contains("offline")));
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    if (line.Trim() == "") continue;
    Console.WriteLine("> " + line);
    Console.WriteLine(phone.Do(line));
}
Console.WriteLine(phone.Do("quit"));
