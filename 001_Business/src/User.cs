namespace Business
{
    /// <summary>
    /// 当前用户；token is what the cloud services take, and the image server may replace it.
    /// </summary>
    public class User
    {
        public static User Instance { get; } = new User();

        public string token { get; set; }
        public bool isOnline { get; set; }
    }

    /// <summary>
    /// 当前账户名; blank or "guest" for a guest.
    /// </summary>
    public static class UserAccount
    {
        public static string Account { get; set; }
    }
}
