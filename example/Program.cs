// The example host: loads the game's scene and reads a player's commands, one a line, from standard input.
using System;
using System.IO;

class Program
{
    static void Main(string[] args)
    {
        Console.OutputEncoding = System.Text.Encoding.UTF8;
        var host = new Host(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "gamedata"));
        Console.WriteLine(host.Status());
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Console.WriteLine("> " + line);
            try { Console.WriteLine(host.Do(line)); }
            catch (Exception e) { Console.WriteLine("错误: " + (e.InnerException ?? e).Message); }
        }
    }
}
