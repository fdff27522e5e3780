/*
 * Stand-in for the Gapi web search client, whose search service can't be reached here. It searches
 * a folder of HTML pages for real: the folder named by GAPI_PAGES, else "pages" beside the running
 * program. A page matches when its text holds every word of the query, case ignored; results come
 * in file-name order, eight to a page, shaped as the service returns them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;

namespace Gapi.Search
{
    public class WebSearchOptions
    {
        public string LRestrict { get; set; }
    }

    public class SearchResult
    {
        public string Url { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
    }

    public class SearchResults
    {
        public long EstimatedResultCount { get; set; }
        /// <summary>
        /// The start of every page of results, then the total: page k ends at Pages[k + 1].
        /// </summary>
        public int[] Pages { get; set; }
        public List<SearchResult> Items { get; set; }
    }

    public static class Searcher
    {
        private const int PageSize = 8;

        public static SearchResults Search(WebSearchOptions options, string query, int start)
        {
            string folder = Environment.GetEnvironmentVariable("GAPI_PAGES");
            if (string.IsNullOrEmpty(folder))
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pages");
            string[] words = query.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            string lang = options.LRestrict != null && options.LRestrict.StartsWith("lang_") ? options.LRestrict.Substring(5) : null;

            List<SearchResult> matches = new List<SearchResult>();
            string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, "*.htm*") : new string[0];
            Array.Sort(files, StringComparer.Ordinal);
            foreach (string file in files)
            {
                string html = File.ReadAllText(file);
                Match pageLang = Regex.Match(html, @"<html[^>]*\blang\s*=\s*[""']?([^""'\s>]*)", RegexOptions.IgnoreCase);
                if (lang != null && pageLang.Success && !pageLang.Groups[1].Value.StartsWith(lang, StringComparison.OrdinalIgnoreCase))
                    continue;
                string text = Regex.Replace(Regex.Replace(html, @"<head[\s\S]*?</head>|<[^>]*>", " ", RegexOptions.IgnoreCase), @"\s+", " ");
                text = WebUtility.HtmlDecode(text).Trim();
                if (words.Length == 0 || !words.All(w => text.IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0))
                    continue;
                Match title = Regex.Match(html, @"<title[^>]*>([\s\S]*?)</title>", RegexOptions.IgnoreCase);
                matches.Add(new SearchResult
                {
                    Url = new Uri(Path.GetFullPath(file)).AbsoluteUri,
                    Title = title.Success ? WebUtility.HtmlDecode(title.Groups[1].Value.Trim()) : Path.GetFileName(file),
                    Content = Snippet(text, words)
                });
            }

            List<int> pages = new List<int>();
            for (int p = 0; p < matches.Count; p += PageSize)
                pages.Add(p);
            pages.Add(matches.Count);
            return new SearchResults
            {
                EstimatedResultCount = matches.Count,
                Pages = pages.ToArray(),
                Items = matches.Skip(start).Take(PageSize).ToList()
            };
        }

        /// <summary>
        /// About 200 characters around the first query word, with the query words in bold.
        /// </summary>
        private static string Snippet(string text, string[] words)
        {
            int at = Math.Max(0, text.IndexOf(words[0], StringComparison.OrdinalIgnoreCase) - 100);
            string snippet = text.Substring(at, Math.Min(200, text.Length - at));
            string pattern = string.Join("|", words.Select(Regex.Escape));
            return Regex.Replace(snippet, pattern, m => "<b>" + m.Value + "</b>", RegexOptions.IgnoreCase);
        }
    }
}
