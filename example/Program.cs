// The start: opens the game and reads the player's typed commands from standard input.
// The world clock that the daily reward asks is answered on this machine: the stand-in server
// starts on a free loopback port and http_proxy points the game's requests at it.
using System;

public static class Program
{
    public static void Main()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + WorldClockServer.Start());
        Player.Start();
        string line;
        while ((line = Console.ReadLine()) != null && Player.Do(line)) { }
    }
}
