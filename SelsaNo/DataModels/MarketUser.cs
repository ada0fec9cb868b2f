using System;

namespace SelsaNo.DataModels
{
    /// <summary>
    /// A market (customer) user as the server sends and receives it. An empty Id means the server
    /// did not accept the user.
    /// </summary>
    public class MarketUser
    {
        public Guid Id { get; set; }

        public string Email { get; set; }

        public string Password { get; set; }

        public Guid MachineId { get; set; }
    }
}
