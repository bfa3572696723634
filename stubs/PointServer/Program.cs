// Entry point of the servers' stand-in (Server.cs): loads seed.json and serves on the url given by
// --urls (start.sh) or http://127.0.0.1:5080, then prints the settings that point the app at it.
namespace PointServer;

public static class Program
{
    public static void Main(string[] args)
    {
        var i = Array.IndexOf(args, "--urls");
        var url = i < 0 ? "http://127.0.0.1:5080" : args[i + 1];
        var app = Server.Build(ServerState.Load(), url);
        app.Start();
        var at = Server.Address(app);
        Console.WriteLine(at);
        Console.WriteLine("POINTAPP_API_URL=" + at + "/CustomerAPI/api/PointApp/");
        Console.WriteLine("JUSO_API_URL=" + at + "/addrlink/addrLinkApi.do");
        Console.WriteLine("KORCHAM_API_URL=" + at + "/RetailWF/api/Korcham");
        app.WaitForShutdown();
    }
}
