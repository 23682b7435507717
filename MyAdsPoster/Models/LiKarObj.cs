/*
 * Pairs an Aid with a Type string; RegisterViewModel fills it from table columns 0 and 1.
 */
using System;

namespace MyAdsPoster.Models
{
    public class LiKarObj
    {
        public string Aid { get; set; }
        public string Type { get; set; }
    }
}
