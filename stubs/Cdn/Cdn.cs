// Stand-in for the CDN server: serves a folder over HTTP on 127.0.0.1 (arguments: port, folder).
// A request for X.zip where folder X exists gets that folder zipped. The game's URLs name
// cdn.example; HTTP_PROXY=http://127.0.0.1:PORT points them here.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public static class Cdn
{
    public static void Main(string[] args)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("CDN stand-in serving " + Path.GetFullPath(args[1]) + " on 127.0.0.1:" + args[0]);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            Task.Run(() => Serve(client, args[1]));
        }
    }

    static void Serve(TcpClient client, string folder)
    {
        using (client)
        using (NetworkStream stream = client.GetStream())
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            string[] request = (reader.ReadLine() ?? "").Split(' ');
            while (!string.IsNullOrEmpty(reader.ReadLine())) { }
            string path = request.Length > 1 ? Uri.UnescapeDataString(new Uri(new Uri("http://cdn.example"), request[1]).AbsolutePath) : "/";
            string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
            bool inside = file.StartsWith(Path.GetFullPath(folder));
            byte[] body = null;
            if (inside && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else if (inside && file.EndsWith(".zip") && Directory.Exists(file[..^4]))
            {
                using MemoryStream zip = new MemoryStream();
                ZipFile.CreateFromDirectory(file[..^4], zip);
                body = zip.ToArray();
            }
            Console.WriteLine(request[0] + " " + path + (body == null ? " 404" : " 200"));
            byte[] head = Encoding.ASCII.GetBytes((body == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK") +
                "\r\nContent-Length: " + (body?.Length ?? 0) + "\r\nConnection: close\r\n\r\n");
            stream.Write(head);
            stream.Write(body ?? Array.Empty<byte>());
        }
    }
}
