using System;
using Xamarin.Forms;

namespace SelsaNo.Models
{
    /// <summary>
    /// A vending machine as the operator's machine list shows it.
    /// </summary>
    public class Machine
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Status { get; set; }

        public Color Color { get; set; }

        /// <summary>
        /// Column (0 or 1) of the two-column list the machine is shown in.
        /// </summary>
        public int Column { get; set; }
    }
}
