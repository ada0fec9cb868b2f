using System;

namespace SelsaNo.Models
{
    public class Review
    {
        public User User { get; set; }

        public float Rating { get; set; }

        public string Comment { get; set; }

        public DateTime DateCreated { get; set; } = DateTime.Now;
    }
}
