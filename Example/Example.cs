// Example: calls the BackEnd SDK (001_Assets) the way a game does, against the server stand-in at BACKEND_URL
// (default http://127.0.0.1:8089/), and prints each reply. If nothing answers there, it starts the stand-in in-process.
using System;
using System.Net.Sockets;
using BackEnd;

public static class Example
{
    public static void Main()
    {
        Uri url = new Uri(Environment.GetEnvironmentVariable("BACKEND_URL") ?? "http://127.0.0.1:8089/");
        try
        {
            // Connecting and closing at once only probes for a listener; a refused connection
            // throws SocketException.
            new TcpClient(url.Host, url.Port).Close();
        }
        catch (SocketException)
        {
            new BackendServer.Server().Start(url.Port);
            Console.WriteLine("(nothing answered on port " + url.Port + ": started the server stand-in in-process)");
        }

        Backend backend = Backend.Initialize("example-app", "example-signature-key", "example-hash");
        // Ticks make the ID new on each run, so each run signs up a fresh account.
        string id = "example" + DateTime.UtcNow.Ticks;
        Print("customSignUp", backend.BMember.customSignUp(id, "secret"));
        Print("customLogin", backend.BMember.customLogin(id, "secret"));
        Print("CreateNickname", backend.BMember.CreateNickname(false, id));

        Param param = new Param();
        param.Add("rank0", "1200");
        BackendReturnObject inserted = backend.GameInfo.insert("score", param);
        Print("GameInfo.insert score", inserted);
        // findOne reads back the row just written, using the inDate that the insert returned.
        Print("GameInfo.findOne", backend.GameInfo.findOne("score", inserted.getInDate()));

        Print("Notice.noticeList", backend.Notice.noticeList());
        Print("Rank.rankList", backend.Rank.rankList());
        Print("Rank.rankOne score.rank0", backend.Rank.rankOne("score.rank0"));
        Print("Coupon.couponList", backend.Coupon.couponList());
        Print("Coupon.couponUse WELCOME2019", backend.Coupon.couponUse("WELCOME2019"));

        BackendReturnObject room = backend.Room.createRoom("example room", "waiting", "{}");
        Print("Room.createRoom", room);
        // The room ID is taken from the createRoom reply's JSON.
        Print("Room.getRoom", backend.Room.getRoom(room.GetReturnValuetoJSON()["roomId"].ToString()));
        Print("Utils.ServerTime", backend.Utils.ServerTime());
    }

    private static void Print(string call, BackendReturnObject BRO)
    {
        // Prints the call name, then the BackendReturnObject's own ToString text.
        Console.WriteLine("== " + call + "\n" + BRO);
    }
}
