/*
 * Holds one list row's values; the list view shows Member objects.
 */
using System.Windows;
using System.Windows.Controls;

namespace MixRaku
{
    public class Member
    {
        public string Name { get; set; }
        public string Id { get; set; }
        public string Adrs { get; set; }
        public string Log { get; set; }
    }
}
