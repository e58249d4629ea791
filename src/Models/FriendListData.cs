namespace Models
{
    /// <summary>
    /// Класс описания данных друга из getTopFriends
    /// </summary>
    public class FriendListData
    {
        public int level;
        public string iconUrl;
        public string name;
        public string id;
        public int score;
        public string gender;
    }
}
