// The libraries' start: creates a book, adds a volume and a chapter, saves text into it, lists the tree and
// exports the chapter, printing each reply. Usage: Quickstart.exe "book title" "chapter text"
using System;
using System.Text.RegularExpressions;
using Calvito.WTClass;
using Newtonsoft.Json.Linq;

namespace Quickstart
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string title = args[0];
            string text = args[1];

            string reply = new Api_Novel().Book_Save(new JObject { ["guid"] = "", ["title"] = title, ["catalog"] = 1 }.ToString());
            Console.WriteLine("Book_Save: " + reply);
            string book = Regex.Match((string)JObject.Parse(reply)["data"], "class=\"ib-name\" id=\"([0-9a-f]+)\"").Groups[1].Value;

            reply = new Api_Catalog().Catalog_Add("volume", "book", book, "");
            Console.WriteLine("Catalog_Add volume: " + reply);
            string volume = (string)JObject.Parse(reply)["data"]["attributes"]["guid"];

            reply = new Api_Catalog().Catalog_Add("chapter", "book", book, volume);
            Console.WriteLine("Catalog_Add chapter: " + reply);
            string chapter = (string)JObject.Parse(reply)["data"]["attributes"]["guid"];

            Console.WriteLine("Topic_Show: " + new Api_Topic().Topic_Show(chapter, "3"));
            Console.WriteLine("Automatic_Save: " + new Api_Automatic_Save().Automatic_Save(chapter, "3", "<p>" + text + "</p>", text.Length));
            Console.WriteLine("Catalog_List: " + new Api_Catalog().Catalog_List(book, "book", "0", "asc"));
            Console.WriteLine("GetWinFrmToWord: " + new Api_ToWord().GetWinFrmToWord("doc", chapter));
        }
    }
}
