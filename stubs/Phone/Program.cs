// The phone stand-in's console: prints the screen after each typed command.
using System;
using System.Linq;
using Phone;

// Routes each line to the phone by first word, unknown ones whole to Answer; failures print after
// "! ", then the screen reprints.
var phone = new PhoneDevice();
phone.Start();
Console.Write(phone.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (parts.Length == 0)
        continue;
    try
    {
        switch (parts[0])
        {
            case "tap":
            case "check": phone.Tap(int.Parse(parts[1])); break;
            case "type": phone.Type(int.Parse(parts[1]), parts.Length > 2 ? parts[2] : ""); break;
            case "pick": phone.Pick(int.Parse(parts[1]), parts[2]); break;
            case "back": phone.Back(); break;
            case "scan": phone.Scan(parts[1]); break;
            case "push":
                phone.Push(line.Trim().Split(' ').Skip(1).Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => (object)p[1]));
                break;
            case "sleep": phone.Sleep(); break;
            case "resume": phone.Resume(); break;
            case "token": phone.IssueToken(); break;
            case "wait": phone.Settle(int.Parse(parts[1])); break;
            case "quit": return;
            default: phone.Answer(line.Trim()); break;
        }
    }
    catch (Exception ex)
    {
        Console.WriteLine("! " + ex.Message);
    }
    Console.Write(phone.Screen());
}
