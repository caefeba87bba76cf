namespace Entity
{
    /// <summary>
    /// The deck reply.
    /// </summary>
    public class UserDeckDto
    {
        [System.Serializable]
        public class UserDeckInfo
        {
        }
    }
}
