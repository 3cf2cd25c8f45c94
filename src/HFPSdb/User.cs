using System;

namespace HFPSdb
{
    /// <summary>
    /// The signed-in user kept on the phone between runs.
    /// </summary>
    public class User
    {
        public string UserId { get; set; }
        public string Name { get; set; }
        public string Role { get; set; }
        public bool IsLogin { get; set; }
        public DateTime CreatedAt { get; set; }
    }
}
