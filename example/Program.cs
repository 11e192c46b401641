// The start: opens the game and reads the player's typed commands from standard input.
// The world clock that the daily reward asks is answered on this machine: unless http_proxy is
// already set, the stand-in server starts on a free loopback port and the game's requests go to it.
using System;

public static class Program
{
    public static void Main()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("http_proxy")))
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + WorldClockServer.Start());
        Player.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Player.Do(line)) { }
    }
}
