namespace Entity
{
    /// <summary>
    /// The present box reply.
    /// </summary>
    public class UserGiftDto
    {
        [System.Serializable]
        public class UserGiftInfo
        {
        }
    }
}
