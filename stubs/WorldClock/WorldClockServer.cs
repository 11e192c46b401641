// Stand-in for the world clock web service that src/DailyReward.cs asks for the time in US Eastern.
// A tiny HTTP/1.1 server on 127.0.0.1: every request (reached directly or as the HTTP proxy) gets
// the current time as JSON. It prints nothing per request.
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public static class WorldClockServer
{
    // Starts listening on a free port of 127.0.0.1 on a background thread; returns the port.
    public static int Start()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int boundPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        Thread acceptThread = new Thread(() => AcceptLoop(listener));
        acceptThread.IsBackground = true;
        acceptThread.Name = "WorldClockServer";
        acceptThread.Start();
        return boundPort;
    }

    private static void AcceptLoop(TcpListener listener)
    {
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Thread worker = new Thread(() => Serve(client));
            worker.IsBackground = true;
            worker.Start();
        }
    }

    private static void Serve(TcpClient client)
    {
        try
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                client.ReceiveTimeout = 5000;
                client.SendTimeout = 5000;
                ReadHead(stream);
                byte[] response = Response("200 OK", "application/json", TimeJson(DateTime.UtcNow));
                stream.Write(response, 0, response.Length);
                stream.Flush();
            }
        }
        catch (Exception)
        {
            // A client that goes away or is too slow is simply dropped.
        }
    }

    // Reads the request line and headers (up to the blank line, 16 KB at most).
    private static void ReadHead(NetworkStream stream)
    {
        StringBuilder head = new StringBuilder();
        byte[] buffer = new byte[1024];
        while (head.Length < 16384)
        {
            int read = stream.Read(buffer, 0, buffer.Length);
            if (read <= 0)
                break;
            head.Append(Encoding.ASCII.GetString(buffer, 0, read));
            if (head.ToString().Contains("\r\n\r\n"))
                break;
        }
    }

    private static byte[] Response(string status, string contentType, string body)
    {
        byte[] bodyBytes = Encoding.UTF8.GetBytes(body);
        string header = "HTTP/1.1 " + status + "\r\n" +
                        "Content-Type: " + contentType + "\r\n" +
                        "Content-Length: " + bodyBytes.Length.ToString(CultureInfo.InvariantCulture) + "\r\n" +
                        "Connection: close\r\n" +
                        "\r\n";
        byte[] headerBytes = Encoding.ASCII.GetBytes(header);
        byte[] all = new byte[headerBytes.Length + bodyBytes.Length];
        Buffer.BlockCopy(headerBytes, 0, all, 0, headerBytes.Length);
        Buffer.BlockCopy(bodyBytes, 0, all, headerBytes.Length, bodyBytes.Length);
        return all;
    }

    // The service's JSON shape, for US Eastern at a fixed -05:00 offset.
    private static string TimeJson(DateTime utcNow)
    {
        DateTime eastern = DateTime.SpecifyKind(utcNow.AddHours(-5), DateTimeKind.Unspecified);
        CultureInfo inv = CultureInfo.InvariantCulture;
        return "{" +
               "\"$id\":\"1\"," +
               "\"currentDateTime\":\"" + eastern.ToString("yyyy-MM-dd'T'HH:mm", inv) + "-05:00\"," +
               "\"utcOffset\":\"-05:00:00\"," +
               "\"isDayLightSavingsTime\":false," +
               "\"dayOfTheWeek\":\"" + eastern.DayOfWeek + "\"," +
               "\"timeZoneName\":\"Eastern Standard Time\"," +
               "\"currentFileTime\":" + utcNow.ToFileTimeUtc().ToString(inv) + "," +
               "\"ordinalDate\":\"" + eastern.Year.ToString(inv) + "-" + eastern.DayOfYear.ToString(inv) + "\"," +
               "\"serviceResponse\":null" +
               "}";
    }
}
