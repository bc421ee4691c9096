/*
 * Plain data shape holding an id, title, content text and creation time, with no behaviour.
 */
using System;

namespace Plugin.RestClient
{
    public class TaskModel
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime CreatedAt { get; set; }


    }
}
