namespace Entity
{
    /// <summary>
    /// The friend list reply.
    /// </summary>
    public class UserFriendDto
    {
        [System.Serializable]
        public class UserFriendInfo
        {
        }
    }
}
