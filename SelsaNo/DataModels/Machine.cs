using System;

namespace SelsaNo.DataModels
{
    /// <summary>
    /// A machine as the server's machine list sends it.
    /// </summary>
    public class Machine
    {
        public Guid Id { get; set; }

        public string CustomId { get; set; }
    }
}
