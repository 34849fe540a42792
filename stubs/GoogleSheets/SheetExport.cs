// Stand-in for Google Sheets' export service (https://docs.google.com/spreadsheets/d/<id>/export?format=tsv&gid=<gid>):
// no network here; the sheets are files of the folder that NIGHT_SHEETS names, one <id>/<gid>.tsv a sheet
using System;
using System.IO;

namespace GoogleSheets
{
    public static class SheetExport
    {
        public const string URL = "https://docs.google.com/spreadsheets/d/";

        // the sheet as tsv text; null and the service's error when it has no such sheet
        public static string export(string url, out string error)
        {
            string[] part = url.Substring(URL.Length).Split(new[] { "/export?" }, 2, StringSplitOptions.None);
            string format = null;
            string gid = "0";   // without a gid the export gives the first sheet
            if (part.Length == 2)
            {
                foreach (string arg in part[1].Split('&'))
                {
                    if (arg.StartsWith("format=")) format = arg.Substring(7);
                    else if (arg.StartsWith("gid=")) gid = arg.Substring(4);
                }
            }
            if (format != "tsv")
            {
                error = "400 Bad Request: " + url;
                return null;
            }
            // Reads a local file instead of fetching; Google's export also serves formats other
            // than tsv, which fail here.
            string folder = Environment.GetEnvironmentVariable("NIGHT_SHEETS");
            string path = Path.Combine(folder ?? "", part[0], gid + ".tsv");
            if (string.IsNullOrEmpty(folder) || !File.Exists(path))
            {
                error = "404 Not Found: " + url + " (no " + path + ")";
                return null;
            }
            error = null;
            return File.ReadAllText(path);
        }
    }
}
