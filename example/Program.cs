using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Core;
using Core.Entities;
using MySqlConnector;

namespace Example
{
    /// <summary>
    /// The library's example caller: adds a topic and a news article under it, then prints the
    /// news list with each article's topics.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Usage: Example [title] [publish date]; fixed ones are taken when none are given.
        /// </summary>
        public static void Main(string[] args)
        {
            // The start that every caller does once.
            DbProviderFactories.RegisterFactory("MySqlConnector", MySqlConnectorFactory.Instance);
            TypeMapper.Initialize("Core.Entities");

            string title = args.Length > 0 ? args[0] : "Our new branch opens";
            DateTime publishDate = args.Length > 1 ? DateTime.Parse(args[1]) : new DateTime(2026, 12, 1);

            Topic.Insert(new Topic { Name = "Announcements" });
            Topic topic = Topic.GetList().OrderBy(t => t.Id).Last();

            News.Insert(new News { Title = title, PublishDate = publishDate, TopicsIds = new List<long> { topic.Id } });

            foreach (News news in News.GetList(desc: true))
            {
                string topics = string.Join(", ", Topic.GetList(news.Id).Select(t => t.Name));
                Console.WriteLine($"{news.PublishDate:yyyy-MM-dd}  {news.Title}  [{topics}]");
            }
        }
    }
}
